// STAND-IN: replaces the outside Microsoft.ConsultingServices.HtmlEditor control, which cannot be had
// here. It offers only the members the Tooltip editor uses: the HTML is edited as text in a text box,
// OnChange is raised when the user edits it, and image and link paths are converted between absolute
// and relative to the folder of FilePath.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.ConsultingServices.HtmlEditor
{
    public enum NavigateActionOption
    {
        NewWindow
    }

    public class HtmlEditorControl : UserControl
    {
        public delegate void OnChangeEventHandler();

        public event OnChangeEventHandler OnChange;

        private static readonly Regex PathAttribute = new Regex("(?<name>\\b(?:src|href)\\s*=\\s*\")(?<path>[^\"]*)\"", RegexOptions.IgnoreCase);

        private readonly TextBox _Html = new TextBox();
        private bool _IsSetByCode;

        public HtmlEditorControl()
        {
            _Html.Name = "html";
            _Html.Multiline = true;
            _Html.AcceptsReturn = true;
            _Html.AcceptsTab = true;
            _Html.ScrollBars = ScrollBars.Both;
            _Html.Dock = DockStyle.Fill;
            _Html.TextChanged += delegate
            {
                if (!_IsSetByCode && OnChange != null)
                    OnChange();
            };
            Controls.Add(_Html);
        }

        /// <summary>
        /// The file whose folder relative paths start from.
        /// </summary>
        public string FilePath { get; set; }

        public NavigateActionOption NavigateAction { get; set; }

        public DockStyle ToolbarDock { get; set; }

        public string InnerHtml
        {
            get { return _Html.Text; }
            set
            {
                _IsSetByCode = true;
                _Html.Text = value ?? string.Empty;
                _IsSetByCode = false;
            }
        }

        /// <summary>
        /// Sets the HTML to the text, encoded.
        /// </summary>
        public string InnerText
        {
            set { InnerHtml = WebUtility.HtmlEncode(value); }
        }

        private string Folder
        {
            get { return string.IsNullOrEmpty(FilePath) ? null : Path.GetDirectoryName(Path.GetFullPath(FilePath)); }
        }

        /// <summary>
        /// The HTML with relative src and href paths made absolute file paths in FilePath's folder.
        /// </summary>
        public string ConvertPathsToAbsolute()
        {
            string folder = Folder;
            if (folder == null)
                return InnerHtml;

            return PathAttribute.Replace(InnerHtml, m =>
            {
                string path = m.Groups["path"].Value;
                if (path == string.Empty || path.Contains(":") || Path.IsPathRooted(path) || path.StartsWith("#"))
                    return m.Value;
                return m.Groups["name"].Value + Path.GetFullPath(Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar))) + "\"";
            });
        }

        /// <summary>
        /// The HTML with absolute paths inside FilePath's folder made relative to it, with "/".
        /// </summary>
        public string ConvertPathsToRelative()
        {
            string folder = Folder;
            if (folder == null)
                return InnerHtml;

            string prefix = folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return PathAttribute.Replace(InnerHtml, m =>
            {
                string path = m.Groups["path"].Value;
                if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return m.Value;
                return m.Groups["name"].Value + path.Substring(prefix.Length).Replace(Path.DirectorySeparatorChar, '/') + "\"";
            });
        }
    }
}
