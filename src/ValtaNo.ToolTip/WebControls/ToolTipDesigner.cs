/*
 * Provides design-time behavior for the ToolTip web control: a verb opens the external tooltip
 * editor, and the design surface shows the rendered control inside a span. The verb handler falls
 * back to a default XML file name, passes the mapped path to the editor, stores the returned key
 * and file name on the control, then refreshes the view.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Web.UI.Design;
using VelroRio.Web;
using VelroRio.Web.Controls;
using ValtaNo.TypeEditors;

namespace ValtaNo.WebControls
{
	internal class ToolTipDesigner : ADDesigner
	{
        public ToolTipDesigner()
		{
            Verbs.Add(new DesignerVerb("Tooltip &editor...", new EventHandler(OnTooltipEditor)));
		}

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
        }

        public override DesignerAutoFormatCollection AutoFormats
        {
            get
            {
                return ADDesignerAutoFormat.GetAllAutoFormats(Component, "ValtaNo");
            }
        }
       

        protected override string GetViewDesignTimeHtml(System.Web.UI.Control control)
        {
            ToolTip tooltip = (ToolTip)control;

            System.Web.UI.HtmlTextWriter writer = new System.Web.UI.HtmlTextWriter(new System.IO.StringWriter());

            writer.WriteBeginTag("span");
            // The style, including the position style, is written only when the tooltip is
            // underlined; otherwise the span has no attributes.
            if (tooltip.IsUnderlined)
            {
                writer.WriteAttribute("style", "text-decoration: underline; " + 
                                               StyleUtil.GetPositionStyle(tooltip));                
            }
            // WriteBeginTag leaves the tag open, so the closing bracket is written separately.
            writer.Write(">");
            tooltip.RenderControl(writer);
            writer.WriteEndTag("span");
            return writer.InnerWriter.ToString();
        }

        private void OnTooltipEditor(object sender, EventArgs e)
        {
            ToolTip tooltip = (ToolTip)Component;

            string xmlFile = tooltip.TipXmlFile;

            if (string.IsNullOrEmpty(xmlFile))
            {
                xmlFile = "ToolTips.xml";
            }
            // An editor failure returns an empty string, which clears any existing key.
            tooltip.TipXmlKey = TooltipEditor.Show(DesignTimeUtil.MapFile(xmlFile));
            tooltip.TipXmlFile = xmlFile;
            UpdateControl();
        }

	}
}
