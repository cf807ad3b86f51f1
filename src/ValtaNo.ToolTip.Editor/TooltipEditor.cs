/*
 * Opens the same modal editor as Program.ShowTooltipEditor and returns the chosen key on OK,
 * otherwise an empty string.
 */
namespace ValtaNo.TooltipEditor {
    class TooltipEditor {
        /// <summary>
        /// Uses non-control mode and discards the result.
        /// </summary>
        static internal void Show(string path) {
            Show(path, false);
        }

        static internal string Show(string path, bool isInvokedForControl) {
            using (FormTooltipEditor f = new FormTooltipEditor(path, isInvokedForControl)) {
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return FormTooltipEditor.LastTooltipKey;
            }
            return string.Empty;
        }
    }
}
