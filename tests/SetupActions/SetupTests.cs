/*
 * Each test puts the registration tool into the Common folder the actions use, or removes it, and
 * clears the registrations file. It then runs Mono's installutil on the actions assembly and
 * checks the printed output and the lines the tool kept.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using VelroRio.SetupActions;
using Xunit;

namespace Tests.SetupActions
{
	/// <summary>
	/// The setup actions run by Mono's installutil, with the registration tool's stand-in where the
	/// actions look for it: Program Files\Velralin Digital\ToolTip\Common (/Velralin Digital/... under Mono).
	/// </summary>
	public class SetupTests
	{
		private static readonly string Common = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "/Velralin Digital/ToolTip/Common/";
		private static readonly string Registrations = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InnovaHxReg", "registrations.txt");
		private static readonly string Actions = typeof(HelpInstaller).Assembly.Location;

		/// <summary>
		/// present decides whether the exe is copied. Deleting the registrations file makes every
		/// test start with nothing registered.
		/// </summary>
		private static void InstallTool(bool present)
		{
			Directory.CreateDirectory(Common);
			File.Delete(Common + "InnovaHxReg.exe");
			if (present)
				File.Copy(Path.Combine(Path.GetDirectoryName(Actions), "InnovaHxReg.exe"), Common + "InnovaHxReg.exe");
			File.Delete(Registrations);
		}

		private static string InstallUtil()
		{
			// installutil's path is Mono's 4.5 folder. Only standard output is returned, and the
			// exit code is not looked at.
			ProcessStartInfo info = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + Path.GetFileName(Actions));
			info.WorkingDirectory = Path.GetDirectoryName(Actions);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process installer = Process.Start(info))
			{
				string output = installer.StandardOutput.ReadToEnd();
				installer.WaitForExit();
				return output;
			}
		}

		[Fact]
		public void InstallRegistersNamespaceTitleAndPlugInInOrder()
		{
			InstallTool(true);
			string output = InstallUtil();
			// Singleline lets .* span lines, so the three messages must appear in this order
			// anywhere in the output.
			Assert.Matches(new Regex("registered namespace ValtaNo.Tooltip.*registered title ValtaNo.Tooltip ValtaNo.Tooltip 1033.*registered plug-in ValtaNo.Tooltip into ValtaNo.Tooltip", RegexOptions.Singleline), output);
			// The file holds one line per registration, in the order they were made.
			Assert.Equal(new[] { "namespace ValtaNo.Tooltip", "title ValtaNo.Tooltip ValtaNo.Tooltip 1033", "plug-in ValtaNo.Tooltip into ValtaNo.Tooltip" }, File.ReadAllLines(Registrations));
		}

		[Fact]
		public void UninstallRemovesThemInReverseOrder()
		{
			InstallTool(true);
			InstallUtil();

			// Mono's installutil calls Install for /uninstall too, so the installer's Uninstall is
			// called as .NET's installutil calls it.
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				new HelpInstaller().Uninstall(new Hashtable());
			}
			finally
			{
				Console.SetOut(console);
			}
			// Each /U line must follow the previous one: plug-in first, then title, then
			// namespace.
			Assert.Matches(new Regex("/U /P .*\n.*/U /T .*\n.*/U /N "), output.ToString());
			// An empty file means each registration the install made was removed.
			Assert.Empty(File.ReadAllLines(Registrations));
		}

		[Fact]
		public void MissingToolIsReportedAndTheInstallGoesOn()
		{
			InstallTool(false);
			string output = InstallUtil();
			// Each of the three /R calls reports an error for the missing exe, and the output
			// still reaches OnCommitted.
			Assert.Equal(3, Regex.Matches(output, @"Error processing '\\Velralin Digital\\ToolTip\\Common\\InnovaHxReg.exe /R ").Count);
			Assert.Contains("OnCommitted", output);
		}
	}
}
