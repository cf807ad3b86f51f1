namespace VelroRio.TypeEditors.ClientSideEvents
{
	/// <summary>
	/// Marks a control whose client-event properties (ClientSideEventTypeAttribute) are edited by
	/// the ClientSideEventsEditor.
	/// </summary>
	public interface IHaveClientSideEvents
	{
	}
}
