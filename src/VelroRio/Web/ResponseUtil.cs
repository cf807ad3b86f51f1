using System.Web.UI;
using System.Web.UI.WebControls;

namespace VelroRio.Web
{
	public static class ResponseUtil
	{
		/// <summary>
		/// Writes name="value", the value HTML-encoded, only when the value is not null or empty.
		/// </summary>
		public static void RenderNotEmptyAttr(HtmlTextWriter writer, string name, string value)
		{
			if (!string.IsNullOrEmpty(value))
				writer.WriteAttribute(name, value, true);
		}

		/// <summary>
		/// Writes the width and height tag attributes that are set: pixels as a bare number,
		/// percentages with their sign.
		/// </summary>
		public static void RenderWidthHeightTagAttr(HtmlTextWriter writer, Unit width, Unit height)
		{
			if (!width.IsEmpty)
				writer.WriteAttribute("width", GetTagValue(width));
			if (!height.IsEmpty)
				writer.WriteAttribute("height", GetTagValue(height));
		}

		private static string GetTagValue(Unit unit)
		{
			return unit.Type == UnitType.Percentage ? unit.ToString() : unit.Value.ToString();
		}

		/// <summary>
		/// The code inside a script block.
		/// </summary>
		public static string GetJavaScriptWithCode(string code)
		{
			return "<script type=\"text/javascript\">\r\n" + code + "\r\n</script>";
		}
	}
}
