<%@ WebHandler Language="C#" Class="Dot" %>
using System.Web;

// An empty VelroRio.Drawing.Image answers with the dot image.
public class Dot : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        new VelroRio.Drawing.Image().ResponseImageOrDotImage();
    }
}
