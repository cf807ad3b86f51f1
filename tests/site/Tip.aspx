<%@ Page Language="C#" %>
<%@ Register Assembly="ValtaNo.ToolTip" Namespace="ValtaNo.WebControls" TagPrefix="vt" %>
<html><body><form runat="server"><vt:ToolTip ID="Tip" runat="server" IsAjaxBehavior="false" TipXmlFile="~/Tips.xml" TipXmlKey="b" /></form></body></html>
