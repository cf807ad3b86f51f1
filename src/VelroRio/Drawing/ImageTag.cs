/*
 * Holds the settings of one HTML img element and turns them either into markup written straight to
 * an HtmlTextWriter or into a server-side HtmlImage control. Both paths resolve ImageUrl against
 * the Control passed to the constructor, so that container must be set before either is used.
 * Extra attributes collected through AddAttribute are kept as one raw string that only Render
 * writes out. The type converter lets a designer expand the object and edit its properties one by
 * one.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using VelroRio.Text;
using VelroRio.Web;
using VelroRio.Web.Controls;

namespace VelroRio.Drawing
{
    [System.ComponentModel.Description("Image tag class.")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ImageTag
    {
        /// <summary>
        /// Control whose ResolveUrl turns app-relative paths into client URLs; Render and
        /// GetHtmlImage resolve ImageUrl against it through ADControl.ResolveUrl.
        /// </summary>
        protected Control Container;
        private string _CssClass;
        private string _ImageUrl;
        private string _AlternateText;
        private ImageAlign _ImageAlign;
        /// <summary>
        /// Unit fields that are never assigned stay Unit.Empty, whose Value is 0; GetHtmlImage
        /// treats a Value of 0 as not set.
        /// </summary>
        private Unit _Width;
        private Unit _Height;
        private Unit _Border;
        private Unit _HSpace;
        private Unit _VSpace;

        /// <summary>
        /// Gets or sets the CSS class name applied to the image.
        /// </summary>		
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.Description("CSS Class name applied to the image.")]
        public virtual string CssClass
        {
            get { return TextUtil.ToString(_CssClass); }
            set { _CssClass = value; }
        }

        /// <summary>
        /// Gets or sets the image URL, or partial URL for an image file relative to an application.
        /// </summary>	
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Editor(typeof (System.Web.UI.Design.ImageUrlEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.Description("Gets or sets the location of an image to display in the Image.")]
        public virtual string ImageUrl
        {
            get { return TextUtil.ToString(_ImageUrl); }
            set { _ImageUrl = value; }
        }

        /// <summary>
        /// Gets or sets an alternate text for a specified image.
        /// </summary>	
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.Description("Gets or sets the alternate text displayed in the Image when the image is unavailable.")]
        public virtual string AlternateText
        {
            get { return TextUtil.ToString(_AlternateText); }
            set { _AlternateText = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of the image within a container.
        /// </summary>	
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(typeof(ImageAlign), "NotSet")]
        [System.ComponentModel.Description("Gets or sets the alternate text displayed in the Image when the image is unavailable.")]
        public virtual ImageAlign ImageAlign
        {
            get { return _ImageAlign; }
            set { _ImageAlign = value; }
        }

        /// <summary>
        /// Gets or sets the width of the Web server control.
        /// </summary>		
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(typeof(Unit), "")]
        [System.ComponentModel.Description("Gets or sets the width of the Web server control.")]
        public virtual Unit Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        /// <summary>
        /// Gets or sets the height of the Web server control.
        /// </summary>		
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(typeof(Unit), "")]
        [System.ComponentModel.Description("Gets or sets the height of the Web server control.")]
        public virtual Unit Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        /// <summary>
        /// Gets or sets the border of the image.
        /// </summary>	
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(typeof(Unit), "0"), System.ComponentModel.Description("Gets or sets the border of the image.")]
        public virtual Unit Border
        {
            get { return _Border; }
            set { _Border = value; }
        }

        /// <summary>
        /// Gets or sets the HSpace attribute of the image.
        /// </summary>	
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(typeof(Unit), "")]
        [System.ComponentModel.Description("Gets or sets the HSpace attribute of the image.")]
        public virtual Unit HSpace
        {
            get { return _HSpace; }
            set { _HSpace = value; }
        }

        /// <summary>
        /// Gets or sets the VSpace attribute of the image.
        /// </summary>	
        [System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(typeof(Unit), ""), System.ComponentModel.Description("Gets or sets the VSpace attribute of the image.")]
        public virtual Unit VSpace
        {
            get { return _VSpace; }
            set { _VSpace = value; }
        }

        /// <summary>
        /// Raw attribute text built up by AddAttribute and written verbatim just before the tag
        /// closes in Render; each piece starts with a space, so pieces can simply be joined.
        /// </summary>
        internal string Attributes = string.Empty;

        /// <summary>
        /// API design-time constructor
        /// </summary>
        /// <param name="container"></param>
        public ImageTag(Control container)
        {
            // Only the container is set here, so every Unit field stays Unit.Empty and the string
            // fields stay null until assigned.
            Container = container;
        }

        /// <summary>
        /// API runtime constructor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="imageUrl"></param>
        /// <param name="altText"></param>
        /// <param name="imageAlign"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="border"></param>
        /// <param name="hspace"></param>
        /// <param name="vspace"></param>
        public ImageTag(Control container, string imageUrl, string altText, ImageAlign imageAlign, Unit width,
            Unit height, Unit border, Unit hspace, Unit vspace)
            : this(container)
        {
            _ImageUrl = imageUrl;
            _AlternateText = altText;
            _ImageAlign = imageAlign;
            _Width = width;
            _Height = height;
            _HSpace = hspace;
            _VSpace = vspace;
            // An empty border is stored as an explicit 0px, so Border holds a real zero rather
            // than Unit.Empty; any other value, such as 2px, is kept as given.
            if (border.IsEmpty)
            {
                _Border = new Unit("0px");
            }
            else
            {
                _Border = border;
            }
        }

        public override string ToString()
        {
            // Returning only the type name gives the property grid a fixed label, "ImageTag", for
            // the collapsed expandable object.
            return GetType().Name;
        }

        public void AddAttribute(string name, string value)
        {
            // A null or empty value adds nothing, so optional attributes can be passed without
            // checks: ("title", "Logo") appends title="Logo" after a space, while ("title", "")
            // leaves Attributes unchanged.
            if (string.IsNullOrEmpty(value))
                return;

            Attributes += " " + name + "=\"" + value + "\"";
        }

        public void AddAttribute(string value)
        {
            // Appends the fragment exactly as given after one space, e.g. "ismap"; any quoting
            // inside it is up to the caller.
            Attributes += " " + value;
        }

        public void Render(HtmlTextWriter writer)
        {
            // WriteBeginTag writes "<img" without closing it, so the attributes that follow land
            // inside the tag, which the final " />" then closes.
            writer.WriteBeginTag("img");
            // src is written even when ImageUrl is empty; ResolveUrl then returns an empty string.
            writer.WriteAttribute("src", ADControl.ResolveUrl(Container, ImageUrl));
            if (ImageAlign != ImageAlign.NotSet)
                writer.WriteAttribute("align", ImageAlign.ToString());
            ResponseUtil.RenderNotEmptyAttr(writer, "alt", AlternateText);
            // Only Unit.Value is passed, so the unit type is dropped: 2px gives "2" and an empty
            // Unit gives "0".
            ResponseUtil.RenderNotEmptyAttr(writer, "border", Border.Value.ToString());
            ResponseUtil.RenderWidthHeightTagAttr(writer, Width, Height);
            ResponseUtil.RenderNotEmptyAttr(writer, "hspace", HSpace.Value.ToString());
            ResponseUtil.RenderNotEmptyAttr(writer, "vspace", VSpace.Value.ToString());
            ResponseUtil.RenderNotEmptyAttr(writer, "class", CssClass);
            // The raw AddAttribute text comes after the standard attributes, so it can add
            // attributes but cannot take away the ones written above.
            writer.Write(Attributes);
            writer.Write(" />");
        }

        /// <summary>
        /// The raw Attributes string is not copied to the HtmlImage, so anything added with
        /// AddAttribute is absent from the result; when renderAlignAttribute is false, Align is
        /// left as the new control has it.
        /// </summary>
        public HtmlImage GetHtmlImage(bool renderAlignAttribute)
        {
            var img = new HtmlImage();
            img.Src = ADControl.ResolveUrl(Container, ImageUrl);
            img.Alt = AlternateText;
            if (renderAlignAttribute)
            {
                // NotSet maps to an empty string and any other value to its enum name, e.g.
                // ImageAlign.Middle gives "Middle".
                img.Align = ImageAlign == ImageAlign.NotSet ? "" : ImageAlign.ToString();
            }
            // A zero size is left off; the int cast keeps only the whole number and ignores the
            // unit type, so 12.7px becomes 12 and 50% becomes 50.
            if (Height.Value != 0)
                img.Height = (int)Height.Value;
            if (Width.Value != 0)
                img.Width = (int)Width.Value;
            if (Border.Value != 0)
                img.Border = (int)Border.Value;
            if (HSpace.Value != 0)
                img.Attributes["hspace"] = HSpace.Value.ToString();
            if (VSpace.Value != 0)
                img.Attributes["vspace"] = VSpace.Value.ToString();
            if (!string.IsNullOrEmpty(CssClass))
                img.Attributes["class"] = CssClass;

            return img;
        }
    }
}
