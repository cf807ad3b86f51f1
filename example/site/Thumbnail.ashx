<%@ WebHandler Language="C#" Class="Thumbnail" %>
using System.Drawing;
using System.Web;

// Sends images/sample.png shrunk to fit a square of ?size= pixels, through VelroRio.Drawing.Image.
public class Thumbnail : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        int size = int.Parse(context.Request["size"] ?? "64");
        VelroRio.Drawing.Image image = VelroRio.Drawing.Image.GetFromFile(context.Server.MapPath("~/images/sample.png"));
        image.Resize(new Size(size, size));
        image.Response();
    }
}
