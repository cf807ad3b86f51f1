/*
 * Supplies the licensing base class with this component's fixed product key, display name, a trial
 * flag that is always true, and the assembly currently executing.
 */
using System.Reflection;
using System.Security.Cryptography;
using VelroRio.Licensing;

namespace ValtaNo
{
    public class ALTooltipLicenseProvider : ADLicenseProvider
    {
		#region Properties

        public override string ProductKey
        {
            get { return "ValtaNoTooltip"; }
        }

        public override string ProductName
        {
            get { return "ValtaNo tooltip component"; }
        }

        public override bool IsTrial
        {
            get { return true; }
        }

        public override Assembly CurrentAssembly
        {
            get { return Assembly.GetExecutingAssembly(); }
        }

		#endregion
    }
}
