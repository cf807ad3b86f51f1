<%@ Page Language="C#" %>
<%@ Import Namespace="VelroRio.Web.Controls" %>
<%@ Import Namespace="VelroRio.TypeEditors.ClientSideEvents" %>
<script runat="server">
    // ADControl's script registration and ClientSideEventCollection's script block, as a control does them.
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        ADControl.RegisterDialogResize(Label1);
        Label1.Text = ADControl.ResolveUrl(Label1, "~/images/a.gif");
        ClientSideEventCollection events = new ClientSideEventCollection(Label1);
        events.onClick.Text = "alert(args.ClientID);";
        events.RegisterClientScriptBlock(this);
    }
</script>
<html><body><form runat="server"><asp:Label ID="Label1" runat="server" /></form></body></html>
