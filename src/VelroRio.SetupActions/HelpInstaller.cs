using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace VelroRio.SetupActions
{
    /// <summary>
    /// The setup's custom action: registers the help collection on install and unregisters it on
    /// uninstall.
    /// </summary>
    [RunInstaller(true)]
    public class HelpInstaller : Installer
    {
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            Help.RegHelp();
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            Help.UnRegHelp();
        }
    }
}
