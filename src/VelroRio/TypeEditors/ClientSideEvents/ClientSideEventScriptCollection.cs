namespace VelroRio.TypeEditors.ClientSideEvents
{
	/// <summary>
	/// Scripts written around the call of a client event handler, in the order of their names.
	/// </summary>
	public class ClientSideEventScriptCollection
	{
		public string Init = string.Empty;
		public string BeforeHandlerStart = string.Empty;
		public string HandlerStart = string.Empty;
		public string HandlerFinish = string.Empty;
		public string AfterHandlerFinish = string.Empty;
		public string Final = string.Empty;

		public bool IsDefined
		{
			get
			{
				return !string.IsNullOrEmpty(Init + BeforeHandlerStart + HandlerStart + HandlerFinish + AfterHandlerFinish + Final);
			}
		}
	}
}
