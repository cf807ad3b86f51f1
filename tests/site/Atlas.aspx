<%@ Page Language="C#" %>
<%@ Import Namespace="VelroRio.Web.Controls" %>
<%@ Import Namespace="VelroRio.TypeEditors.ClientSideEvents" %>
<script runat="server">
    // AtlasHelper as a control calls it, on a page with a ScriptManager (?sm=1) or without one.
    public class Probe : Label
    {
        public ClientSideEventCollection Events;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Events = new ClientSideEventCollection(this);
            Events.onClick.Text = "probeClicked = true;";
            AtlasHelper.RegisterAtlasClientScriptBlock(this, Events);
            AtlasHelper.RegisterVelroRioScriptsForAtlas(this);
            AtlasHelper.RegisterScriptForAtlas(this, "VelroRio.Web.Resources.PopUp.js", typeof(ADControl), false);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            AtlasHelper.RegisterNonAtlasPopUpScript(this);
            AtlasHelper.RegisterNonAtlasControlScript(this, typeof(ADControl), "VelroRio.Web.Resources.PopUp.js", false);
            if (ScriptManager.GetCurrent(Page) == null)
                Events.RegisterClientScriptBlock(Page);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<span id=\"probe\">");
            AtlasHelper.WriteStartupScript(this, writer, "<script type=\"text/javascript\">var probeStarted = true;</scr" + "ipt>");
            writer.Write("</span>");
        }
    }

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        if (Request["sm"] == "1")
            form1.Controls.Add(new ScriptManager());
        form1.Controls.Add(new Probe { ID = "Probe1" });
    }
</script>
<html><body><form id="form1" runat="server"></form></body></html>
