namespace VelroRio.TypeEditors.ClientSideEvents
{
	/// <summary>
	/// The client events a control can expose; the name is the event's attribute and list name.
	/// </summary>
	public enum CSEType
	{
		onClick, onChange, onBeforeChange, onIsNotValid, OnClick, OnClientHide, OnClientShow
	}
}
