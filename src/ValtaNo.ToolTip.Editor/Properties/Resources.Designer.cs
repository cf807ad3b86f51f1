namespace ValtaNo.ToolTip.Editor.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The editor's images and messages, from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ValtaNo.ToolTip.Editor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static Bitmap Image(string name) { return (Bitmap)ResourceManager.GetObject(name, Culture); }

        private static string Text(string name) { return ResourceManager.GetString(name, Culture); }

        internal static Bitmap _new { get { return Image("_new"); } }
        internal static Bitmap filter_is { get { return Image("filter_is"); } }
        internal static Bitmap chooseToolTip { get { return Image("chooseToolTip"); } }
        internal static Bitmap CancelEdit { get { return Image("CancelEdit"); } }
        internal static Bitmap Save { get { return Image("Save"); } }
        internal static Bitmap deleteToolTip { get { return Image("deleteToolTip"); } }

        internal static string DoYouReallyWantDeleteFile { get { return Text("DoYouReallyWantDeleteFile"); } }
        internal static string DoYouWantClearWriteProtection { get { return Text("DoYouWantClearWriteProtection"); } }
        internal static string FileDeleted { get { return Text("FileDeleted"); } }
        internal static string UnableDeleteFileBecauseIsNotExist { get { return Text("UnableDeleteFileBecauseIsNotExist"); } }
        internal static string UnableDeleteTooltip { get { return Text("UnableDeleteTooltip"); } }
        internal static string UnableRecognizeCulture { get { return Text("UnableRecognizeCulture"); } }
        internal static string UnableSaveTooltip { get { return Text("UnableSaveTooltip"); } }
        internal static string UnableSaveTooltipCanBeFileReadOnly { get { return Text("UnableSaveTooltipCanBeFileReadOnly"); } }
        internal static string UnableSaveTooltip_Title { get { return Text("UnableSaveTooltip_Title"); } }
    }
}
