/*
 * Classifies the current request's browser by the name in its browser capabilities, compared in
 * upper case.
 */
using VelroRio.Text;
using System.Web;
using HM = System.Web.HttpServerUtility;
using System;

namespace VelroRio.Web
{
	public sealed class BrowserUtil
	{
	
		#region определить броузер
		public static bool IsDownLevel
		{
			// Anything not reported as IE counts as down-level, Mozilla and Opera included.
			get {return !IsIE;}
		}
	
		public static bool IsIE
		{
			get {return HttpContext.Current.Request.Browser.Browser.ToUpper() == "IE";}
		}

		public static bool IsMozilla
		{
			// Netscape, Mozilla and Firefox all count as Mozilla.
			get{return  
			(
				   HttpContext.Current.Request.Browser.Browser.ToUpper() == "NETSCAPE"
				|| HttpContext.Current.Request.Browser.Browser.ToUpper() == "MOZILLA"
				|| HttpContext.Current.Request.Browser.Browser.ToUpper() == "FIREFOX"
			);}
		}

		public static bool IsOpera
		{
			get {return HttpContext.Current.Request.Browser.Browser.ToUpper() == "OPERA";}
		}
		#endregion
	}
}
