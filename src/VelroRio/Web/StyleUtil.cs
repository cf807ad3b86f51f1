/*
 * Builds inline CSS declarations from ASP.NET style settings, one group of properties per method:
 * position entries of the Style collection, border, font and colors. A declaration is appended
 * only for a value that is set, so a group with nothing set gives an empty string. Each pair ends
 * in a semicolon, so results can be concatenated into one style attribute. The WebControl
 * overloads pass the control's ControlStyle to the Style overloads.
 */
using System.Drawing;
using System.Globalization;
using System.Web.UI.WebControls;

namespace VelroRio.Web
{
	/// <summary>
	/// CSS text ("name: value;") of the values that a control or style has set.
	/// </summary>
	public static class StyleUtil
	{
		/// <summary>
		/// position, left, top and z-index from the control's Style attribute.
		/// </summary>
		public static string GetPositionStyle(WebControl control)
		{
			string result = string.Empty;
			// Only these four keys are read, in this order. A key that is missing or empty adds
			// nothing.
			foreach (string name in new string[] { "position", "left", "top", "z-index" })
			{
				string value = control.Style[name];
				if (!string.IsNullOrEmpty(value))
					result += name + ": " + value + ";";
			}
			return result;
		}

		public static string GetBorderStyle(WebControl control)
		{
			return GetBorderStyle(control.ControlStyle);
		}

		public static string GetBorderStyle(Style style)
		{
			string result = string.Empty;
			// ColorTranslator.ToHtml gives either a color name or a #RRGGBB value, and both are
			// valid CSS colors.
			if (!style.BorderColor.IsEmpty)
				result += "border-color: " + ColorTranslator.ToHtml(style.BorderColor) + ";";
			// The lowercased enum name is the CSS keyword, e.g. BorderStyle.Dashed gives
			// "border-style: dashed;".
			if (style.BorderStyle != BorderStyle.NotSet)
				result += "border-style: " + style.BorderStyle.ToString().ToLowerInvariant() + ";";
			// The invariant culture keeps a dot as the decimal separator, e.g. "1.5px" even under
			// a culture that writes "1,5".
			if (!style.BorderWidth.IsEmpty)
				result += "border-width: " + style.BorderWidth.ToString(CultureInfo.InvariantCulture) + ";";
			return result;
		}

		public static string GetFontStyle(WebControl control)
		{
			return GetFontStyle(control.ControlStyle);
		}

		public static string GetFontStyle(Style style)
		{
			FontInfo font = style.Font;
			string result = string.Empty;
			// The names are joined by commas without quotes, so a family name containing spaces
			// goes out as written.
			if (font.Names.Length > 0)
				result += "font-family: " + string.Join(",", font.Names) + ";";
			if (!font.Size.IsEmpty)
				result += "font-size: " + font.Size.ToString(CultureInfo.InvariantCulture) + ";";
			if (font.Bold)
				result += "font-weight: bold;";
			if (font.Italic)
				result += "font-style: italic;";

			// Each flag that is set adds a leading space. All three give "text-decoration:
			// underline overline line-through;", and none gives an empty string, which skips the
			// declaration.
			string decoration = (font.Underline ? " underline" : "") + (font.Overline ? " overline" : "") + (font.Strikeout ? " line-through" : "");
			if (decoration != string.Empty)
				result += "text-decoration:" + decoration + ";";
			return result;
		}

		public static string GetColorStyle(WebControl control)
		{
			return GetColorStyle(control.ControlStyle);
		}

		public static string GetColorStyle(Style style)
		{
			string result = string.Empty;
			if (!style.ForeColor.IsEmpty)
				result += "color: " + ColorTranslator.ToHtml(style.ForeColor) + ";";
			if (!style.BackColor.IsEmpty)
				result += "background-color: " + ColorTranslator.ToHtml(style.BackColor) + ";";
			return result;
		}
	}
}
