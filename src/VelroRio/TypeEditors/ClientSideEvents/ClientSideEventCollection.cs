/*
 * Keeps one ClientSideEvent per event type for a control, created on first access, and emits them
 * together: the functions of all defined events as one script block registered on the page under a
 * key built from the control's client id, and call attributes for events whose call script has not
 * yet been requested.
 */
using System.Collections;
using System.Text;
using System.Web.UI;

namespace VelroRio.TypeEditors.ClientSideEvents
{
	public class ClientSideEventCollection
	{
		private Control _ParentControl;

		public ClientSideEventCollection(Control parentControl)
		{
			_ParentControl = parentControl;
		}

		public Control ParentControl
		{
			get	{ return _ParentControl; }
		}

		private Hashtable _eventList = new Hashtable();

		public ClientSideEvent this[CSEType eventType]
		{
			get
			{
				// lazy loading
				if (!_eventList.ContainsKey(eventType))
				{
					ClientSideEvent newEvent = new ClientSideEvent(eventType, string.Empty, this.ParentControl);
					_eventList.Add(eventType, newEvent);
				}
				return (ClientSideEvent)_eventList[eventType];
			
			}
		}

		public bool IsDefined
		{
			get
			{
				foreach (ClientSideEvent item in _eventList.Values)
				{
					if (item.IsDefined)
						return true;
				}
				return false;
			}
		}
		public string GetAllFunctionsText()
		{ 
			if (!IsDefined)
				return string.Empty;
			
			StringBuilder sb = new StringBuilder();
			
			// Hashtable order is not fixed, so the functions may come out in any order.
			foreach (ClientSideEvent item in _eventList.Values)
			{
				if (item.IsDefined)
				{
					sb.Append(item.GetFunctionText());
					sb.Append("\r\n");
				}
			}
			
			return sb.ToString(); 
		}

		public string GetScriptBlock()
		{
			return Web.ResponseUtil.GetJavaScriptWithCode(GetAllFunctionsText());
		}

		public void WriteAllUnrenderdAttribues(HtmlTextWriter writer)
		{
			foreach (ClientSideEvent item in _eventList.Values)
			{
				// GetFunctionExecutionScript sets the requested flag, so a second call writes
				// nothing for the same events.
				if (item.IsDefined && !item.IsExecutionScriptRequested)
				{
					writer.WriteAttribute(item.EventName, item.GetFunctionExecutionScript());
				}
			}
		}

		public void RegisterClientScriptBlock(Page page, string key)
		{
			if (IsDefined)
				page.ClientScript.RegisterClientScriptBlock(typeof(Page), key, GetScriptBlock());
		}
		public void RegisterClientScriptBlock(Page page)
		{
			string key = string.Format("al_ClientSideEvents_{0}", this.ParentControl.ClientID);

			RegisterClientScriptBlock(page, key);
		}

		public ClientSideEvent onClick 
		{
			get { return this[CSEType.onClick]; }
		}

		public ClientSideEvent onChange
		{
			get { return this[CSEType.onChange]; }
		}

		public ClientSideEvent onBeforeChange
		{
			get { return this[CSEType.onBeforeChange]; }
		}

		public ClientSideEvent onIsNotValid
		{
			get { return this[CSEType.onIsNotValid]; }
		}
	}
}
