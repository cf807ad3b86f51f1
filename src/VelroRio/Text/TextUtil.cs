using System.Text;

namespace VelroRio.Text
{
	public static class TextUtil
	{
		/// <summary>
		/// Null gives an empty string, anything else its own ToString.
		/// </summary>
		public static string ToString(object value)
		{
			return value == null ? string.Empty : value.ToString();
		}

		/// <summary>
		/// Makes the text safe inside a double-quoted (or single-quoted) JavaScript string:
		/// backslashes, quotes and line breaks are escaped, and "&lt;/" cannot close a script block.
		/// </summary>
		public static string EncodeForScript(string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			StringBuilder sb = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\'': sb.Append("\\'"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '/': sb.Append(sb.Length > 0 && sb[sb.Length - 1] == '<' ? "\\/" : "/"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}
	}
}
