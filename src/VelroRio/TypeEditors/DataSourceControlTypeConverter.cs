/*
 * Collects the sorted IDs of components that are both Web controls and IDataSource. It looks first
 * in the container of the edited component's site, then falls back to the designer host's
 * container. With neither, it returns null. Because the list is not exclusive, typed IDs are still
 * accepted.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;

namespace VelroRio.TypeEditors
{
	/// <summary>
	/// Offers the IDs of the data source controls in the designer's container; any other ID can still
	/// be typed.
	/// </summary>
	public class DataSourceControlTypeConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return context != null;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			IContainer container = null;
			IComponent component = context.Instance as IComponent;
			if (component != null && component.Site != null)
				container = component.Site.Container;
			if (container == null)
			{
				IDesignerHost host = (IDesignerHost)context.GetService(typeof(IDesignerHost));
				if (host != null)
					container = host.Container;
			}
			if (container == null)
				return null;

			ArrayList ids = new ArrayList();
			foreach (IComponent item in container.Components)
			{
				Control control = item as Control;
				// Components without an ID are skipped. Equal IDs are not merged.
				if (item is IDataSource && control != null && !string.IsNullOrEmpty(control.ID))
					ids.Add(control.ID);
			}
			ids.Sort();
			return new StandardValuesCollection(ids);
		}
	}
}
