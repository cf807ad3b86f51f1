using System.Web.UI;

[assembly: WebResource("ValtaNo.WebControls.ToolTip.ToolTip.js", "text/javascript")]
