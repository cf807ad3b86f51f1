/*
 * Drives the client-side events editor the way a designer would, with no real designer host.
 * DesignContext answers service requests itself, and it shows dialogs through a callback that
 * edits the form's controls. The test checks what the editor returns and what it writes back to
 * the control after OK and after Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VelroRio.TypeEditors;
using VelroRio.TypeEditors.ClientSideEvents;
using Xunit;

namespace Tests.VelroRio
{
	/// <summary>
	/// What a designer host hands to converters and editors: the instance, its property and services.
	/// </summary>
	public class DesignContext : ITypeDescriptorContext, IWindowsFormsEditorService
	{
		public object Instance { get; set; }
		public PropertyDescriptor PropertyDescriptor { get; set; }
		public IContainer Container { get; set; }
		public Func<Form, DialogResult> Dialog;
		public IServiceProvider Services;

		/// <summary>
		/// Any service type this object implements is answered by the object itself. Other types go
		/// to Services, or get null when Services is unset.
		/// </summary>
		public object GetService(Type serviceType) { return serviceType.IsInstanceOfType(this) ? this : Services == null ? null : Services.GetService(serviceType); }
		public bool OnComponentChanging() { return true; }
		public void OnComponentChanged() { }
		/// <summary>
		/// Dialog must be set before an editor shows a form; it plays the user's part and picks the
		/// result.
		/// </summary>
		public DialogResult ShowDialog(Form dialog) { return Dialog(dialog); }
		public void DropDownControl(Control control) { }
		public void CloseDropDown() { }
	}

	public class DesignTimeTests
	{
		public class EventsControl : System.Web.UI.WebControls.WebControl, IHaveClientSideEvents
		{
			private ClientSideEventCollection _Events;
			/// <summary>
			/// Hides WebControl.Events and creates the collection on first use, bound to this
			/// control.
			/// </summary>
			private new ClientSideEventCollection Events { get { return _Events ?? (_Events = new ClientSideEventCollection(this)); } }

			/// <summary>
			/// The attribute ties the property to its event. The editor lists events by name
			/// without the on prefix, as Click and Change below.
			/// </summary>
			[ClientSideEventType(CSEType.onClick)]
			public string ClientOnClick { get { return Events.onClick.Text; } set { Events.onClick.Text = value; } }

			[ClientSideEventType(CSEType.onChange)]
			public string ClientOnChange { get { return Events.onChange.Text; } set { Events.onChange.Text = value; } }
		}

		[Fact]
		public void EventsDialogWritesEveryScriptBack()
		{
			EventsControl control = new EventsControl { ClientOnClick = "a();" };
			DesignContext context = new DesignContext { Instance = control, PropertyDescriptor = TypeDescriptor.GetProperties(control)["ClientOnChange"] };
			context.Dialog = form =>
			{
				ListBox list = (ListBox)form.Controls.Find("lstEvents", true)[0];
				TextBox script = (TextBox)form.Controls.Find("txtScript", true)[0];
				Assert.Equal("Change", list.SelectedItem.ToString());
				script.Text = "changed();";
				// Switching events keeps the text typed for the event left behind and loads the
				// stored text of the event chosen.
				list.SelectedIndex = list.FindStringExact("Click");
				Assert.Equal("a();", script.Text);
				script.Text = "clicked();";
				return DialogResult.OK;
			};

			ClientSideEventsEditor editor = new ClientSideEventsEditor();
			Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.Modal, editor.GetEditStyle(context));
			// OK returns the edited text of the property being edited and writes the other events
			// straight to the control.
			Assert.Equal("changed();", editor.EditValue(context, context, ""));
			Assert.Equal("clicked();", control.ClientOnClick);

			context.Dialog = form => DialogResult.Cancel;
			// Cancel returns the value passed in and leaves the control unchanged.
			Assert.Equal("old", editor.EditValue(context, context, "old"));
			Assert.Equal("changed();", control.ClientOnChange);
		}
	}
}
