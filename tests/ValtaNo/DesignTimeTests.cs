/*
 * Runs with the example site as working directory, where the TipXmlFile path ~/help/ToolTips.xml
 * is read. It places a ToolTip and an XmlDataSource in a design container and asks the property
 * converters for their standard values through a descriptor context built by hand. The previous
 * directory is restored in finally.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Web.UI.WebControls;
using Tests.VelroRio;
using Xunit;
using ToolTip = ValtaNo.WebControls.ToolTip;

namespace Tests.ValtaNo
{
	public class ToolTipDesignTimeTests
	{
		[Fact]
		public void PropertyListsComeFromTheHelpFileAndTheContainer()
		{
			string site = Path.Combine(SiteFixture.Root, "example", "site");
			string current = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(site);
			try
			{
				// example/designer's container: its components find the designer host through their sites.
				global::DesignerExample.DesignContainer container = new global::DesignerExample.DesignContainer();
				ToolTip tip = new ToolTip { ID = "ToolTip1", TipXmlFile = "~/help/ToolTips.xml" };
				// The components are sited by the container, and tip.Site is passed below as the
				// context's services.
				container.Add(tip, tip.ID);
				container.Add(new XmlDataSource { ID = "HelpData" }, "HelpData");
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(tip);
				Func<string, ICollection> values = name =>
					properties[name].Converter.GetStandardValues(new DesignContext { Instance = tip, PropertyDescriptor = properties[name], Container = container, Services = tip.Site });

				// TipXmlKey lists the keys of the help file, and DataSourceID lists the data
				// sources in the container, here only HelpData.
				Assert.Equal(new[] { "price", "welcome" }, new ArrayList(values("TipXmlKey")).ToArray(typeof(string)));
				Assert.Equal(new[] { "HelpData" }, new ArrayList(values("DataSourceID")).ToArray(typeof(string)));
				Assert.IsType<global::VelroRio.TypeEditors.ClientSideEventsEditor>(properties["ClientOnShow"].GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
			}
			finally
			{
				Directory.SetCurrentDirectory(current);
			}
		}
	}
}
