using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using ValtaNo.WebControls;

namespace DesignerExample
{
    /// <summary>
    /// Does a web designer host's part for the ToolTip: a PropertyGrid over a ToolTip that is sited,
    /// beside a data source, in a design container whose IDesignerHost the property editors ask for.
    /// Start it in the web project's folder (example/site): "~/" maps there at design time.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
                Directory.SetCurrentDirectory(args[0]);

            DesignContainer container = new DesignContainer();
            ValtaNo.WebControls.ToolTip tip = new ValtaNo.WebControls.ToolTip { ID = "ToolTip1", TipXmlFile = "~/help/ToolTips.xml" };
            container.Add(tip, tip.ID);
            container.Add(new XmlDataSource { ID = "HelpData", DataFile = "~/help/ToolTips.xml" }, "HelpData");

            Form form = new Form { Text = "ToolTip1 properties", Width = 420, Height = 640 };
            form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = tip });
            Application.Run(form);
        }
    }

    /// <summary>
    /// A container whose components find the designer host through their sites.
    /// </summary>
    public class DesignContainer : Container
    {
        private readonly IDesignerHost _Host = (IDesignerHost)new DesignSurface().GetService(typeof(IDesignerHost));

        protected override object GetService(Type service)
        {
            return service == typeof(IDesignerHost) ? _Host : base.GetService(service);
        }
    }
}
