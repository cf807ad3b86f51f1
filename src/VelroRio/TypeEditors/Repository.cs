using System;
using System.IO;

namespace VelroRio.TypeEditors
{
	/// <summary>
	/// Hands a message (the tooltip key chosen in the editor program) from one AppDomain or process
	/// to another: it is kept in a file of the current user's local application data.
	/// </summary>
	public static class Repository
	{
		private static string FilePath
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velralin Digital"), "Repository.txt");
			}
		}

		public static void SetMessage(string message)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, message ?? string.Empty);
		}

		/// <summary>
		/// The message last set, by any AppDomain or process; "" when none was ever set.
		/// </summary>
		public static string GetLastMessage()
		{
			return File.Exists(FilePath) ? File.ReadAllText(FilePath) : string.Empty;
		}
	}
}
