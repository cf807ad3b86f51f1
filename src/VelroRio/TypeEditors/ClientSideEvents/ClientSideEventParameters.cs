namespace VelroRio.TypeEditors.ClientSideEvents
{
	/// <summary>
	/// The two arguments a client event handler is called with: the event object and the args
	/// object literal.
	/// </summary>
	public class ClientSideEventParameters
	{
		public string Event;
		public string Args;

		public ClientSideEventParameters(string eventParameter, string args)
		{
			Event = eventParameter;
			Args = args;
		}
	}
}
