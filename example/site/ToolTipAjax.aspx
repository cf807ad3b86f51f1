<%@ Page Language="C#" %>
<%@ Register Assembly="ValtaNo.ToolTip" Namespace="ValtaNo.WebControls" TagPrefix="vt" %>
<script runat="server">
    protected void Count(object sender, EventArgs e)
    {
        Counter.Text = (int.Parse(Counter.Text) + 1).ToString();
        TipPanel.TooltipText = "Updated " + Counter.Text + " times.";
    }
</script>
<html>
<head><title>ValtaNo ToolTip with a ScriptManager</title></head>
<body>
<form id="form1" runat="server">
  <asp:ScriptManager ID="Scripts" runat="server" />
  <h1>ValtaNo ToolTip with a ScriptManager</h1>
  <p>Outside the update panel:
    <vt:ToolTip ID="TipOutside" runat="server" TooltipText="Outside the panel." ClientOnShow="document.title = 'shown ' + args.ClientID;" /></p>
  <asp:UpdatePanel ID="Panel" runat="server">
    <ContentTemplate>
      <p>Inside the update panel:
        <vt:ToolTip ID="TipPanel" runat="server" IsAjaxBehavior="false" TooltipText="Not updated yet." />
        <asp:Label ID="Counter" runat="server" Text="0" />
        <asp:Button ID="CountButton" runat="server" Text="Update the panel" OnClick="Count" /></p>
    </ContentTemplate>
  </asp:UpdatePanel>
</form>
</body>
</html>
