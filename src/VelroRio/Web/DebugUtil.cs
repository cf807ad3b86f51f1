using System.Web;

namespace VelroRio.Web
{
	public static class DebugUtil
	{
		/// <summary>
		/// Writes a warning to the current request's trace; outside a request nothing happens.
		/// </summary>
		public static void TraceWarn(string message)
		{
			if (HttpContext.Current != null)
				HttpContext.Current.Trace.Warn(message);
		}
	}
}
