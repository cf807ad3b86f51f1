/*
 * Wraps one client event property of a control as a list entry: the factory reads the property's
 * string value and its event type, the constructor loads hot help and tooltip text from the
 * control's resources, and UpdateTargetControl writes edited Text back to that property.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using VelroRio.Reflection;

namespace VelroRio.TypeEditors.ClientSideEvents
{
	internal class ClientSideEventListItem : ClientSideEvent
	{
		private PropertyInfo _PropInfo;
		private string _HotHelp;
		private string _ToolTip;
		private string _ListItemName;

		public static ClientSideEventListItem CreateEventListItem(
												System.Web.UI.Control parentControl,
												PropertyInfo propInfo)
		{
			// The property must hold a string; a value of another type throws here.
			string value = (string)propInfo.GetValue(parentControl, null) ;
			
			return new ClientSideEventListItem(parentControl,
											   propInfo, 
											   ClientSideEventTypeAttribute.GetEventType(propInfo)
											   , value);
		}

		private ClientSideEventListItem(System.Web.UI.Control parentControl,
										PropertyInfo propInfo,
										CSEType eventType,
										string eventText) :
					base(eventType, eventText, parentControl)
		{
			_PropInfo = propInfo;
			
			// Drops the first two characters of the event name, so onClick is listed as Click.
			_ListItemName = EventName.Substring(2);
			
			ReadHelpInformation();
		}

		private void ReadHelpInformation()
		{
			string resourcePath = (string)Reflection.Reflection.GetClassFieldByName(
																ParentControl
																, ParentControl.GetType()
																, "ClientEventsResourceHelpPath"
																, true);
			
			// With no resource path, HotHelp and ToolTip stay null.
			if (string.IsNullOrEmpty(resourcePath))
				return;
			
			ResourceManager rm = new ResourceManager(resourcePath, ParentControl.GetType().Assembly);

			// Keys take the form TypeName.EventName.HotHelp, for example TextBox.onClick.HotHelp.
			string key = string.Format("{0}.{1}.HotHelp", ParentControl.GetType().Name, EventName);
			_HotHelp = rm.GetString(key);

			string keyTooltip = string.Format("{0}.{1}.ToolTip", ParentControl.GetType().Name, EventName);
			_ToolTip = rm.GetString(keyTooltip);
			
			// Missing entries get text naming the key that should be added.
			if(_ToolTip == null)
				_ToolTip = "Update ToolTip in resx file. Key: " + keyTooltip;

			if (_HotHelp == null)
				_HotHelp = "Make sure that the hot help is added to the resx file. Key:" + key;

			if (_HotHelp.IndexOf("$EventProperties$") >= 0)
				_HotHelp = _HotHelp.Replace("$EventProperties$", rm.GetString("HotHelp.EventProperties"));

			if (_HotHelp.IndexOf("$ArgsProperties$") >= 0)
				_HotHelp = _HotHelp.Replace("$ArgsProperties$", rm.GetString("HotHelp.ArgsProperties"));

			// Shared header and footer strings wrap every help text.
			_HotHelp = rm.GetString("HotHelp.Header") + _HotHelp + rm.GetString("HotHelp.Footer");

		}

		public void UpdateTargetControl()
		{

			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(ParentControl);
			// The value is set through the property descriptor found by the property's name, not
			// through PropInfo.
			PropertyDescriptor prop = props[_PropInfo.Name];
			
			prop.SetValue(ParentControl, Text);
			
		}
		
		public override string ToString()
		{
			return _ListItemName;
		}

		public string HotHelp
		{
			get { return _HotHelp; }
		}

		public string ToolTip
		{
			get	{ return _ToolTip; }
		}

	}
}
