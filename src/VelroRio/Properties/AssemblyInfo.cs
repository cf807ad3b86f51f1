using System.Web.UI;

[assembly: WebResource("VelroRio.Web.Resources.General.js", "text/javascript")]
[assembly: WebResource("VelroRio.Web.Resources.PopUp.js", "text/javascript")]
[assembly: WebResource("VelroRio.Web.Resources.blank.htm", "text/html")]
