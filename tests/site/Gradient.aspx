<%@ Page Language="C#" %>
<%@ Import Namespace="VelroRio.Web.Controls" %>
<script runat="server">
    // The gradient URL that AdvTableItemStyle builds for this page, and GradientHandler answering it.
    protected override void OnLoad(EventArgs e)
    {
        if (Request["probe"] != null)
            GradientHandler.ProcessRequest(Context);

        AdvTableItemStyle style = new AdvTableItemStyle(this);
        style.BackColor = System.Drawing.Color.Red;
        style.GradientEndColor = System.Drawing.Color.Blue;
        Response.Write(style.GetGradientImageUrl(Request.Path + "?probe=1"));
        Response.End();
    }
</script>
