using System;
using System.Reflection;

namespace VelroRio.TypeEditors.ClientSideEvents
{
	/// <summary>
	/// Marks a control's string property as the script of a client event.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ClientSideEventTypeAttribute : Attribute
	{
		private CSEType _EventType;

		public ClientSideEventTypeAttribute(CSEType eventType)
		{
			_EventType = eventType;
		}

		public CSEType EventType
		{
			get { return _EventType; }
		}

		/// <summary>
		/// Throws when the property carries no event type.
		/// </summary>
		public static CSEType GetEventType(PropertyInfo propInfo)
		{
			return ((ClientSideEventTypeAttribute)GetCustomAttribute(propInfo, typeof(ClientSideEventTypeAttribute))).EventType;
		}
	}
}
