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
            AppDomain domain;
            string dll;
            string lastCode;

            try
            {
                domain = AppDomain.CreateDomain("ToolTip Editor");

                dll = Environment.GetFolderPath(
                               Environment.SpecialFolder.ProgramFiles) + 
                               @"\ElteDor\ToolTip\ValtaNo.ToolTip.Editor.exe";
               
                domain.ExecuteAssembly(
                               dll,
                               new System.Security.Policy.Evidence(),
                               new string[] { path });

                // The chosen key is read back from Repository after the editor returns.
                lastCode = Repository.GetLastMessage();
            }
            catch
            {
                // Any failure, including a missing editor executable, shows this message and
                // yields an empty key.
                System.Windows.Forms.MessageBox.Show("The Tooltip Editor is not finded.");
                lastCode = "";
            }
            return lastCode;
        }
    }
}
