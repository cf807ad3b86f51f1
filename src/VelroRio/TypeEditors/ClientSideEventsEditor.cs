/*
 * Builds a modal dialog listing one event item for each public property of the edited Web control
 * that carries ClientSideEventTypeAttribute. Only the selected item is shown at a time: changing
 * the selection stores the text box into the item shown before and then loads the next one. On OK,
 * the last shown item is stored first, and then every item's UpdateTargetControl runs. Cancel, or
 * an instance that is not a Web control, returns the original value untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VelroRio.TypeEditors.ClientSideEvents;

namespace VelroRio.TypeEditors
{
	/// <summary>
	/// Edits all client-event scripts of a control (its string properties with a
	/// ClientSideEventTypeAttribute) in one modal dialog, starting at the property being edited. OK
	/// writes every script back to the control.
	/// </summary>
	public class ClientSideEventsEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// With no context, or an instance that is not a System.Web.UI.Control, there is
			// nothing to list, so the grid's value comes back as is.
			System.Web.UI.Control control = context == null ? null : context.Instance as System.Web.UI.Control;
			if (control == null)
				return value;

			using (ClientSideEventsForm form = new ClientSideEventsForm())
			{
				foreach (PropertyInfo propInfo in control.GetType().GetProperties())
				{
					if (!propInfo.IsDefined(typeof(ClientSideEventTypeAttribute), true))
						continue;

					ClientSideEventListItem item = ClientSideEventListItem.CreateEventListItem(control, propInfo);
					form.lstEvents.Items.Add(item);
					// Setting SelectedItem raises SelectedIndexChanged, so ShowSelected loads this
					// item's script at once.
					if (context.PropertyDescriptor != null && propInfo.Name == context.PropertyDescriptor.Name)
						form.lstEvents.SelectedItem = item;
				}
				// This covers an edited property that is not an event, or a missing descriptor, by
				// showing the first event. An empty list leaves both text boxes blank.
				if (form.lstEvents.SelectedIndex < 0 && form.lstEvents.Items.Count > 0)
					form.lstEvents.SelectedIndex = 0;

				IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				// A designer's editor service parents the dialog. Without that service, the form
				// is shown as a plain modal window.
				DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
				if (result != DialogResult.OK)
					return value;

				// This must run before the loop, because the script on screen exists only in
				// txtScript until it is stored.
				form.StoreScript();
				foreach (ClientSideEventListItem item in form.lstEvents.Items)
					item.UpdateTargetControl();

				// The value is read back from the control because the items may have written the
				// edited property themselves.
				return context.PropertyDescriptor == null ? value : context.PropertyDescriptor.GetValue(control);
			}
		}

		private class ClientSideEventsForm : Form
		{
			internal ListBox lstEvents = new ListBox();
			private TextBox txtScript = new TextBox();
			private TextBox txtHotHelp = new TextBox();
			/// <summary>
			/// The item whose script txtScript holds. It is null until the first selection, so the
			/// first ShowSelected stores nothing.
			/// </summary>
			private ClientSideEventListItem _Shown;

			public ClientSideEventsForm()
			{
				Text = "Client side events";
				ClientSize = new Size(560, 380);
				StartPosition = FormStartPosition.CenterParent;

				lstEvents.Name = "lstEvents";
				lstEvents.SetBounds(8, 8, 140, 330);
				lstEvents.SelectedIndexChanged += delegate { ShowSelected(); };

				txtScript.Name = "txtScript";
				txtScript.Multiline = true;
				txtScript.ScrollBars = ScrollBars.Both;
				txtScript.AcceptsReturn = txtScript.AcceptsTab = true;
				txtScript.SetBounds(156, 8, 396, 200);

				txtHotHelp.Name = "txtHotHelp";
				txtHotHelp.Multiline = true;
				txtHotHelp.ReadOnly = true;
				txtHotHelp.ScrollBars = ScrollBars.Vertical;
				txtHotHelp.SetBounds(156, 216, 396, 122);

				Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK };
				ok.SetBounds(396, 346, 75, 25);
				Button cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
				cancel.SetBounds(477, 346, 75, 25);
				AcceptButton = ok;
				CancelButton = cancel;

				Controls.AddRange(new Control[] { lstEvents, txtScript, txtHotHelp, ok, cancel });
			}

			/// <summary>
			/// The shown event keeps what was typed for it.
			/// </summary>
			internal void StoreScript()
			{
				if (_Shown != null)
					_Shown.Text = txtScript.Text;
			}

			private void ShowSelected()
			{
				// Storing before switching keeps the previous item's edits when another event is
				// picked.
				StoreScript();
				_Shown = (ClientSideEventListItem)lstEvents.SelectedItem;
				txtScript.Text = _Shown == null ? string.Empty : _Shown.Text;
				txtHotHelp.Text = _Shown == null ? string.Empty : _Shown.HotHelp;
			}
		}
	}
}
