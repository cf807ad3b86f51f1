/*
 * Renders an inline span with text and an optional image. On the client, that span opens a tooltip
 * pop-up or window, configured by a script block generated on the server. The tip content comes
 * from view-state properties, from a data-source row whose key matches TipXmlKey during data
 * binding, or from a /root/tooltip node of an XML file matched by that same key; XML values
 * replace the defaults, and TipWidth and TipHeight, when set, replace both. OnPreRender registers
 * scripts and wires focus, hover and F1 handlers onto an associated control found by ID, and
 * Render then writes the configuration script followed by the span. With AJAX behavior the text is
 * fetched through the page callback mechanism, which GetCallbackResult answers. Four lazily
 * created styles are saved next to the base view state in a five-slot array.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;


using VelroRio.Drawing;
using VelroRio.Licensing;
using VelroRio.Text;
using VelroRio.TypeEditors;
using VelroRio.TypeEditors.ClientSideEvents;
using VelroRio.Web;
using VelroRio.Web.Controls;



namespace ValtaNo.WebControls
{
    /// <summary>
    /// Inner markup of the tag is parsed into the Text property (ParseChildren with Text as the
    /// default property), and the designer and toolbox bitmap come from ToolTipDesigner.
    /// </summary>
    [ToolboxData("<{0}:ToolTip runat=\"server\"></{0}:ToolTip>"),
     ControlValueProperty("Text"),
    ToolboxBitmap(typeof(ToolTipDesigner), "ToolTip.Tooltip.bmp"),
    DefaultProperty("Text"),
    ParseChildren(true, "Text"),
    Description("Represents the advanced tooltip control. More info on http://tooltips.example"),
    Designer(typeof(ToolTipDesigner))]
    public class ToolTip : DataBoundControl, ICallbackEventHandler, IADLicensed, IHaveClientSideEvents
    {
        /// <summary>
        /// Holds the result of the license validation run at the start of the constructor.
        /// </summary>
        private ADLicense License = null;

        #region Constructors

        public ToolTip()
        {
            // Validation runs on every construction, before any of the default values below are
            // applied.
            License = ADLicenseProvider.Validate(this.GetType(), this, new ALTooltipLicenseProvider());

            // The image tag is created with this control as its owner here, because the next line
            // and RenderControl read Image without creating it.
            _Image = new ImageTag(this);

            Image.Border = new Unit(0);
            // These shadow defaults match the getters' fallbacks (Gray, 135, 5), and the setters'
            // range checks apply to them. The constructor runs before view-state tracking starts,
            // so these writes are not marked dirty and are not saved unless changed later.
            TipShadowColor = System.Drawing.Color.Gray;
            TipShadowDirection = 135;
            TipShadowStrength = 5;

            // Reading ToolTipStyle here creates it lazily while tracking is still off, so the
            // light-yellow back color and the 1-pixel solid black border act as the baseline that
            // markup or code can override.
            ToolTipStyle.BackColor = Color.LightYellow;
            ToolTipStyle.BorderColor = Color.Black;
            ToolTipStyle.BorderStyle = BorderStyle.Solid;
            ToolTipStyle.BorderWidth = Unit.Pixel(1);
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Copy of the last TipXmlFile assignment; the getter and every other read in this class go
        /// through view state instead.
        /// </summary>
        private string _TipXmlFile = string.Empty;
        /// <summary>
        /// Query-string key used both to build gradient image URLs in PathToImageHandler and, in
        /// IsImageRendering, to detect that a request asks for this control's gradient image.
        /// </summary>
        internal const string ToolTipImageForRequest = "ValtaNo_ToolTip";

        /// <summary>
        /// Folder-name token that GetURLForWindow replaces with the current culture name, or the
        /// two-letter language, to look for localized pages.
        /// </summary>
        private static string DefaultCultureFolder = "default_culture";
        private static string ClientEventsResourceHelpPath = "ValtaNo.TypeEditors.ClientSideEventsHelp";
        /// <summary>
        /// Name of the script resource passed to the registration helpers in OnLoad and
        /// OnPreRender.
        /// </summary>
        internal const string ControlJsFile = "ValtaNo.WebControls.ToolTip.ToolTip.js";

        /// <summary>
        /// Each style is created on first access by its property. A null field means the style was
        /// never touched, which SaveViewState turns into a null slot.
        /// </summary>
        private AdvTableItemStyle _ToolTipStyle;
        private AdvTableItemStyle _TextStyle;
        private AdvTableItemStyle _HeaderStyle;
        private AdvTableItemStyle _FooterStyle;

        #endregion

        #region Mains

        [DefaultValue("?"),
        Bindable(true),
        PersistenceMode(PersistenceMode.InnerDefaultProperty),
        Localizable(true),
        Category("Appearance"),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)),
        Description("Gets or sets the text label of the ToolTip.")]
        public virtual string Text
        {
            get
            {
                // When neither text nor an image URL is set, "?" is returned so the span has
                // something visible to hover or click. With an image set, empty text stays empty.
                string tRes = TextUtil.ToString(ViewState["Text"]);

                if (string.IsNullOrEmpty(tRes) && string.IsNullOrEmpty(this.Image.ImageUrl))
                    return "?";

                return tRes;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Set in the constructor and rendered to the left or right of the text by RenderControl,
        /// according to TipImageAlign.
        /// </summary>
        private ImageTag _Image;
        [Category("Appearance"),
        Description("Gets or sets the image for tooltip control."),
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true)]
        public ImageTag Image
        {
            get { return _Image; }
            set { _Image = value; }
        }

        [Category("Display"),
        DefaultValue(DisplayTypeEnum.PopUp),
        Bindable(true),
        Themeable(true),
        Description("Gets or sets the tooltip display type.")]
        public virtual DisplayTypeEnum DisplayType
        {
            get
            {
                // An empty view-state slot yields the declared default, PopUp. A stored value must
                // be the enum itself for the cast to work.
                object ob = ViewState["DisplayType"];
                if (ob != null) return (DisplayTypeEnum)ob;
                else return DisplayTypeEnum.PopUp;
            }
            set { ViewState["DisplayType"] = value; }
        }

        [DefaultValue(WhenDisplayEnum.onMouseOver),
        Themeable(true),
        Bindable(true),
        Category("Display"),
        Description("Gets or sets when the tooltip must be shown (on onMouseOver or onClick event).")]
        public virtual WhenDisplayEnum WhenDisplay
        {
            get
            {
                // An empty slot yields onMouseOver, which AttachToControl and GetMouseOverHandler
                // use to enable hover display.
                object ob = ViewState["WhenDisplay"];
                if (ob != null) return (WhenDisplayEnum)ob;
                else return WhenDisplayEnum.onMouseOver;
            }
            set { ViewState["WhenDisplay"] = value; }
        }

        [Category("Display"),
        DefaultValue(true),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets whether the tooltip auto closed when mouse out or not.")]
        public virtual bool CloseWhenMouseOut
        {
            get
            {
                // The fallback passed here (true) matches the DefaultValue attribute.
                // GetMouseOutHandler writes this value into the client mouse-out call.
                return ViewStateUtil.GetFromViewState(ViewState["CloseWhenMouseOut"], true);
            }
            set { ViewState["CloseWhenMouseOut"] = value; }
        }

        [Category("Display"),
        DefaultValue(true),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tooltip control have default or help cursor.")]
        public virtual bool IsHelpCursor
        {
            get
            {
                // Checked together with IsEnabled in RenderControl: only an enabled control gets
                // the help cursor.
                return ViewStateUtil.GetFromViewState(ViewState["IsHelpCursor"], true);
            }
            set { ViewState["IsHelpCursor"] = value; }
        }

        [Category("Display"),
        DefaultValue(true),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets whether the tooltip control is underlined or not.")]
        public virtual bool IsUnderlined
        {
            get
            {
                // Checked together with a non-empty Text in RenderControl before a dashed bottom
                // border is added.
                return ViewStateUtil.GetFromViewState(ViewState["IsUnderlined"], true);
            }
            set { ViewState["IsUnderlined"] = value; }
        }

        [Category("Appearance"),
        DefaultValue(LeftRightAlign.Left),
        Themeable(true),
        Bindable(false),
        Description("Gets or sets the control's image aligh.")]
        public virtual LeftRightAlign TipImageAlign
        {
            get
            {
                // Left renders the image before the text span; Right renders it after.
                object ob = ViewState["TipImageAlign"];
                if (ob != null) return (LeftRightAlign)ob;
                else return LeftRightAlign.Left;
            }
            set { ViewState["TipImageAlign"] = value; }
        }

        [Category("Layout"),
        DefaultValue(""),
        Editor(typeof(System.Web.UI.Design.XmlDataFileEditor), typeof(System.Drawing.Design.UITypeEditor)),
        UrlProperty("*.xml"),
        Bindable(true),
        Description("Gets or sets the Tooltip control XML source.")]
        public virtual string TipXmlFile
        {
            get
            {
                // RenderConfig resolves this path with ResolveUrl and maps it to a server file
                // through GetXmlDoc. ConvertImageSrc uses the folder part of the resolved URL as
                // the base for relative image sources.
                return TextUtil.ToString(ViewState["TipXmlFile"]);
            }
            set
            {
                // The field copy is updated alongside view state, but reads use view state only.
                _TipXmlFile = value;
                ViewState["TipXmlFile"] = value;
            }
        }

        [Category("Layout"),
        DefaultValue(""),
        TypeConverter(typeof(ToolTipXMLKeysConverter)),
        Bindable(true),
        Description("Gets or sets the tip xml key - for show selected help topic.")]
        public virtual string TipXmlKey
        {
            get
            {
                // Matched against the key child of /root/tooltip nodes with case ignored, and
                // against DataKeyField values in PerformDataBinding with case counted.
                return TextUtil.ToString(ViewState["TipXmlKey"]);
            }
            set { ViewState["TipXmlKey"] = value; }
        }

        [Category("Layout"),
        DefaultValue(typeof(Unit), ""),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tip pop-up window height.")]
        public virtual Unit TipHeight
        {
            get
            {
                // Unit.Empty means no override, so RenderConfig keeps the XML height or 0.
                return ViewStateUtil.GetFromViewState(ViewState["TipHeight"], Unit.Empty);
            }
            set
            {
                ViewState["TipHeight"] = value;
            }
        }

        [Category("Layout"),
        DefaultValue(typeof(Unit), ""),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tip pop-up window width.")]
        public virtual Unit TipWidth
        {
            get
            {
                // Unit.Empty means RenderConfig keeps the XML width or 250. A set width replaces
                // both, and only its numeric value is used, so 50% becomes 50.
                return ViewStateUtil.GetFromViewState(ViewState["TipWidth"], Unit.Empty);
            }
            set
            {
                ViewState["TipWidth"] = value;
            }
        }

        [Category("Layout"),
        DefaultValue(4),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tip pop-up window margin.")]
        public virtual int TipMargin
        {
            get
            {
                // Sent to the client as tipMargin, an integer that is always written.
                return ViewStateUtil.GetFromViewState(ViewState["TipMargin"], 4);
            }
            set { ViewState["TipMargin"] = value; }
        }

        [Category("Layout"),
        DefaultValue(10),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tip pop-up window X offset - to the right of the control.")]
        public virtual int TipOffsetX
        {
            get
            {
                // Sent as tipOffsetX and always written, even when it is 0.
                return ViewStateUtil.GetFromViewState(ViewState["TipOffsetX"], 10);
            }
            set { ViewState["TipOffsetX"] = value; }
        }

        [Category("Layout"),
        DefaultValue(0),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tip pop-up window Y offset - to the bottom of the control.")]
        public virtual int TipOffsetY
        {
            get
            {
                // Sent as tipOffsetY; the default is 0.
                return ViewStateUtil.GetFromViewState(ViewState["TipOffsetY"], 0);
            }
            set { ViewState["TipOffsetY"] = value; }
        }

        /// <summary>
        /// PopUp becomes tipTypePopup = true in the client configuration, and Window becomes false.
        /// </summary>
        public enum DisplayTypeEnum
        {
            Window = 0, PopUp = 1
        };

        /// <summary>
        /// Only Bottom and Top produce client flags (tipToBottom and tipToTop); Right leaves both
        /// false.
        /// </summary>
        public enum OpenDirection
        {
            Bottom = 0,Top = 1,Right = 2
        };

        /// <summary>
        /// onClick sets displayOnClick to true. With onMouseOver, the associated control also shows
        /// the tip on hover, and the span's mouse-over handler is told to show it.
        /// </summary>
        public enum WhenDisplayEnum
        {
            onClick = 0, onMouseOver = 1
        };

        [Category("Layout"),
        DefaultValue(OpenDirection.Right),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tip pop-up window is show to right (default) or to the bottom or top.")]
        public OpenDirection OpenTooltipTo
        {
            get
            {
                // View state holds the enum itself; an empty slot falls back to Right.
                object ob = ViewState["OpenTooltipTo"];
                if (ob != null) return (OpenDirection)ob;
                return OpenDirection.Right;
            }
            set { ViewState["OpenTooltipTo"] = value; }
        }

        #endregion

        #region Accociating
        
        /// <summary>
        /// Resolved by FindHelpControl with a depth-first search of the whole page by plain ID, not
        /// through naming containers, so the first control with this ID in tree order is used.
        /// </summary>
        [Category("Accessibility"),
        DefaultValue(""),
        Description("Gets or sets the ID of the control associated with the Tooltip control."),
        TypeConverter(typeof(ValidatedControlConverter))]
        public virtual string AssociatedControlID
        {
            get
            {
                return TextUtil.ToString(ViewState["AssociatedControlID"]);
            }
            set { ViewState["AssociatedControlID"] = value; }
        }

        /// <summary>
        /// When true, focus on the associated control (and hover, with onMouseOver) shows the tip.
        /// When false, those handlers are removed from that control's attributes.
        /// </summary>
        [Category("Display"),
        DefaultValue(true),
        Bindable(true),
        Description("Gets or sets the tip auto display property (when ControlToHelp gets the focus).")]
        public virtual bool AutoDisplayEnabled
        {
            get
            {
                return ViewStateUtil.GetFromViewState(ViewState["AutoDisplayEnabled"], true);
            }
            set { ViewState["AutoDisplayEnabled"] = value; }
        }

        /// <summary>
        /// Off by default. When it is off, AttachToControl removes any onhelp and onkeydown
        /// attributes from the associated control.
        /// </summary>
        [Category("Display"),
        DefaultValue(false),
        Bindable(true),
        Description("Gets or sets whether display help pop-up window when F1 key pressed in ControlToHelp or not.")]
        public virtual bool F1KeyDisplay
        {
            get
            {
                return ViewStateUtil.GetFromViewState(ViewState["F1KeyDisplay"], false);
            }
            set { ViewState["F1KeyDisplay"] = value; }
        }

        [Category("Shadow"),
        DefaultValue(5),
        Description("Sets or retrieves the distance, in pixels, that a tip shadow effect extends.")]
        public int TipShadowStrength
        {
            get
            {
                // The view-state key is ShadowStrength, not the property name.
                return ViewStateUtil.GetFromViewState(ViewState["ShadowStrength"], 5);
            }
            set
            {
                // Negative values are clamped to 0, so -3 stores 0. Positive values are stored
                // unchanged.
                if (value < 0) value = 0;
                ViewState["ShadowStrength"] = value;
            }
        }

        [Category("Shadow"),
        DefaultValue(135),
        Description("Sets or retrieves the direction that the tip shadow effect is offset.")]
        public int TipShadowDirection
        {
            get
            {
                return ViewStateUtil.GetFromViewState(ViewState["ShadowDirection"], 135);
            }
            set
            {
                // Values outside 0 to 360 are reset to 0 instead of wrapped, so 400 stores 0, not
                // 40.
                if (value < 0 || value > 360) value = 0;
                ViewState["ShadowDirection"] = value;
            }
        }

        [Category("Shadow"),
        DefaultValue(typeof(Color), "Gray"),
        Description("Sets or retrieves the value of the color applied with the tip shadow.")]
        public Color TipShadowColor
        {
            get
            {
                // Converted with ColorTranslator.ToHtml in RenderConfig, so Gray is sent as a
                // named HTML color.
                return ViewStateUtil.GetFromViewState(ViewState["ShadowColor"], Color.Gray);
            }
            set { ViewState["ShadowColor"] = value; }
        }

        #endregion

        #region AJAX behavior

        [Category("Behavior"),
        DefaultValue(true),
        Bindable(true),
        Description("Gets or sets has the control AJAX behavior or not.")]
        public virtual bool IsAjaxBehavior
        {
            get
            {
                // The view-state key is spelled IsAjaxBehaviour, so any code reading it directly
                // must use that spelling.
                return ViewStateUtil.GetFromViewState(ViewState["IsAjaxBehaviour"], true);
            }
            set { ViewState["IsAjaxBehaviour"] = value; }
        }

        #endregion

        #region Generation

        /// <summary>
        /// XML content is used only outside the designer, and only when both a key and a file are
        /// set. With either one empty, TooltipText is used instead.
        /// </summary>
        private bool IsXmlFileInit
        {
            get
            {
                return
                    !DesignMode &&
                    !string.IsNullOrEmpty(TipXmlKey) &&
                    !string.IsNullOrEmpty(TipXmlFile);
            }
        }

        [Category("Tooltip"),
        DefaultValue(""),
        Localizable(true),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)),
        Bindable(true),
        Themeable(true),
        Description("Gets or sets the window title for a Window tip.")]
        public virtual string WindowTitle
        {
            get
            {
                // Sent as windowTitle; an empty title writes no line, so the client object keeps
                // its own default.
                return TextUtil.ToString(ViewState["WindowTitle"]);
            }
            set { ViewState["WindowTitle"] = value; }
        }

        [Category("Tooltip"),
        DefaultValue(""),
        Localizable(true),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)),
        Bindable(true),
        Themeable(true),
        Description("Gets or sets the tooltip text.")]
        public virtual string TooltipText
        {
            get
            {
                // Used as the tip text when no XML file is in use, after
                // ConvertImageSourcesToSitePath, which turns empty text into "-".
                return TextUtil.ToString(ViewState["TooltipText"]);
            }
            set { ViewState["TooltipText"] = value; }
        }

        [Category("Tooltip"),
        DefaultValue(""),
        Localizable(true),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)),
        Bindable(true),
        Themeable(true),
        Description("Gets or sets the tooltip footer.")]
        public virtual string TooltipFooter
        {
            get
            {
                // Sent as tipFooter, and only when it is not empty.
                return TextUtil.ToString(ViewState["TooltipFooter"]);
            }
            set { ViewState["TooltipFooter"] = value; }
        }

        [Category("Tooltip"),
        DefaultValue(""),
        Localizable(true),
        Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor)),
        Bindable(true),
        Themeable(true),
        Description("Gets or sets the tooltip header.")]
        public virtual string TooltipHeader
        {
            get
            {
                // Sent as tipHeader, and only when it is not empty.
                return TextUtil.ToString(ViewState["TooltipHeader"]);
            }
            set { ViewState["TooltipHeader"] = value; }
        }

        [Category("Tooltip"),
        DefaultValue(""),
        Localizable(true),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor)),
        UrlProperty("*.css"),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tooltip style url for a Window tip.")]
        public virtual string WindowTooltipStyleURL
        {
            get
            {
                // Resolved against the control and sent as tipStyleURL; an empty result writes no
                // line.
                return TextUtil.ToString(ViewState["WindowTooltipStyleURL"]);
            }
            set { ViewState["WindowTooltipStyleURL"] = value; }
        }

        [Category("Tooltip"),
        DefaultValue(""),
        Localizable(true),
        Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor)),
        UrlProperty(),
        Themeable(true),
        Bindable(true),
        Description("Gets or sets the tooltip style url for a Window tip.")]
        public virtual string TooltipURL
        {
            get
            {
                // When set, passed through GetURLForWindow for culture lookup and sent to the
                // client as tipURL.
                return TextUtil.ToString(ViewState["TooltipURL"]);
            }
            set { ViewState["TooltipURL"] = value; }
        }

        [Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null),
        Themeable(true),
        Description("Gets the style of the tooltip popup window.")]
        public virtual AdvTableItemStyle ToolTipStyle
        {
            get
            {
                // Created on demand. If the control is already tracking view state, the new style
                // starts tracking too, so later changes to it are saved in slot 1 by
                // SaveViewState.
                if (_ToolTipStyle == null)
                {
                    _ToolTipStyle = new AdvTableItemStyle(this);
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_ToolTipStyle).TrackViewState();
                    }
                }
                return _ToolTipStyle;
            }
        }

        [Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null),
        Themeable(true),
        Description("Gets the style of the tooltip text area.")]
        public virtual AdvTableItemStyle TextStyle
        {
            get
            {
                // Same lazy pattern as ToolTipStyle; the style is saved in slot 4.
                if (_TextStyle == null)
                {
                    _TextStyle = new AdvTableItemStyle(this);
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_TextStyle).TrackViewState();
                    }
                }
                return _TextStyle;
            }
        }

        [Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null),
        Themeable(true),
        Description("Gets the style of the tooltip header.")]
        public virtual AdvTableItemStyle HeaderStyle
        {
            get
            {
                // Same lazy pattern; the style is saved in slot 2.
                if (_HeaderStyle == null)
                {
                    _HeaderStyle = new AdvTableItemStyle(this);
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_HeaderStyle).TrackViewState();
                    }
                }
                return _HeaderStyle;
            }
        }

        [Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        DefaultValue(null),
        Themeable(true),
        Description("Gets the style of the tooltip footer.")]
        public virtual AdvTableItemStyle FooterStyle
        {
            get
            {
                // Same lazy pattern; the style is saved in slot 3.
                if (_FooterStyle == null)
                {
                    _FooterStyle = new AdvTableItemStyle(this);
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_FooterStyle).TrackViewState();
                    }
                }
                return _FooterStyle;
            }
        }

        #endregion

        #region Data binding

        /// <summary>
        /// Hidden from the property grid and from designer serialization. Only DataSourceID is
        /// offered for declarative binding.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public override object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; }
        }

        [TypeConverter(typeof(DataSourceControlTypeConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the ID of the control from which the data-bound control retrieves its list of data items.")]
        public override string DataSourceID
        {
            get { return base.DataSourceID; }
            set { base.DataSourceID = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the control text.")]
        public virtual string DataTextField
        {
            get
            {
                // Each Data*Field property names a property of the data item. An empty name skips
                // that field in PerformDataBinding.
                return TextUtil.ToString(ViewState["DataTextField"]);
            }
            set { ViewState["DataTextField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip text.")]
        public virtual string DataToolTipField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataToolTipField"]);
            }
            set { ViewState["DataToolTipField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip key.")]
        public virtual string DataKeyField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataKeyField"]);
            }
            set { ViewState["DataKeyField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip footer text.")]
        public virtual string DataFooterField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataFooterField"]);
            }
            set { ViewState["DataFooterField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip header text.")]
        public virtual string DataHeaderField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataHeaderField"]);
            }
            set { ViewState["DataHeaderField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip window title text.")]
        public virtual string DataTitleField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataTitleField"]);
            }
            set { ViewState["DataTitleField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip width.")]
        public virtual string DataWidthField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataWidthField"]);
            }
            set { ViewState["DataWidthField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip height.")]
        public virtual string DataHeightField
        {
            get
            {
                return TextUtil.ToString(ViewState["DataHeightField"]);
            }
            set { ViewState["DataHeightField"] = value; }
        }

        [TypeConverter(typeof(DataFieldConverter)),
        Category("Data"),
        DefaultValue(""),
        Description("Gets or sets the field in the data source which provides the tooltip text.")]
        public virtual string DataDisplayTypeField
        {
            get
            {
                // Names the field that holds a boolean: true selects Window and false selects
                // PopUp.
                return TextUtil.ToString(ViewState["DataDisplayTypeField"]);
            }
            set { ViewState["DataDisplayTypeField"] = value; }
        }

        /// <summary>
        /// The slots follow the order used by SaveViewState: 0 base, 1 ToolTipStyle, 2 HeaderStyle,
        /// 3 FooterStyle, 4 TextStyle. Reading the style properties here creates any missing style
        /// before loading into it. Changing the order in one method requires the same change in the
        /// other.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] myState = (object[])savedState;

                if (myState[0] != null)
                    base.LoadViewState(myState[0]);
                if (myState[1] != null)
                    ((IStateManager)ToolTipStyle).LoadViewState(myState[1]);
                if (myState[2] != null)
                    ((IStateManager)HeaderStyle).LoadViewState(myState[2]);
                if (myState[3] != null)
                    ((IStateManager)FooterStyle).LoadViewState(myState[3]);
                if (myState[4] != null)
                    ((IStateManager)TextStyle).LoadViewState(myState[4]);
            }
        }



        protected override object SaveViewState()
        {
            // Always returns a five-element array, even when every slot is null. Styles that were
            // never touched contribute null and are not created.
            object[] myState = new object[5];
            myState[0] = base.SaveViewState();
            myState[1] = (_ToolTipStyle != null) ? ((IStateManager)_ToolTipStyle).SaveViewState() : null;
            myState[2] = (_HeaderStyle != null) ? ((IStateManager)_HeaderStyle).SaveViewState() : null;
            myState[3] = (_FooterStyle != null) ? ((IStateManager)_FooterStyle).SaveViewState() : null;
            myState[4] = (_TextStyle != null) ? ((IStateManager)_TextStyle).SaveViewState() : null;

            return myState;
        }

        /// <summary>
        /// Styles created before tracking begins start tracking here; styles created later start
        /// tracking in their own getters.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            if (_ToolTipStyle != null) ((IStateManager)_ToolTipStyle).TrackViewState();
            if (_HeaderStyle != null) ((IStateManager)_HeaderStyle).TrackViewState();
            if (_FooterStyle != null) ((IStateManager)_FooterStyle).TrackViewState();
            if (_TextStyle != null) ((IStateManager)_TextStyle).TrackViewState();
        }

        /// <summary>
        /// Looks for the first data item whose DataKeyField value equals TipXmlKey exactly, with
        /// case counted, and copies the mapped fields from it; later matches are ignored. If
        /// DataKeyField is empty or there is no data, nothing is copied. If no row matches, the current values stay as
        /// they are.
        /// </summary>
        protected override void PerformDataBinding(IEnumerable dataSource)
        {
            // The base call runs first, and the matching below enumerates the same data source.
            base.PerformDataBinding(dataSource);

            if (string.IsNullOrEmpty(DataKeyField) || dataSource == null) return;

            foreach (object dataItem in dataSource)
            {
                // Every row needs a non-null key value, because ToString is called on it directly.
                string key = DataBinder.GetPropertyValue(dataItem, DataKeyField).ToString();
                // An ordinal, case-sensitive comparison, unlike the case-ignoring XML lookup in
                // GetXmlAttribute.
                if (key != TipXmlKey) continue;

                if (!string.IsNullOrEmpty(DataTextField))
                    Text = DataBinder.GetPropertyValue(dataItem, DataTextField).ToString();
                if (!string.IsNullOrEmpty(DataTitleField))
                    WindowTitle = DataBinder.GetPropertyValue(dataItem, DataTitleField).ToString();
                if (!string.IsNullOrEmpty(DataToolTipField))
                    TooltipText = DataBinder.GetPropertyValue(dataItem, DataToolTipField).ToString();
                if (!string.IsNullOrEmpty(DataFooterField))
                    TooltipFooter = DataBinder.GetPropertyValue(dataItem, DataFooterField).ToString();
                if (!string.IsNullOrEmpty(DataHeaderField))
                    TooltipHeader = DataBinder.GetPropertyValue(dataItem, DataHeaderField).ToString();

                if (!string.IsNullOrEmpty(DataWidthField))
                {
                    string widthStr = DataBinder.GetPropertyValue(dataItem, DataWidthField).ToString();
                    if (!string.IsNullOrEmpty(widthStr))
                    {
                        // The width must parse as an integer. For example, "300" sets TipWidth to
                        // 300 pixels through the implicit int-to-Unit conversion; "0" or a
                        // negative value leaves TipWidth unchanged, and non-numeric text throws.
                        int width = Convert.ToInt32(widthStr);
                        if (width > 0)
                            TipWidth = width;
                    }
                }

                if (!string.IsNullOrEmpty(DataHeightField))
                {
                    string heightStr = DataBinder.GetPropertyValue(dataItem, DataHeightField).ToString();
                    if (!string.IsNullOrEmpty(heightStr))
                    {
                        // Same rule as the width: "120" gives a 120-pixel TipHeight, and a value
                        // of 0 or below is ignored.
                        int height = Convert.ToInt32(heightStr);
                        if (height > 0)
                            TipHeight = new Unit(height, UnitType.Pixel);
                    }
                }

                if (!string.IsNullOrEmpty(DataDisplayTypeField))
                {
                    string displayStr = DataBinder.GetPropertyValue(dataItem, DataDisplayTypeField).ToString();
                    if (!string.IsNullOrEmpty(displayStr))
                    {
                        // Read as a boolean, so "True" picks Window and "False" picks PopUp; other
                        // text makes Convert.ToBoolean throw.
                        bool isWindow = Convert.ToBoolean(displayStr);
                        DisplayType = isWindow ? DisplayTypeEnum.Window : DisplayTypeEnum.PopUp;
                    }
                }
                // Stops at the first matching row, so duplicate keys later in the data are
                // ignored.
                break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds or removes client handlers in the associated control's attribute collection. It
        /// does nothing when that control is not found, is neither a WebControl nor an HtmlControl,
        /// or this tooltip is disabled. The id argument appears only in the IE focus-out handler.
        /// </summary>
        private void AttachToControl(string id)
        {
            System.Web.UI.AttributeCollection oTextCtrlAttrs = GetAttrCollection();
            if (oTextCtrlAttrs == null) return;
            if (!IsEnabled) return;

            if (AutoDisplayEnabled)
            {
                // Focus shows the tip. On IE, focus-out passes the associated control's ID to the
                // script; other browsers use onblur with the span's own mouse-out handler.
                oTextCtrlAttrs.Add("onfocus", GetClickHandler());
                if (BrowserUtil.IsIE)
                    oTextCtrlAttrs.Add("onfocusout", "return al_ToolTip_FocusOut('" + this.ClientID + "', event, '" + id + "');");
                else
                    oTextCtrlAttrs.Add("onblur", GetMouseOutHandler());

                // Hover handlers are added only in onMouseOver mode, so onClick tips open on focus
                // but not on hover.
                if (WhenDisplay == WhenDisplayEnum.onMouseOver)
                {
                    oTextCtrlAttrs.Add("onmouseover", GetClickHandler());
                    oTextCtrlAttrs.Add("onmouseout", GetMouseOutHandler());
                }
            }
            else
            {
                // Hover handlers are removed only in onMouseOver mode. In onClick mode, existing
                // onmouseover and onmouseout attributes on the associated control are left in
                // place.
                if (WhenDisplay == WhenDisplayEnum.onMouseOver)
                {
                    oTextCtrlAttrs.Remove("onmouseover");
                    oTextCtrlAttrs.Remove("onmouseout");
                }
                oTextCtrlAttrs.Remove("onfocus");
                oTextCtrlAttrs.Remove("onfocusout");
                oTextCtrlAttrs.Remove("onblur");
            }

            // F1 uses IE's onhelp event. Other browsers get an onkeydown handler that reacts only
            // when keyCode is 112.
            if (F1KeyDisplay)
            {
                if (BrowserUtil.IsIE)
                    oTextCtrlAttrs.Add("onhelp", "return " + GetClickHandler() + "");
                else
                    oTextCtrlAttrs.Add("onkeydown", "if (event.keyCode == 112) {return " + GetClickHandler() + "}");
            }
            else
            {
                // Turning F1 off removes every onhelp and onkeydown attribute from the associated
                // control, including ones set by other code.
                oTextCtrlAttrs.Remove("onhelp");
                oTextCtrlAttrs.Remove("onkeydown");
            }
        }

        private System.Web.UI.AttributeCollection GetAttrCollection()
        {
            // Searches from the page root, so the associated control can sit anywhere in the page,
            // not only beside this tooltip.
            Control ctrl = FindHelpControl(Page, AssociatedControlID);

            if (ctrl == null)
                return null;

            if (ctrl is WebControl)
            {
                return ((WebControl)ctrl).Attributes;
            }
            else
                if (ctrl is HtmlControl)
                {
                    return ((HtmlControl)ctrl).Attributes;
                }

            return null;
        }
        
        /// <summary>
        /// A depth-first, pre-order search: a control's own ID is checked before its children, and
        /// the first match is returned. It returns null when no control matches.
        /// </summary>
        private Control FindHelpControl(Control c, string controlId)
        {
            Control ctrl = null;

            foreach (Control ctl in c.Controls)
            {
                if (ctl.ID == controlId)
                {
                    return ctl;
                }
                if (ctl.HasControls())
                {
                    ctrl = FindHelpControl(ctl, controlId);
                    if (ctrl != null) return ctrl;
                }
            }
            return ctrl;
        }
        
        private XmlDocument GetXmlDoc()
        {
            // The file path is TipXmlFile resolved to a URL and then mapped to the server disk,
            // and it is loaded with the current culture. Callers treat a null result as no XML.
            return ResourceUtil.GetFile(
                        HttpContext.Current.Server.MapPath(ResolveUrl(this.TipXmlFile)),
                        "xml",
                        System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns the named child element of the first /root/tooltip node that has it and whose key
        /// matches TipXmlKey. The match ignores case, for example "Name" matches "name". Carriage returns
        /// and line feeds are stripped so the value fits in one script line. Returns empty if
        /// nothing matches.
        /// </summary>
        private string GetXmlAttribute(XmlDocument doc, string attr)
        {
            // Expects a root element holding tooltip elements, each with a key child and value
            // children such as text, height, width and type.
            XmlNodeList nodeList = doc.SelectNodes("/root/tooltip");
            // Lower-cased with the current culture, like each node's key below, so the comparison
            // ignores case.
            string key = TipXmlKey.ToLower();

            if (nodeList == null) return string.Empty;

            string k, attrStr;

            for (int i = 0; i < nodeList.Count; i++)
            {   
                k = string.Empty;

                attrStr = string.Empty;

                // Trace output for each node. The null-conditional operator keeps a node without a
                // key element from throwing while the message is built.
                DebugUtil.TraceWarn(
                    "ClientID "
                    + this.ClientID
                    + " "
                    + nodeList[i]["key"]?.InnerXml
                    + " key ="
                    + key
                    );
                DebugUtil.TraceWarn((nodeList[i]["key"]?.InnerXml.ToLower() == key).ToString());
                // A tooltip node that lacks the key or the requested child element is passed over.
                try
                {
                    k = nodeList[i]["key"].InnerXml.ToLower();
                    attrStr = nodeList[i][attr].InnerXml;
                }
                catch
                {
                    continue;
                }
                if (k == key)
                {
                    DebugUtil.TraceWarn("=== " + attrStr + " " + this.ClientID);
                    // Line breaks are removed, so text spread over several lines in the XML file
                    // arrives as a single line.
                    return attrStr.Replace("\n", "").Replace("\r", "");
                }
            }

            return string.Empty;
        }

        #endregion
        #region Render

        /// <summary>
        /// For example, a page at /app/default.aspx and a control with ClientID "Tip1" give
        /// /app/default.aspx?ValtaNo_ToolTip=Tip1.
        /// </summary>
        private string PathToImageHandler
        {
            get
            {
                // Request.Path excludes the query string, so the page's other query parameters are
                // not carried into the image URL.
                return Page.Request.Path
                    + "?"
                    + ToolTipImageForRequest
                    + "="
                    + this.ClientID;
            }
        }

        private bool IsImageRendering
        {
            get
            {
                try
                {
                    // True only when the request names this control's ClientID under the image
                    // key, so with several tooltips on one page only the addressed one answers.
                    // Any exception while reading the request yields false.
                    return Page.Request[ToolTipImageForRequest] != null
                        &&
                        Page.Request[ToolTipImageForRequest] == ClientID;
                }
                catch { return false; }
            }
        }

        private void RenderImage()
        {
            // Passes the whole current HTTP context to GradientHandler.ProcessRequest.
            GradientHandler.ProcessRequest(HttpContext.Current);
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // Image requests are detected before the base load runs. Load processing and script
            // registration then continue as usual.
            if (IsImageRendering)
            {
                RenderImage();
            }

            base.OnLoad(e);

            // Client event code and the control script are registered here; OnPreRender registers
            // the other variants through the NonAtlas helpers.
            AtlasHelper.RegisterAtlasClientScriptBlock(this, ClientEvents);

            AtlasHelper.RegisterVelroRioScriptsForAtlas(this);
            AtlasHelper.RegisterScriptForAtlas(this, ControlJsFile, this.GetType(), false);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            AtlasHelper.RegisterNonAtlasPopUpScript(this);
            AtlasHelper.RegisterNonAtlasControlScript(this, this.GetType(), ControlJsFile, false);

            // Without a ScriptManager on the page, the client event functions are written directly
            // as a script block.
            if (ScriptManager.GetCurrent(this.Page) == null)
                this.ClientEvents.RegisterClientScriptBlock(this.Page);

            // Attached during PreRender, so the added attributes are in place when the associated
            // control renders.
            if (!DesignMode && !String.IsNullOrEmpty(AssociatedControlID))
            {
                AttachToControl(AssociatedControlID);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Replaces base rendering: all output, including the configuration script, goes
            // through RenderControl.
            RenderControl(writer, string.Empty);
        }

        private void AppendGradientStyle(StringBuilder builder, string field, AdvTableItemStyle style)
        {
            // On IE the gradient is sent as a filter string; elsewhere it is sent as an image URL
            // pointing back at this page through PathToImageHandler.
            string tBackImage = string.Empty;
            if (
                BrowserUtil.IsIE)
                tBackImage = style.GetFilterString();
            else
                tBackImage = style.GetGradientImageUrl(PathToImageHandler);

            // Single quotes are removed from the value, and nothing is written when the style
            // gives no gradient.
            tBackImage = tBackImage.Replace("'", "");

            if (string.IsNullOrEmpty(tBackImage)) return;

            WriteTooltipParam(builder, field, tBackImage);
        }

        #region Write param functions

        private void WriteTooltipParam(StringBuilder builder, string sParam, string sValue)
        {
            // The quoted overload: the value is script-encoded and wrapped in double quotes.
            WriteTooltipParam(builder, sParam, sValue, true);
        }

        private void WriteTooltipParam(StringBuilder builder, string sParam, string sValue, bool isInQuote)
        {
            // For ClientID Tip1, this produces a line like al_ToolTip_Tip1.windowTitle = "Help";.
            // Unquoted values, such as the callback function, are inserted raw.
            string line =
                "al_ToolTip_"
                + this.ClientID
                + "."
                + sParam
                + " = ";

            if (isInQuote)
                line += "\""
                    + TextUtil.EncodeForScript(sValue)
                    + "\";";
            else
                line += sValue + ";";

            // An empty value writes no line, so the client object keeps its own default for that
            // field.
            if (!string.IsNullOrEmpty(sValue))
                builder.AppendLine(line);
        }

        private void WriteTooltipParam(StringBuilder builder, string sParam, bool bValue)
        {
            // Booleans are always written, in lower case as JavaScript needs, for example
            // al_ToolTip_Tip1.tipTypePopup = true;.
            string line =
                "al_ToolTip_"
                + this.ClientID
                + "."
                + sParam
                + " = "
                + bValue.ToString().ToLower()
                + ";";
            builder.AppendLine(line);
        }

        private void WriteTooltipParam(StringBuilder builder, string sParam, int iValue)
        {
            // Integers are always written, 0 included, for example al_ToolTip_Tip1.tipHeight = 0;.
            string line =
                "al_ToolTip_"
                + this.ClientID
                + "."
                + sParam
                + " = "
                + iValue.ToString()
                + ";";
            builder.AppendLine(line);
        }

        #endregion
        private string ConvertImageSrc(string src)
        {
            // Rewrites a relative src fragment so it points into the XML file's folder. For
            // example, with TipXmlFile ~/help/tips.xml in application /app, src="img/a.png"
            // becomes src="/app/help/img/a.png". Sources are left unchanged when no XML file is
            // set or when they contain http: or https:.
            if (string.IsNullOrEmpty(TipXmlFile))
                return src;

            if (src.Contains("http:")
                || src.Contains("https:"))
                return src;

            // Removes the attribute name and all double quotes, leaving only the path.
            src = src.Replace("src=", "");
            src = src.Replace("\"", "");
            string xmlUrl = this.ResolveUrl(this.TipXmlFile);
            // Keeps everything up to and including the last slash, so /app/help/tips.xml becomes
            // /app/help/.
            xmlUrl = xmlUrl.Substring(0, xmlUrl.LastIndexOf('/') + 1);
            return "src=\"" + xmlUrl + src + "\"";
        }

        private string ConvertImageSourcesToSitePath(string text)
        {
            // Returns "-" for empty input, so the client always receives some text.
            if (string.IsNullOrEmpty(text))
                return "-";

            string oldText = text;
            // Each src= is found with case ignored, and its fragment ends at the next space or the
            // next encoded &gt;, whichever comes first. For example, 'src="x.png"&gt;' yields the
            // fragment src="x.png".
            for (
                    int i = text.IndexOf("src=", 0, StringComparison.CurrentCultureIgnoreCase);
                    i != -1;
                    i = text.IndexOf("src=", i + 1, StringComparison.CurrentCultureIgnoreCase)
                )
            {
                int spaceId = text.IndexOf(" ", i);
                int endId = text.IndexOf("&gt;", i);
                int minEndId = endId;
                // A fragment is rewritten only when a &gt; follows it somewhere; a space only
                // shortens the fragment.
                if (endId != -1 && spaceId != -1)
                    minEndId = Math.Min(spaceId, endId);
                if (minEndId != -1)
                {
                    string val = text.Substring(i, minEndId - i);
                    // The rewrite runs on a separate copy, so positions found in the original text
                    // stay valid, and every occurrence of the same fragment is replaced.
                    oldText = oldText.Replace(val, ConvertImageSrc(val));
                }
            }

            if (string.IsNullOrEmpty(oldText))
                oldText = "-";

            return oldText;
        }

        /// <summary>
        /// Builds the client-side al_ToolTip object as a script and passes it to
        /// WriteStartupScript. Values are resolved in this order: defaults (height 0, width 250,
        /// TooltipText, DisplayType), then XML file values when IsXmlFileInit holds, then TipHeight
        /// and TipWidth when set.
        /// </summary>
        private void RenderConfig(HtmlTextWriter writer)
        {
            string TipText = ConvertImageSourcesToSitePath(TooltipText);
            int height = 0;
            int width = 250;
            bool isPopUp = DisplayType == DisplayTypeEnum.PopUp;

            // The XML path needs both IsXmlFileInit, which already excludes DesignMode, and a
            // false ADControl.IsDesignTime.
            if (IsXmlFileInit && !ADControl.IsDesignTime)
            {
                XmlDocument doc = GetXmlDoc();

                if (doc != null)
                {
                    TipText = ConvertImageSourcesToSitePath(GetXmlAttribute(doc, "text"));
                    string heightText = GetXmlAttribute(doc, "height");
                    string widthText = GetXmlAttribute(doc, "width");
                    if (!string.IsNullOrEmpty(heightText))
                    {
                        // Height and width in the file must be integers; other text makes
                        // int.Parse throw.
                        height = int.Parse(heightText);
                    }
                    if (!string.IsNullOrEmpty(widthText))
                    {
                        width = int.Parse(widthText);
                    }
                    // A type other than "popup" (case ignored), including a missing one, selects
                    // the window display and overrides DisplayType.
                    isPopUp = GetXmlAttribute(doc, "type").ToLower() == "popup";
                }
            }

            // Only the numeric part of the Unit is used, so TipWidth 300px gives 300 and 50% gives
            // 50.
            if (!TipHeight.IsEmpty)
                height = (int)TipHeight.Value;
            if (!TipWidth.IsEmpty)
                width = (int)TipWidth.Value;


            StringBuilder builder = new StringBuilder();
            builder.AppendLine("<script language=\"JavaScript\">");
            builder.AppendLine("var al_ToolTip_" + this.ClientID + " = new al_ToolTip();");

            WriteTooltipParam(builder, "id" , this.ClientID);
            WriteTooltipParam(builder, "name" , this.UniqueID);
            WriteTooltipParam(builder, "windowTitle" , this.WindowTitle);
            WriteTooltipParam(builder, "tipFooter" , this.TooltipFooter);
            WriteTooltipParam(builder, "tipHeader" , this.TooltipHeader);
            WriteTooltipParam(builder, "shadowColor" , ColorTranslator.ToHtml(this.TipShadowColor));
            WriteTooltipParam(builder, "shadowStrength" , this.TipShadowStrength);
            WriteTooltipParam(builder, "shadowDirection" , this.TipShadowDirection);

            AppendGradientStyle(builder, "textStyle", TextStyle);
            AppendGradientStyle(builder, "headerStyle", HeaderStyle);
            AppendGradientStyle(builder, "footerStyle", FooterStyle);
            AppendGradientStyle(builder, "toolTipStyle", ToolTipStyle);

            // In AJAX mode the text is not written into the page. The client gets a function that
            // sends the ClientID as the synchronous callback argument and context; the reply from
            // GetCallbackResult goes to al_TooltipGetText, and failures go to al_CallBackError.
            if (IsAjaxBehavior)
            {
                if (string.IsNullOrEmpty(TipText))
                    WriteTooltipParam(builder, "tipText", "-");
                WriteTooltipParam(builder, "callBackFunction",
                        "function (){" + Page.ClientScript.GetCallbackEventReference(this, "\"" + this.ClientID + "\"", "al_TooltipGetText", "\"" + this.ClientID + "\"", "al_CallBackError", false) + "; }",
                    false);
            }
            else
                WriteTooltipParam(builder, "tipText" , TipText);

            // An empty WindowTooltipStyleURL gives no tipStyleURL line if the resolved value is
            // empty.
            WriteTooltipParam(builder, "tipStyleURL" , ADControl.ResolveUrl(this, this.WindowTooltipStyleURL));

            // Sent only when set, after the culture folder lookup in GetURLForWindow.
            if (!string.IsNullOrEmpty(TooltipURL))
                WriteTooltipParam(builder, "tipURL", this.GetURLForWindow(this.TooltipURL));

            WriteTooltipParam(builder, "tipHeight" , height);
            WriteTooltipParam(builder, "tipWidth" , width);
            WriteTooltipParam(builder, "tipTypePopup" , isPopUp);
            WriteTooltipParam(builder, "closeWhenMouseOut" , this.CloseWhenMouseOut);
            WriteTooltipParam(builder, "displayOnClick" , WhenDisplay == WhenDisplayEnum.onClick);
            WriteTooltipParam(builder, "tipMargin" , this.TipMargin);
            WriteTooltipParam(builder, "tipOffsetX" , this.TipOffsetX);
            WriteTooltipParam(builder, "tipOffsetY" , this.TipOffsetY);
            WriteTooltipParam(builder, "tipToBottom" , this.OpenTooltipTo == OpenDirection.Bottom);
            WriteTooltipParam(builder, "tipToTop" , this.OpenTooltipTo == OpenDirection.Top);

            // The client receives function names, not code; the event collection supplies the
            // names for the code set through ClientOnHide and ClientOnShow.
            if (!string.IsNullOrEmpty(ClientOnHide))
                WriteTooltipParam(builder, "functionOnHide" , ClientEvents[CSEType.OnClientHide].FunctionName);
            if (!string.IsNullOrEmpty(ClientOnShow))
                WriteTooltipParam(builder, "functionOnShow" , ClientEvents[CSEType.OnClientShow].FunctionName);

            // The back color is sent separately from the full style string, and only when a color
            // is set.
            if (ToolTipStyle.BackColor != Color.Empty)
                WriteTooltipParam(builder, "tipBackColor" , ColorTranslator.ToHtml(this.ToolTipStyle.BackColor));
            // Each style string is computed once for the check and again for the write; empty
            // style strings are skipped.
            if (!string.IsNullOrEmpty(GetElementStyle(this.FooterStyle)))
                WriteTooltipParam(builder, "tipFooterStyle" , GetElementStyle(this.FooterStyle));
            if (!string.IsNullOrEmpty(GetElementStyle(this.HeaderStyle)))
                WriteTooltipParam(builder, "tipHeaderStyle" , GetElementStyle(this.HeaderStyle));
            if (!string.IsNullOrEmpty(GetElementStyle(this.TextStyle)))
                WriteTooltipParam(builder, "tipTextStyle" , GetElementStyle(this.TextStyle));
            if (!string.IsNullOrEmpty(GetElementStyle(this.ToolTipStyle)))
                WriteTooltipParam(builder, "tipTooltipStyle" , GetElementStyle(this.ToolTipStyle));

            // render() is called last, so every field above is set before the object draws itself.
            builder.AppendLine("al_ToolTip_" + this.ClientID + ".render();");
            builder.AppendLine("</script>");

            AtlasHelper.WriteStartupScript(this, writer, builder.ToString());
        }

        internal void RenderControl(HtmlTextWriter writer, string postBackCode)
        {
            // Writes the configuration script (outside design time), then a span with this
            // ClientID that holds the text and optional image. The outer span's style takes
            // position rules from StyleUtil.GetPositionStyle before those rules are taken out of
            // Style below.
            if (!ADControl.IsDesignTime)
            {
                RenderConfig(writer);
            }
            writer.WriteBeginTag("span");
            writer.WriteAttribute("id", this.ClientID);
            writer.WriteAttribute("name", this.UniqueID);
            
            if (this.IsEnabled)
            {
                // Only enabled tooltips get key, click and mouse handlers. The click handler runs
                // the ClientOnClick script before showing the tip.
                writer.WriteAttribute("onkeydown", "return al_ToolTip_KeyDown(event, '" + this.ClientID + "');");
                writer.WriteAttribute("onclick", ClientEvents.onClick.GetFunctionExecutionScript() + GetClickHandler());
                writer.WriteAttribute("onmouseover", GetMouseOverHandler());
                writer.WriteAttribute("onmouseout", GetMouseOutHandler());
            }

            // An unset ForeColor converts to an empty string, so no color rule is added.
            string tColor = ColorTranslator.ToHtml(this.ForeColor);
            string colorStyle = "";
            if (!string.IsNullOrEmpty(tColor))
            {
                colorStyle = "color: " + tColor + ";";
            }

            // For example, an enabled control with the default help cursor and underline and Text
            // "?" gets padding rules, cursor: help; and a dashed bottom border.
            string btStyle =
                "padding-left: 1px; padding-right: 1px;"
                + colorStyle
                + (IsHelpCursor && IsEnabled ? "cursor: help;" : "")
                + (IsUnderlined && !String.IsNullOrEmpty(Text) ? "border-bottom: 1px dashed dimgray;" : "")
                + (ADControl.IsDesignTime ? "" : StyleUtil.GetPositionStyle(this));

            if (!string.IsNullOrEmpty(btStyle))
            {
                writer.WriteAttribute("style", btStyle);
            }

            writer.Write(">");

            #region Temporary hide position attributes of button

            // Left, top, z-index and position are saved and then removed from Style in upper-case,
            // lower-case and enum forms while the body renders, so those style lookups inside the
            // body don't see them.
            string oldleft = string.Empty;
            string oldtop = string.Empty;
            string oldzindex = string.Empty;
            string oldposition = string.Empty;
            if (this.Style["LEFT"] != null)
                oldleft = this.Style["LEFT"].ToString();
            if (this.Style["TOP"] != null)
                oldtop = this.Style["TOP"].ToString();
            if (this.Style["Z-INDEX"] != null)
                oldzindex = this.Style["Z-INDEX"].ToString();
            if (this.Style["POSITION"] != null)
                oldposition = this.Style["POSITION"].ToString();

            if (!string.IsNullOrEmpty(oldleft))
            {
                this.Style.Remove("LEFT");
                this.Style.Remove("left");
                this.Style.Remove(HtmlTextWriterStyle.Left);
            }
            if (!string.IsNullOrEmpty(oldtop))
            {
                this.Style.Remove("TOP");
                this.Style.Remove("top");
                this.Style.Remove(HtmlTextWriterStyle.Top);
            }
            if (!string.IsNullOrEmpty(oldzindex))
            {
                this.Style.Remove("Z-INDEX");
                this.Style.Remove("z-index");
                this.Style.Remove(HtmlTextWriterStyle.ZIndex);
            }
            if (!string.IsNullOrEmpty(oldposition))
            {
                this.Style.Remove("POSITION");
                this.Style.Remove("position");
                this.Style.Remove(HtmlTextWriterStyle.Position);
            }

            #endregion

            #region Render TIP body
            // Without an image, the text span is written directly. With one, both go inside an
            // extra span, with the image before or after the text according to TipImageAlign.
            if (string.IsNullOrEmpty(Image.ImageUrl))
            {
                RenderText(writer);
            }
            else
            {
                writer.WriteFullBeginTag("span");

                // The control's ToolTip goes onto the image as a title only when Text is empty.
                if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(ToolTip))
                    Image.AddAttribute("title", ToolTip);

                // The image gets the id ClientID_image, next to the ClientID_text span from
                // RenderText.
                Image.AddAttribute("id", ClientID + "_image");
                if (TipImageAlign == LeftRightAlign.Left)
                    Image.Render(writer);
                RenderText(writer);
                if (TipImageAlign == LeftRightAlign.Right)
                    Image.Render(writer);
                
                writer.WriteEndTag("span");
            }
            #endregion

            #region Recovery position attributes of button

            // The saved values are restored through the HtmlTextWriterStyle keys, so after
            // rendering they sit under the standard lower-case names.
            if (!string.IsNullOrEmpty(oldleft))
            {
                this.Style.Add(HtmlTextWriterStyle.Left, oldleft);
            }
            if (!string.IsNullOrEmpty(oldtop))
            {
                this.Style.Add(HtmlTextWriterStyle.Top, oldtop);
            }
            if (!string.IsNullOrEmpty(oldzindex))
            {
                this.Style.Add(HtmlTextWriterStyle.ZIndex, oldzindex);
            }
            if (!string.IsNullOrEmpty(oldposition))
            {
                this.Style.Add(HtmlTextWriterStyle.Position, oldposition);
            }

            #endregion

            writer.WriteEndTag("span");
        }

        private void RenderText(HtmlTextWriter writer)
        {
            // The inner span takes the control's border, font and color styles, plus its CssClass
            // when one is set.
            string tFontStyle = StyleUtil.GetBorderStyle(this) + StyleUtil.GetFontStyle(this) + StyleUtil.GetColorStyle(this);

            writer.WriteBeginTag("span");
            writer.WriteAttribute("id", this.ClientID + "_text");
            writer.WriteAttribute("style", tFontStyle);
            ResponseUtil.RenderNotEmptyAttr(writer, "class", this.CssClass);
            writer.Write(">");
            writer.Write(Text);
            writer.WriteEndTag("span");
        }

        /// <summary>
        /// Resolves the tooltip URL and tries culture folders before falling back: "default_culture"
        /// in its folder part is replaced by the culture's name. For example,
        /// "~/Help/default_culture/a.htm" under de-DE gives "/Help/de-DE/a.htm" when that file exists
        /// on the site, else "/Help/de/a.htm" when that exists, and otherwise the resolved URL. If
        /// resolving fails, the URL is empty; a URL that can't be mapped to a file is kept.
        /// </summary>
        private string GetURLForWindow(string originalURL)
        {
            string res = string.Empty;

            try
            {
                res = ADControl.ResolveUrl(this.Page, originalURL);
            }
            catch { }

            // fName is the part after the last slash, and folder keeps the trailing slash, so
            // /Help/default_culture/a.htm splits into /Help/default_culture/ and a.htm.
            string fName = res.Substring(res.LastIndexOf('/') + 1);
            string folder = res.Substring(0, res.Length - fName.Length);

            // The replacement is case-sensitive, touches only the folder part and replaces every
            // occurrence of the token there.
            string cultureFolder = folder.Replace(
                DefaultCultureFolder,
                System.Globalization.CultureInfo.CurrentCulture.Name) + fName;

            if (ExistsOnSite(cultureFolder))
                return cultureFolder;

            cultureFolder = folder.Replace(
                DefaultCultureFolder,
                System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName) + fName;

            if (ExistsOnSite(cultureFolder))
                return cultureFolder;

            return res;
        }

        private bool ExistsOnSite(string url)
        {
            try
            {
                // Any failure to map or check the path counts as not existing.
                return System.IO.File.Exists(Page.Server.MapPath(url));
            }
            catch
            {
                return false;
            }
        }

        private string GetClickHandler()
        {
            // Shared by the span's click handler, the associated control's focus and hover
            // handlers, and the F1 handlers; only the ClientID is passed.
            return "al_ToolTip_ClickHandler('" + this.ClientID + "');";
        }

        private string GetMouseOverHandler()
        {
            // Passes whether hover display is on, for example al_ToolTip_MouseOverHandler('Tip1',
            // true);.
            return
                "al_ToolTip_MouseOverHandler('"
                    + ClientID
                    + "', "
                    + (WhenDisplay == WhenDisplayEnum.onMouseOver).ToString().ToLower()
                    + ");";
        }

        private string GetMouseOutHandler()
        {
            // With the default CloseWhenMouseOut, this gives al_ToolTip_MouseOutHandler('Tip1',
            // event, true);.
            return
                "al_ToolTip_MouseOutHandler('"
                    + ClientID
                    + "', event, "
                    + CloseWhenMouseOut.ToString().ToLower()
                    + ");";
        }

        #region getStyles

        private string GetElementStyle(AdvTableItemStyle style)
        {
            // Joins the border, color, size, alignment, background-image and font CSS for one part
            // of the tooltip.
            string result = string.Empty;
            result += StyleUtil.GetBorderStyle(style);
            result += StyleUtil.GetColorStyle(style);
            result += GetSizeStyle(style);
            result += GetAlignStyle(style);
            result += style.GetBackImageStyleString();
            string tmp = StyleUtil.GetFontStyle(style);
            // Spaces are removed from the font part only, so a rule like "text-decoration: none;"
            // first becomes "text-decoration:none;" and is then dropped.
            tmp = tmp.Replace(" ", "");
            tmp = tmp.Replace("text-decoration:none;", "");
            result += tmp;
            return result;
        }

        private string GetAlignStyle(TableItemStyle style)
        {
            try
            {
                string Result = string.Empty;
                // Enum names are written as they are, so Middle gives " vertical-align: Middle;"
                // and Center gives " text-align: Center;".
                if (style.VerticalAlign != VerticalAlign.NotSet)
                    Result += " vertical-align: " + style.VerticalAlign.ToString() + ";";
                if (style.HorizontalAlign != HorizontalAlign.NotSet)
                    Result += " text-align: " + style.HorizontalAlign.ToString() + ";";
                return Result;
            }
            catch
            { return string.Empty; }
        }

        private string GetSizeStyle(Style style)
        {
            try
            {
                string tRes = string.Empty;
                // Unit.Empty converts to an empty string, so unset sizes add nothing, while Width
                // 200px gives " width: 200px;".
                if (!string.IsNullOrEmpty(style.Width.ToString()))
                    tRes += " width: " + style.Width.ToString() + ";";
                if (!string.IsNullOrEmpty(style.Height.ToString()))
                    tRes += " height: " + style.Height.ToString() + ";";
                return tRes;
            }
            catch
            { return string.Empty; }
        }

        #endregion

        #region ICallbackEventHandler Members

        public string GetCallbackResult()
        {
            // Answers the callback set up in RenderConfig. It returns the same text RenderConfig
            // would compute: the XML text or TooltipText, "-" when empty, and "" when the XML
            // document can't be loaded.
            if (IsXmlFileInit)
            {
                XmlDocument doc = GetXmlDoc();

                if (doc == null)
                    return "";

                return ConvertImageSourcesToSitePath(GetXmlAttribute(doc, "text"));
            }
            else
                return ConvertImageSourcesToSitePath(TooltipText);
        }

        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
        }

        #endregion

        #region Client events

        [Category("Client Side Events"),
        DefaultValue(""),
        Bindable(true),
        Editor(typeof(ClientSideEventsEditor), typeof(UITypeEditor)),
        ClientSideEventType(CSEType.OnClick),
        Description("Gets or sets the JavaScript code executing on client tooltip text click.")]
        public string ClientOnClick
        {
            get
            {
                // Stored in the ClientEvents collection, not in view state. RenderControl puts its
                // execution script before the span's click handler.
                return this.ClientEvents.onClick.Text;
            }
            set
            {
                this.ClientEvents.onClick.Text = value;
            }
        }

        [Category("Client Side Events"),
        DefaultValue(""),
        Bindable(true),
        Editor(typeof(ClientSideEventsEditor), typeof(UITypeEditor)),
        ClientSideEventType(CSEType.OnClientHide),
        Description("Gets or sets the JavaScript code executing on client tooltip hide event.")]
        public string ClientOnHide
        {
            get
            {
                // When not empty, RenderConfig sends the generated function name as
                // functionOnHide.
                return this.ClientEvents[CSEType.OnClientHide].Text;
            }
            set
            {
                this.ClientEvents[CSEType.OnClientHide].Text = value;
            }
        }

        [Category("Client Side Events"),
        DefaultValue(""),
        Bindable(true),
        Editor(typeof(ClientSideEventsEditor), typeof(UITypeEditor)),
        ClientSideEventType(CSEType.OnClientShow),
        Description("Gets or sets the JavaScript code executing on client tooltip show event.")]
        public string ClientOnShow
        {
            get
            {
                // When not empty, RenderConfig sends the generated function name as
                // functionOnShow.
                return this.ClientEvents[CSEType.OnClientShow].Text;
            }
            set
            {
                this.ClientEvents[CSEType.OnClientShow].Text = value;
            }
        }

        /// <summary>
        /// Created on demand with this control as its owner. It backs all three ClientOn properties
        /// and the script registration in OnLoad and OnPreRender.
        /// </summary>
        ClientSideEventCollection _ClientEvents;

        internal ClientSideEventCollection ClientEvents
        {
            get
            {
                if (_ClientEvents == null) _ClientEvents = new ClientSideEventCollection(this);
                return _ClientEvents;
            }
            set { _ClientEvents = value; }
        }

        #endregion
    }
}
