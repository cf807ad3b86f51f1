/*
 * Each format element of the resource becomes one auto format named by its name attribute. For
 * each property element, Apply walks the dotted name through TypeDescriptor, getting each
 * intermediate object and setting the last segment. The value is converted with that property's
 * converter from invariant text.
 */
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Xml;

namespace VelroRio.Web.Controls
{
	/// <summary>
	/// An auto format read from the product's data file, the resource "&lt;productName&gt;.AutoFormats.xml"
	/// of the control's assembly:
	/// &lt;autoformats&gt;&lt;format name="..."&gt;&lt;property name="ToolTipStyle.BackColor" value="#FFFFE0" /&gt;...
	/// Applying it sets each named (sub)property from its invariant text.
	/// </summary>
	public class ADDesignerAutoFormat : DesignerAutoFormat
	{
		private XmlElement _Format;

		private ADDesignerAutoFormat(XmlElement format)
			: base(format.GetAttribute("name"))
		{
			_Format = format;
		}

		public override void Apply(Control control)
		{
			foreach (XmlElement property in _Format.SelectNodes("property"))
			{
				object target = control;
				string[] path = property.GetAttribute("name").Split('.');
				// For "ToolTipStyle.BackColor" this loop runs once, leaving target as the
				// control's ToolTipStyle object, whose BackColor is then set in place.
				for (int i = 0; i < path.Length - 1; i++)
					target = TypeDescriptor.GetProperties(target)[path[i]].GetValue(target);

				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(target)[path[path.Length - 1]];
				descriptor.SetValue(target, descriptor.Converter.ConvertFromInvariantString(property.GetAttribute("value")));
			}
		}

		public static DesignerAutoFormatCollection GetAllAutoFormats(System.ComponentModel.IComponent component, string productName)
		{
			DesignerAutoFormatCollection formats = new DesignerAutoFormatCollection();
			using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(productName + ".AutoFormats.xml"))
			{
				// When the assembly has no such resource, the control simply gets an empty
				// collection.
				if (stream == null)
					return formats;

				XmlDocument doc = new XmlDocument();
				// With no resolver, loading fetches no external DTDs or entities.
				doc.XmlResolver = null;
				doc.Load(stream);
				foreach (XmlElement format in doc.SelectNodes("/autoformats/format"))
					formats.Add(new ADDesignerAutoFormat(format));
			}
			return formats;
		}
	}
}
