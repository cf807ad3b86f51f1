/*
 * Base class for the library's web controls, plus static helpers that register client scripts and
 * resolve URLs for any control. The script helpers add includes for embedded web resources,
 * through their web resource URL or, in debug mode, through the raw resource path, and most first
 * check for an earlier registration. RegisterPopUpScript adds hidden iframe markup together with
 * the general and pop-up scripts, and RegisterDialogResize builds on it. ResolveUrl works both at
 * design time, when no HTTP context exists, and at run time, and every derived control registers
 * the general script during pre-render.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using VelroRio.Text;
using VelroRio.TypeEditors;
using VelroRio.Web;
using VelroRio.TypeEditors.ClientSideEvents;

namespace VelroRio.Web.Controls
{
    public abstract class ADControl : WebControl
    {
        public static bool IsDesignTime
        {
            get
            {
                // Any code that runs with no current HTTP context counts as design time, including
                // work done outside a request.
                return HttpContext.Current == null;
            }
        }

        /// <summary>
        /// Creates client-side IFrame object, which is required for preventing overlapping by SELECT elements that do not support Z-index.
        /// </summary>
        protected void RegisterPopUpScript()
        {
            RegisterPopUpScript(this);
        }

        public static void RegisterDialogResize(Control control)
        {
            // The pop-up and general includes are registered first, before the startup script
            // below that calls into the client-side functions.
            RegisterPopUpScript(control);
            // The empty initPage gives the load handler registered below a function to call; both
            // blocks are keyed on the control's type and key, so the page emits each only once for
            // that type.
            control.Page.ClientScript.RegisterClientScriptBlock(control.GetType(), "al_Resize_init", "function initPage(){};", true);
            control.Page.ClientScript.RegisterStartupScript(control.GetType(), "al_Resize_Startup", "al_InitResizeForm();al_addEvent(window, 'load', initPage);", true);
        }

        public static void RegisterControlScript(Page page, Type controlType, string resourcePath, bool isDebugMode)
        {
            // In debug mode the resource path itself is used as the script URL, so the file has to
            // be reachable at that path; otherwise the URL comes from GetWebResourceUrl for the
            // embedded resource of controlType.
            if (isDebugMode)
            {
                page.ClientScript.RegisterClientScriptInclude(controlType, resourcePath, resourcePath);
            }
            else
            {
                if (!page.ClientScript.IsClientScriptBlockRegistered(resourcePath))
                {
                    page.ClientScript.RegisterClientScriptInclude(controlType, resourcePath, page.ClientScript.GetWebResourceUrl(controlType, resourcePath));
                }
            }
        }

        public static void RegisterControlScript(Control control, string resourcePath, bool isDebugMode)
        {
            if (isDebugMode)
            {
                control.Page.ClientScript.RegisterClientScriptInclude(control.GetType(), resourcePath, resourcePath);
            }
            else
            {
                if (!control.Page.ClientScript.IsClientScriptBlockRegistered(resourcePath))
                {
                    control.Page.ClientScript.RegisterClientScriptInclude(control.GetType(), resourcePath, control.Page.ClientScript.GetWebResourceUrl(control.GetType(), resourcePath));
                }
            }
        }

        public static void RegisterGeneralScript(Control control)
        {
            if (!control.Page.ClientScript.IsClientScriptBlockRegistered("VelroRio.Web.Resources.General.js"))
            {
                control.Page.ClientScript.RegisterClientScriptInclude("VelroRio.Web.Resources.General.js", control.Page.ClientScript.GetWebResourceUrl(typeof(ADControl), "VelroRio.Web.Resources.General.js"));
            }
        }

        public static void RegisterPopUpScript(Control control)
        {
            if (!control.Page.ClientScript.IsStartupScriptRegistered("VelroRio.Web.Resources.blank.htm"))
            {
                // The iframe markup is registered as a startup script without script tags, so it
                // is written as raw HTML near the end of the form.
                control.Page.ClientScript.RegisterStartupScript(typeof(ADControl), "VelroRio.Web.Resources.blank.htm", RegisterBlankIFrame(control));
            }
            // The general include is registered before the pop-up include, so it appears earlier
            // on the page.
            RegisterGeneralScript(control);
            if (!control.Page.ClientScript.IsClientScriptBlockRegistered("VelroRio.Web.Resources.PopUp.js"))
            {
                control.Page.ClientScript.RegisterClientScriptInclude("VelroRio.Web.Resources.PopUp.js", control.Page.ClientScript.GetWebResourceUrl(typeof(ADControl), "VelroRio.Web.Resources.PopUp.js"));
            }
        }

        /// <summary>
        /// Creates an iframe HTML string for Netscape (required for DIV element in the Web form to overlap SELECT elements)
        /// </summary>
        public static string RegisterBlankIFrame(Control control)
        {
            // The resource URL is HTML-encoded because it sits inside a double-quoted src
            // attribute, where a character such as & would otherwise be read as markup.
            return "<iframe id=\"al_ContextHTML_Layer_Frame\" src=\"" + HttpUtility.HtmlEncode(GetPathToBlankHTML(control)) + "\" style=\"position:absolute; display:none;\" frameborder=\"0\" scrolling=\"no\" marginwidth=\"0\" marginheight=\"0\"></iframe>";
        }

        public static string GetPathToBlankHTML(Control control)
        {
            return control.Page.ClientScript.GetWebResourceUrl(typeof(ADControl), "VelroRio.Web.Resources.blank.htm");
        }

        public static string ResolveUrl(Control control, string fileURL)
        {
            if (IsDesignTime)
            {
                if (string.IsNullOrEmpty(fileURL))
                    return string.Empty;

                // A path counts as app-relative only when "~" is its first character.
                if (fileURL.IndexOf("~") == 0)
                {
                    try
                    {                        
                        return DesignTimeUtil.MapFile(fileURL);
                    }
                    catch
                    {
                        // If mapping fails for any reason, the tilde prefix is stripped instead,
                        // e.g. "~/img/a.gif" becomes "img/a.gif".
                        return fileURL.Replace("~/", "").Replace("~", "");
                    }
                }
                else
                {
                    return fileURL;
                }
            }

            // At run time a null or empty URL gives an empty string, and anything else goes
            // through the control's own ResolveUrl.
            if (!string.IsNullOrEmpty(fileURL))
                return control.ResolveUrl(fileURL);
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets or sets a collection of script events exposed by the Web server control for
        /// the client-side representation of the object. 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientSideEventCollection ClientEvents
        {
            get
            {
                // The collection is created on first read, so assigning null makes the next read
                // create a fresh, empty one.
                if (_ClientEvents == null)
                {
                    _ClientEvents = new ClientSideEventCollection(this);
                }

                return _ClientEvents;
            }
            set
            {
                _ClientEvents = value;
            }
        }

        private ClientSideEventCollection _ClientEvents;

        protected override void OnPreRender(EventArgs e)
        {
            // Registering here, before rendering, puts General.js on the page for every derived
            // control; overrides must call this base method to keep that.
            RegisterGeneralScript(this);
            base.OnPreRender(e);
        }

    }
}
