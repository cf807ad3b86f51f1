using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;

namespace VelroRio.Web.Controls
{
	/// <summary>
	/// Base designer of the library's controls: the design-time HTML comes from
	/// GetViewDesignTimeHtml, and a subclass adds its verbs to Verbs.
	/// </summary>
	public abstract class ADDesigner : ControlDesigner
	{
		private DesignerVerbCollection _Verbs = new DesignerVerbCollection();

		public override DesignerVerbCollection Verbs
		{
			get { return _Verbs; }
		}

		protected abstract string GetViewDesignTimeHtml(Control control);

		public override string GetDesignTimeHtml()
		{
			try
			{
				return GetViewDesignTimeHtml((Control)Component);
			}
			catch (Exception e)
			{
				return GetErrorDesignTimeHtml(e);
			}
		}

		/// <summary>
		/// After a verb changed the control's properties: the designer host is told (so the markup is
		/// written again) and the design-time HTML is rebuilt.
		/// </summary>
		protected void UpdateControl()
		{
			IComponentChangeService changes = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (changes != null)
				changes.OnComponentChanged(Component, null, null, null);
			UpdateDesignTimeHtml();
		}
	}
}
