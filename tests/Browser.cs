/*
 * Serializes the steps to JSON and passes them, with the URL, to node as two quoted arguments. The
 * locale goes through BROWSER_LOCALE, and node's standard output is parsed as the array of
 * results.
 */
using System.Diagnostics;
using System.IO;
using System.Web.Script.Serialization;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs tests/browser/drive.js (headless Chromium through playwright-core) on a page and gives
	/// back the values of its "eval" steps.
	/// </summary>
	public static class Browser
	{
		public static object[] Run(string url, string locale, params object[][] steps)
		{
			JavaScriptSerializer json = new JavaScriptSerializer();
			// Backslashes are doubled before quotes are escaped. In the other order, the
			// backslashes added for the quotes would be doubled too, and the JSON would not arrive
			// as one argument.
			ProcessStartInfo info = new ProcessStartInfo("node", "drive.js \"" + url + "\" \"" + json.Serialize(steps).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
			info.WorkingDirectory = Path.Combine(SiteFixture.Root, "tests", "browser");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.EnvironmentVariables["BROWSER_LOCALE"] = locale;
			using (Process node = Process.Start(info))
			{
				// Standard error is read in the background while standard output is read to the
				// end, so neither pipe fills and blocks node. Its text is the assertion message
				// when the exit code is not zero.
				System.Threading.Tasks.Task<string> error = node.StandardError.ReadToEndAsync();
				string output = node.StandardOutput.ReadToEnd();
				node.WaitForExit();
				Assert.True(node.ExitCode == 0, error.Result);
				return json.Deserialize<object[]>(output);
			}
		}

		public static object[] Step(params object[] step)
		{
			return step;
		}
	}
}
