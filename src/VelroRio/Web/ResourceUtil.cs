using System.Globalization;
using System.IO;
using System.Xml;

namespace VelroRio.Web
{
	public static class ResourceUtil
	{
		/// <summary>
		/// For path "Tips.xml", extension "xml" and culture de-DE the first existing file of
		/// Tips.de-DE.xml, Tips.de.xml and Tips.xml, loaded; null when none exists.
		/// </summary>
		public static XmlDocument GetFile(string path, string extension, CultureInfo culture)
		{
			string suffix = "." + extension;
			string name = path.EndsWith(suffix, System.StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - suffix.Length) : path;

			string[] candidates = culture.Name == string.Empty
				? new string[] { name + suffix }
				: new string[] { name + "." + culture.Name + suffix, name + "." + culture.TwoLetterISOLanguageName + suffix, name + suffix };

			foreach (string file in candidates)
			{
				if (!File.Exists(file))
					continue;

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(file);
				return doc;
			}
			return null;
		}
	}
}
