using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web;

namespace VelroRio.Web.Controls
{
	/// <summary>
	/// Answers a request whose query carries a gradient (AdvTableItemStyle.GetGradientImageUrl)
	/// with that gradient as a PNG, top colour to bottom colour, and ends the response.
	/// </summary>
	public static class GradientHandler
	{
		internal const string FromKey = "al_gradient_from";
		internal const string ToKey = "al_gradient_to";
		private const int Height = 256;

		public static void ProcessRequest(HttpContext context)
		{
			Color from = ReadColor(context.Request[FromKey]);
			Color to = ReadColor(context.Request[ToKey]);

			using (Bitmap bitmap = new Bitmap(1, Height))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), from, to))
			{
				graphics.FillRectangle(brush, 0, 0, 1, Height);

				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, ImageFormat.Png);
				context.Response.Clear();
				context.Response.ContentType = "image/png";
				context.Response.BinaryWrite(stream.ToArray());
				context.Response.End();
			}
		}

		/// <summary>
		/// RRGGBB in hex; anything else gives white.
		/// </summary>
		private static Color ReadColor(string hex)
		{
			int rgb;
			if (!int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
				return Color.White;
			return Color.FromArgb(255, Color.FromArgb(rgb));
		}
	}
}
