/*
 * Turns a control's client event text into JavaScript: GetFunctionText wraps the text in a named
 * function, GetFunctionExecutionScript builds the inline call placed in the event attribute, and
 * BuildScript fills the $CLIENTID$, $UNIQUEID$ and $EXECUTE$ placeholders from the parent control.
 * The call is assembled from the ExecutionScripts pieces around the handler call, and requesting
 * it sets a flag that the owning collection reads so the attribute is not written twice.
 */
using System;
using System.Web.UI;
using VelroRio.Text;
using VelroRio.Web;

namespace VelroRio.TypeEditors.ClientSideEvents
{
	public class ClientSideEvent
	{
		public const string ClientSideEventsCategoryName = "Client Side Events";
		
		#region Private and Internal Members
		
		internal const string FunctionHeaderTemplate = "function {0}(event, args)";
		internal const string FunctionStartTag = "{";
		internal const string FunctionFinishTag = "}";
		private string _Text;
		private CSEType _EventType;
		private Control _ParentControl;
		private bool _IsExecutionScriptRequested;

		private string _PrecedingScript;
		/// <summary>
		/// The args template becomes an object literal carrying the control's ids once BuildScript
		/// replaces the placeholders.
		/// </summary>
		private ClientSideEventParameters _Parameters
			= new ClientSideEventParameters("event",
											"{ClientID : '$CLIENTID$', UniqueID: '$UNIQUEID$'}");

		private ClientSideEventScriptCollection _ExecutionScripts
			= new ClientSideEventScriptCollection();
		
		#endregion

		#region Constructors

		public ClientSideEvent(CSEType eventType, string Text, Control parentControl)
		{
			_EventType = eventType;
			_Text = Text;
			_ParentControl = parentControl;
		}
		#endregion

		
		#region Properties
		
		public Control ParentControl
		{
			get { return _ParentControl; }
		}
		
		
		public string Text
		{
			get {return _Text;}
			set {_Text = value;}
		}

		public CSEType EventType
		{
			get {return _EventType;}
		}

		public string EventName
		{
			get { return EventType.ToString(); }
		}
		
		public bool IsDefined
		{
			// Text made only of spaces and line breaks counts as undefined, so no function or call
			// is emitted for it.
			get { return (Text != null && Text.Replace("\n","").Replace("\r","").Trim() != ""); }
		}

		public string ClientID
		{
			get { return ParentControl.ClientID; }
		}

		public string FunctionName
		{
			get
			{
				// For control type TextBox, event onClick and client id ctl1 this gives
				// alp_TextBox_onClick_ctl1, the same name GetFunctionText declares.
				return string.Format("alp_{0}_{1}_{2}"
												, ParentControl.GetType().Name
												, EventName
												, ClientID);
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Geenrate the JavaScript required to execute the function.
		/// </summary>
		/// <returns>JavaScript string</returns>
		public string GetFunctionExecutionScript()
		{
			_IsExecutionScriptRequested = true;
			
			string executingScript = string.Empty;

			// A handler returning false stops the event; with empty HandlerStart and HandlerFinish
			// the result reads "; if (alp_TextBox_onClick_ctl1(event, {ClientID : 'ctl1',
			// UniqueID: 'ctl1'}) == false) {return false;};". Undefined events still get the Init,
			// BeforeHandlerStart, AfterHandlerFinish and Final pieces.
			if (IsDefined)
				executingScript = string.Format(@"{0}; if ({1}({2}, {3}) == false) {{return false;}};{4}",
																	BuildScript(ExecutionScripts.HandlerStart),
																	FunctionName,
																	Parameters.Event,
																	BuildScript(Parameters.Args),
																	BuildScript(ExecutionScripts.HandlerFinish)
																	);
			return ExecutionScripts.Init + ExecutionScripts.BeforeHandlerStart + executingScript  + ExecutionScripts.AfterHandlerFinish + ExecutionScripts.Final;
		}


		public void WriteAttribute(HtmlTextWriter writer)
		{
			WriteAttribute(writer, EventName);
		}
		public void WriteAttribute(HtmlTextWriter writer, string eventName)
		{
			string script = GetFunctionExecutionScript();

			// Nothing is written when the whole script is empty, so no empty attribute appears.
			if ((!string.IsNullOrEmpty(script)))
			{
				writer.WriteAttribute(eventName, script);
			}
		}

		public string GetFunctionText()
		{ 
			// PrecedingScript, after placeholder filling, is placed before the function
			// declaration.
			return string.Format("{4}\r\n {0} {1}\r\n{2}\r\n{3}"
											, string.Format(FunctionHeaderTemplate, FunctionName)
											, FunctionStartTag
											, Text
											, FunctionFinishTag
											, BuildScript(PrecedingScript)
											);
		}

		public string GetScriptBlock()
		{
			return ResponseUtil.GetJavaScriptWithCode(GetFunctionText());
		}

		/// <summary>
		/// Заменить специальные слова в шаблоне на любые определенные скрипты
		/// $EXECUTE$ - Default Script 
		/// </summary>
		public string BuildScript(string template)
		{
			if (string.IsNullOrEmpty(template))
				return null;

			string script = template.Replace("$UNIQUEID$", ParentControl.UniqueID);
			script = script.Replace("$CLIENTID$", ClientID);

			// $EXECUTE$ is filled with the full call script, encoded for embedding in script text,
			// and this also marks the event as requested.
			if (0 <= script.IndexOf("$EXECUTE$"))
				script = script.Replace("$EXECUTE$", TextUtil.EncodeForScript(GetFunctionExecutionScript()));
			
			return script;
		}

		public bool IsExecutionScriptRequested
		{
			get { return _IsExecutionScriptRequested; }
		}

		public string PrecedingScript
		{
			get { return _PrecedingScript; }
			set { _PrecedingScript = value; }
		}

		public ClientSideEventParameters Parameters
		{
			get { return _Parameters; }
		}

		private bool ExecutionScriptExists()
		{
			// Execution scripts alone are enough to write the callback, even when the event has no
			// text.
			return (IsDefined || ExecutionScripts.IsDefined);
		}

		public void RegisterCallBackDefinition(HtmlTextWriter writer, string script)
		{
			if (ExecutionScriptExists())
				writer.WriteLineNoTabs(BuildScript(script));
		}
		
		public ClientSideEventScriptCollection ExecutionScripts
		{
			get { return _ExecutionScripts; }
		}

		#endregion
	}
}
