<%@ Page Language="C#" %>
<%@ Register Assembly="ValtaNo.ToolTip" Namespace="ValtaNo.WebControls" TagPrefix="vt" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        // Data binding: the row whose Key equals TipXmlKey fills the tip.
        System.Data.DataTable rows = new System.Data.DataTable();
        rows.Columns.Add("Key");
        rows.Columns.Add("Title");
        rows.Columns.Add("Text");
        rows.Columns.Add("Width");
        rows.Rows.Add("a", "Row A", "Text of row A", "200");
        rows.Rows.Add("b", "Row B", "Text of row <b>B</b>", "320");
        TipData.DataSource = rows;
        TipData.DataBind();
    }

    protected void ChangeStyle(object sender, EventArgs e)
    {
        TipPopup.ToolTipStyle.BackColor = System.Drawing.Color.LightGreen;
        TipPopup.TipWidth = Unit.Pixel(300);
    }
</script>
<html>
<head>
  <title>ValtaNo ToolTip example</title>
  <script type="text/javascript">function log(text) { document.getElementById("log").innerHTML += text + ";"; }</script>
</head>
<body>
<form id="form1" runat="server">
  <h1>ValtaNo ToolTip</h1>

  <p>Pop-up on mouse over, to the right:
    <vt:ToolTip ID="TipPopup" runat="server" Text="What is this?" IsAjaxBehavior="false"
      TooltipHeader="The header" TooltipText="The &lt;b&gt;text&lt;/b&gt; of the tip." TooltipFooter="The footer"
      TipWidth="260" TipMargin="6" TipOffsetX="12" TipOffsetY="4" TipShadowColor="Gray" TipShadowStrength="4"
      ToolTipStyle-BackColor="LightYellow" HeaderStyle-Font-Bold="true" HeaderStyle-ForeColor="Navy" FooterStyle-Font-Italic="true"
      ClientOnClick="log('click')" ClientOnShow="log('show ' + args.ClientID)" ClientOnHide="log('hide')" /></p>

  <p>On click, to the bottom, stays open:
    <vt:ToolTip ID="TipClick" runat="server" Text="Click me" WhenDisplay="onClick" OpenTooltipTo="Bottom" CloseWhenMouseOut="false"
      Image-ImageUrl="~/images/help.png" TipImageAlign="Right" TooltipText="Shown on click." /></p>

  <p style="margin-top: 120px">To the top:
    <vt:ToolTip ID="TipTop" runat="server" OpenTooltipTo="Top" TooltipText="Above the label." /></p>

  <p>From the help file (<%= System.Globalization.CultureInfo.CurrentCulture.Name %>):
    <vt:ToolTip ID="TipXml" runat="server" Text="Welcome" TipXmlFile="~/help/ToolTips.xml" TipXmlKey="welcome" />
    <vt:ToolTip ID="TipXmlInPage" runat="server" Text="Welcome, sent in the page" IsAjaxBehavior="false" TipXmlFile="~/help/ToolTips.xml" TipXmlKey="welcome" /></p>

  <p>Window:
    <vt:ToolTip ID="TipWindow" runat="server" Text="Open window" DisplayType="Window" WindowTitle="Window title" TooltipHeader="Window header"
      TooltipText="Window text." WindowTooltipStyleURL="~/help/window.css" TipWidth="320" TipHeight="200" />
    <vt:ToolTip ID="TipPage" runat="server" Text="About" DisplayType="Window" TooltipURL="~/help/default_culture/about.htm" /></p>

  <p>Associated control:
    <asp:TextBox ID="Name" runat="server" />
    <vt:ToolTip ID="TipName" runat="server" AssociatedControlID="Name" F1KeyDisplay="true" TooltipText="Type your name." /></p>

  <p>Data bound:
    <vt:ToolTip ID="TipData" runat="server" TipXmlKey="b" DataKeyField="Key" DataHeaderField="Title" DataToolTipField="Text" DataWidthField="Width" /></p>

  <p>Gradient:
    <vt:ToolTip ID="TipGradient" runat="server" TooltipHeader="Gradient" TooltipText="From white to blue."
      ToolTipStyle-BackColor="White" ToolTipStyle-GradientEndColor="LightSteelBlue" HeaderStyle-BackColor="SteelBlue" HeaderStyle-GradientEndColor="Navy" HeaderStyle-ForeColor="White" /></p>

  <p><asp:Button ID="StyleButton" runat="server" Text="Change style" OnClick="ChangeStyle" />
     <asp:Button ID="PostButton" runat="server" Text="Post back" /></p>
  <div id="log"></div>
</form>
</body>
</html>
