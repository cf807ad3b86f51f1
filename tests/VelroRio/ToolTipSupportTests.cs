/*
 * Tests for looking up culture-specific resource files, and for the licence check. A provider
 * subclass drives that check through its overrides and the current user's registry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web.UI.WebControls;
using Microsoft.Win32;
using VelroRio.Licensing;
using VelroRio.Web;
using Xunit;

namespace Tests.VelroRio
{
	public class ToolTipSupportTests
	{
		[Fact]
		public void CultureFileFallsBackToLanguageThenDefault()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "Tips.xml");
			foreach (string name in new[] { "Tips.xml", "Tips.de.xml", "Tips.de-DE.xml" })
				File.WriteAllText(Path.Combine(folder, name), "<root>" + name + "</root>");

			// Lookup tries the full culture, then the language, then the base name; de-AT has no
			// file of its own and falls back to Tips.de.xml.
			Func<string, string> text = culture => ResourceUtil.GetFile(path, "xml", new CultureInfo(culture)).DocumentElement.InnerText;
			Assert.Equal("Tips.de-DE.xml", text("de-DE"));
			Assert.Equal("Tips.de.xml", text("de-AT"));
			Assert.Equal("Tips.xml", text("fr-FR"));
			// The invariant culture goes straight to the base file.
			Assert.Equal("Tips.xml", text(""));
			File.Delete(path);
			// With the base file gone and no file for fr or fr-FR, the result is null.
			Assert.Null(ResourceUtil.GetFile(path, "xml", new CultureInfo("fr-FR")));
		}

		private class Provider : ADLicenseProvider
		{
			public bool Trial;
			/// <summary>
			/// The registry subkey the test writes to carries this same name.
			/// </summary>
			public override string ProductKey { get { return "VelroRioTestsProduct"; } }
			public override string ProductName { get { return "Tests product"; } }
			public override Assembly CurrentAssembly { get { return GetType().Assembly; } }
			public override bool IsTrial { get { return Trial; } }
		}

		[Fact]
		public void LicenceIsTrialOrRefusedWithoutAVerifiedKey()
		{
			// Any k1 value left by an earlier run is removed, so the first checks find no key.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Velralin Digital\VelroRioTestsProduct"))
				key.DeleteValue("k1", false);

			// A trial provider gets a trial licence without a key; a non-trial provider is
			// refused.
			ADLicense trial = ADLicenseProvider.Validate(typeof(Label), null, new Provider { Trial = true });
			Assert.True(trial.IsTrial);
			Assert.Throws<LicenseException>(() => ADLicenseProvider.Validate(typeof(Label), null, new Provider()));

			// A key whose signature does not verify counts for nothing.
			string payload = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("VelroRioTestsProduct;2999-01-01"));
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Velralin Digital\VelroRioTestsProduct"))
			{
				key.SetValue("k1", payload + "." + Convert.ToBase64String(new byte[40]));
				try
				{
					Assert.Throws<LicenseException>(() => ADLicenseProvider.Validate(typeof(Label), null, new Provider()));
					// Even with an unverified key present, a trial provider still gets a trial
					// licence.
					Assert.True(ADLicenseProvider.Validate(typeof(Label), null, new Provider { Trial = true }).IsTrial);
				}
				finally
				{
					key.DeleteValue("k1", false);
				}
			}
		}
	}
}
