using System.IO;

namespace VelroRio.Web
{
	public static class DesignTimeUtil
	{
		/// <summary>
		/// Maps "~/x", "/x" or a relative URL to a file path under the web project's folder, which
		/// at design time is the designer's current directory.
		/// </summary>
		public static string MapFile(string url)
		{
			string relative = url.TrimStart('~').TrimStart('/', '\\').Replace('/', Path.DirectorySeparatorChar);
			return Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), relative));
		}
	}
}
