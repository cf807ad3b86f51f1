<%@ Page Language="C#" %>
<script runat="server">
    // The thumbnail sizes that VelroRio.Drawing.Image computes for the sample image.
    protected string ThumbSize(int size)
    {
        VelroRio.Drawing.Image image = VelroRio.Drawing.Image.GetFromFile(Server.MapPath("~/images/sample.png"));
        System.Drawing.Size thumb = image.GetThumbSize(new System.Drawing.Size(size, size));
        return thumb.Width + "x" + thumb.Height;
    }
</script>
<html>
<head><title>VelroRio example</title></head>
<body>
  <h1>VelroRio.Drawing.Image</h1>
  <p>Sample image: <%= VelroRio.Drawing.Image.GetFromFile(Server.MapPath("~/images/sample.png")).GetSize() %></p>
  <p>Thumbnail for 64: <span id="thumb64"><%= ThumbSize(64) %></span> <img src="Thumbnail.ashx?size=64" alt="64" /></p>
  <p>Thumbnail for 32: <span id="thumb32"><%= ThumbSize(32) %></span> <img src="Thumbnail.ashx?size=32" alt="32" /></p>
</body>
</html>
