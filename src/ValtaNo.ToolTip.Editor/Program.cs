/*
 * Runs the editor as a modal dialog. A non-empty first argument is opened in control mode, and the
 * chosen key is passed to Repository.SetMessage; otherwise the path is empty and the result is
 * dropped.
 */
using System;
using System.Windows.Forms;
using ValtaNo.TooltipEditor;
using VelroRio.TypeEditors;

namespace ValtaNo.WebControls.Tooltip {
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();
            if (args != null && args.Length > 0 && !String.IsNullOrEmpty(args[0]))
                Repository.SetMessage(ShowTooltipEditor(args[0], true));
            else
                ShowTooltipEditor(string.Empty, false);
        }

        /// <summary>
        /// Returns LastTooltipKey only when the dialog closes with OK, and an empty string
        /// otherwise.
        /// </summary>
        static internal string ShowTooltipEditor(string path, bool isInvokedForControl) {
            using (FormTooltipEditor f = new FormTooltipEditor(path, isInvokedForControl)) {
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return FormTooltipEditor.LastTooltipKey;
            }
            return string.Empty;
        }
    }
}
