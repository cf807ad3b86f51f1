<%@ WebHandler Language="C#" Class="Mail" %>
using System.Web;

// Sends an HTML mail through VelroRio.Web.MailUtil with the site's mailSettings.
public class Mail : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        VelroRio.Web.MailUtil.SendHtml(context.Request["to"], "from@example.com", context.Request["subject"], "<b>body</b>");
        context.Response.Write("sent");
    }
}
