using System;
using System.Web.UI;
using VelroRio.Text;
using VelroRio.TypeEditors.ClientSideEvents;

namespace VelroRio.Web.Controls
{
	/// <summary>
	/// Script registration for pages with a ScriptManager (ASP.NET AJAX, once called Atlas), whose
	/// partial updates carry only what is registered through it, and for pages without one. The
	/// Atlas methods act only when the page has a ScriptManager, the NonAtlas ones only when not.
	/// </summary>
	public static class AtlasHelper
	{
		private static bool IsAtlas(Control control)
		{
			return control.Page != null && ScriptManager.GetCurrent(control.Page) != null;
		}

		public static void RegisterAtlasClientScriptBlock(Control control, ClientSideEventCollection events)
		{
			if (IsAtlas(control) && events.IsDefined)
				ScriptManager.RegisterClientScriptBlock(control, typeof(Page), "al_ClientSideEvents_" + control.ClientID, events.GetScriptBlock(), false);
		}

		/// <summary>
		/// General.js, PopUp.js and the blank iframe under pop-ups, once per page.
		/// </summary>
		public static void RegisterVelroRioScriptsForAtlas(Control control)
		{
			if (!IsAtlas(control))
				return;

			ScriptManager.RegisterClientScriptResource(control, typeof(ADControl), "VelroRio.Web.Resources.General.js");
			ScriptManager.RegisterClientScriptResource(control, typeof(ADControl), "VelroRio.Web.Resources.PopUp.js");
			// Partial updates take scripts only, so the script adds the iframe.
			ScriptManager.RegisterStartupScript(control, typeof(ADControl), "VelroRio.Web.Resources.blank.htm",
				"if (!document.getElementById(\"al_ContextHTML_Layer_Frame\")) document.body.insertAdjacentHTML(\"beforeend\", \"" + TextUtil.EncodeForScript(ADControl.RegisterBlankIFrame(control)) + "\");", true);
		}

		/// <summary>
		/// In debug mode resourcePath is the script's URL, otherwise an embedded resource of type.
		/// </summary>
		public static void RegisterScriptForAtlas(Control control, string resourcePath, Type type, bool isDebugMode)
		{
			if (!IsAtlas(control))
				return;

			if (isDebugMode)
				ScriptManager.RegisterClientScriptInclude(control, type, resourcePath, resourcePath);
			else
				ScriptManager.RegisterClientScriptResource(control, type, resourcePath);
		}

		public static void RegisterNonAtlasPopUpScript(Control control)
		{
			if (!IsAtlas(control))
				ADControl.RegisterPopUpScript(control);
		}

		public static void RegisterNonAtlasControlScript(Control control, Type type, string resourcePath, bool isDebugMode)
		{
			if (!IsAtlas(control))
				ADControl.RegisterControlScript(control.Page, type, resourcePath, isDebugMode);
		}

		/// <summary>
		/// script is a whole script block. With a ScriptManager it is registered as a startup script,
		/// so partial updates run it too; without one it is written where the control renders.
		/// </summary>
		public static void WriteStartupScript(Control control, HtmlTextWriter writer, string script)
		{
			if (IsAtlas(control))
				ScriptManager.RegisterStartupScript(control, typeof(ADControl), "al_Startup_" + control.ClientID, script, false);
			else
				writer.Write(script);
		}
	}
}
