<%@ WebHandler Language="C#" Class="Upload" %>
using System.Web;

// Answers with what VelroRio.Drawing.Image read from the posted file.
public class Upload : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        VelroRio.Drawing.Image image = VelroRio.Drawing.Image.GetFromPostedFile(context.Request.Files[0]);
        context.Response.Write(image == null ? "none" : image.ContentType + " " + image.GetSize() + " " + image.Binary.Length);
    }
}
