using System;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.ComponentModel;
using VelroRio.TypeEditors;
using ValtaNo.WebControls;

namespace ValtaNo.TypeEditors
{
    class TooltipEditor
    {
        internal static string Show(string path)
        {
            // The editor runs in its own AppDomain; the call blocks until the editor program
            // exits.
            AppDomain domain = null;
            string dll;
            string lastCode;

            try
            {
                // The editor's own folder is the domain's base, where its libraries are found.
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = Environment.GetFolderPath(
                               Environment.SpecialFolder.ProgramFiles) + @"\ElteDor\ToolTip";
                domain = AppDomain.CreateDomain("ToolTip Editor", null, setup);

                dll = setup.ApplicationBase + @"\ValtaNo.ToolTip.Editor.exe";
               
                domain.ExecuteAssembly(
                               dll,
                               new System.Security.Policy.Evidence(),
                               new string[] { path });

                // The chosen key is read back from Repository after the editor returns.
                lastCode = Repository.GetLastMessage();
            }
            catch (Exception ex)
            {
                // Any failure shows a message and yields an empty key; a missing editor executable
                // shows this one.
                System.Windows.Forms.MessageBox.Show(ex is System.IO.FileNotFoundException ? "The Tooltip Editor is not finded." : ex.Message);
                lastCode = "";
            }
            finally
            {
                // The editor's domain and the assemblies it loaded are released.
                if (domain != null) AppDomain.Unload(domain);
            }
            return lastCode;
        }
    }
}
