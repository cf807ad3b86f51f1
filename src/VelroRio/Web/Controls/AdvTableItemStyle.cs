using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace VelroRio.Web.Controls
{
	/// <summary>
	/// A table item style that can also fill its area with a vertical gradient from BackColor to
	/// GradientEndColor, or with a back image. Both are kept in the style's view state.
	/// </summary>
	public class AdvTableItemStyle : TableItemStyle
	{
		private Control _Owner;

		public AdvTableItemStyle(Control owner)
		{
			_Owner = owner;
		}

		[DefaultValue(typeof(Color), ""),
		NotifyParentProperty(true),
		TypeConverter(typeof(WebColorConverter)),
		Description("Gets or sets the colour at the bottom of a gradient that starts with BackColor at the top.")]
		public Color GradientEndColor
		{
			get { return ViewStateUtil.GetFromViewState(ViewState["GradientEndColor"], Color.Empty); }
			set { ViewState["GradientEndColor"] = value; }
		}

		[DefaultValue(""),
		NotifyParentProperty(true),
		UrlProperty,
		Description("Gets or sets the URL of the background image.")]
		public string BackImageUrl
		{
			get { return ViewStateUtil.GetFromViewState(ViewState["BackImageUrl"], string.Empty); }
			set { ViewState["BackImageUrl"] = value; }
		}

		private Color GradientStartColor
		{
			get { return BackColor.IsEmpty ? Color.White : BackColor; }
		}

		internal static string ToHex(Color color)
		{
			return (color.ToArgb() & 0xFFFFFF).ToString("X6");
		}

		/// <summary>
		/// The gradient as IE's CSS filter, or "" without a gradient.
		/// </summary>
		public string GetFilterString()
		{
			if (GradientEndColor.IsEmpty)
				return string.Empty;

			return "filter: progid:DXImageTransform.Microsoft.Gradient(GradientType=0, StartColorStr='#" + ToHex(GradientStartColor) + "', EndColorStr='#" + ToHex(GradientEndColor) + "');";
		}

		/// <summary>
		/// handlerPath (a URL with a query) with the gradient's colours added, which GradientHandler
		/// draws; "" without a gradient.
		/// </summary>
		public string GetGradientImageUrl(string handlerPath)
		{
			if (GradientEndColor.IsEmpty)
				return string.Empty;

			return handlerPath + "&" + GradientHandler.FromKey + "=" + ToHex(GradientStartColor) + "&" + GradientHandler.ToKey + "=" + ToHex(GradientEndColor);
		}

		public string GetBackImageStyleString()
		{
			if (string.IsNullOrEmpty(BackImageUrl))
				return string.Empty;

			return "background-image: url(" + ADControl.ResolveUrl(_Owner, BackImageUrl) + ");";
		}
	}
}
