using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Win32;
using VelroRio.Licensing;
using VelroRio.Web;
using VelroRio.Web.Controls;
using Xunit;

namespace Tests.VelroRio
{
	public class ToolTipSupportTests : IClassFixture<SiteFixture>
	{
		private readonly SiteFixture _Site;

		public ToolTipSupportTests(SiteFixture site)
		{
			_Site = site;
		}

		[Fact]
		public void CultureFileFallsBackToLanguageThenDefault()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, "Tips.xml");
			foreach (string name in new[] { "Tips.xml", "Tips.de.xml", "Tips.de-DE.xml" })
				File.WriteAllText(Path.Combine(folder, name), "<root>" + name + "</root>");

			Func<string, string> text = culture => ResourceUtil.GetFile(path, "xml", new CultureInfo(culture)).DocumentElement.InnerText;
			Assert.Equal("Tips.de-DE.xml", text("de-DE"));
			Assert.Equal("Tips.de.xml", text("de-AT"));
			Assert.Equal("Tips.xml", text("fr-FR"));
			Assert.Equal("Tips.xml", text(""));
			File.Delete(path);
			Assert.Null(ResourceUtil.GetFile(path, "xml", new CultureInfo("fr-FR")));
		}

		[Fact]
		public void GradientUrlComesBackAsPngOfItsColours()
		{
			string url = _Site.Get("Gradient.aspx");
			Assert.Equal("/Gradient.aspx?probe=1&al_gradient_from=FF0000&al_gradient_to=0000FF", url);

			using (WebClient client = new WebClient())
			using (Bitmap png = new Bitmap(new MemoryStream(client.DownloadData(_Site.BaseUrl + url.TrimStart('/')))))
			{
				Assert.Equal("image/png", client.ResponseHeaders["Content-Type"]);
				Color top = png.GetPixel(0, 0), bottom = png.GetPixel(0, png.Height - 1);
				Assert.True(top.R > 240 && top.B < 15, top.ToString());
				Assert.True(bottom.B > 240 && bottom.R < 15, bottom.ToString());
			}
		}

		[Fact]
		public void StyleGradientAndBackImageSurviveViewState()
		{
			AdvTableItemStyle style = new AdvTableItemStyle(null);
			Assert.Equal("", style.GetFilterString());
			Assert.Equal("", style.GetGradientImageUrl("/a.aspx?x=1"));
			Assert.Equal("", style.GetBackImageStyleString());

			((IStateManager)style).TrackViewState();
			style.GradientEndColor = Color.Blue;
			style.BackImageUrl = "http://x/b.png";
			object state = ((IStateManager)style).SaveViewState();

			AdvTableItemStyle loaded = new AdvTableItemStyle(null);
			((IStateManager)loaded).LoadViewState(state);
			Assert.Equal("filter: progid:DXImageTransform.Microsoft.Gradient(GradientType=0, StartColorStr='#FFFFFF', EndColorStr='#0000FF');", loaded.GetFilterString());
			Assert.Equal("background-image: url(http://x/b.png);", loaded.GetBackImageStyleString());
		}

		[Fact]
		public void StylesBecomeCssOfSetValuesOnly()
		{
			Label label = new Label();
			Assert.Equal("", StyleUtil.GetPositionStyle(label) + StyleUtil.GetBorderStyle(label) + StyleUtil.GetFontStyle(label) + StyleUtil.GetColorStyle(label));

			label.Style["LEFT"] = "10px";
			label.Style["position"] = "absolute";
			label.Style["z-index"] = "3";
			Assert.Equal("position: absolute;left: 10px;z-index: 3;", StyleUtil.GetPositionStyle(label));

			TableItemStyle style = new TableItemStyle { BorderStyle = BorderStyle.Dashed, BorderWidth = Unit.Pixel(2), ForeColor = Color.Red, BackColor = Color.FromArgb(1, 2, 3) };
			style.Font.Names = new[] { "Arial", "Sans" };
			style.Font.Size = FontUnit.Point(9);
			style.Font.Bold = true;
			style.Font.Underline = true;
			style.Font.Strikeout = true;
			Assert.Equal("border-style: dashed;border-width: 2px;", StyleUtil.GetBorderStyle(style));
			Assert.Equal("font-family: Arial,Sans;font-size: 9pt;font-weight: bold;text-decoration: underline line-through;", StyleUtil.GetFontStyle(style));
			Assert.Equal("color: Red;background-color: #010203;", StyleUtil.GetColorStyle(style));
		}

		private class Provider : ADLicenseProvider
		{
			public bool Trial;
			public override string ProductKey { get { return "VelroRioTestsProduct"; } }
			public override string ProductName { get { return "Tests product"; } }
			public override Assembly CurrentAssembly { get { return GetType().Assembly; } }
			public override bool IsTrial { get { return Trial; } }
		}

		[Fact]
		public void LicenceIsTrialOrRefusedWithoutAVerifiedKey()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Velralin Digital\VelroRioTestsProduct"))
				key.DeleteValue("k1", false);

			ADLicense trial = ADLicenseProvider.Validate(typeof(Label), null, new Provider { Trial = true });
			Assert.True(trial.IsTrial);
			Assert.Throws<LicenseException>(() => ADLicenseProvider.Validate(typeof(Label), null, new Provider()));

			// A key whose signature does not verify counts for nothing.
			string payload = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("VelroRioTestsProduct;2999-01-01"));
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Velralin Digital\VelroRioTestsProduct"))
				key.SetValue("k1", payload + "." + Convert.ToBase64String(new byte[40]));
			Assert.Throws<LicenseException>(() => ADLicenseProvider.Validate(typeof(Label), null, new Provider()));
			Assert.True(ADLicenseProvider.Validate(typeof(Label), null, new Provider { Trial = true }).IsTrial);
		}

		[Fact]
		public void ScriptsGoThroughTheScriptManagerOnlyWhenThePageHasOne()
		{
			string plain = _Site.Get("Atlas.aspx");
			Assert.Contains("<span id=\"probe\"><script type=\"text/javascript\">var probeStarted = true;</script></span>", plain);
			Assert.Contains("al_ContextHTML_Layer_Frame", plain);
			Assert.Contains("function alp_Probe_onClick_Probe1", plain);
			Assert.Equal(4, plain.Split(new[] { "<script src=\"/WebResource.axd" }, StringSplitOptions.None).Length);
			Assert.DoesNotContain("ScriptResource.axd", plain);

			string atlas = _Site.Get("Atlas.aspx?sm=1");
			Assert.Contains("<span id=\"probe\"></span>", atlas);
			Assert.Contains("var probeStarted = true;", atlas);
			Assert.True(atlas.IndexOf("var probeStarted = true;") > atlas.IndexOf("<span id=\"probe\">"));
			Assert.Contains("al_ContextHTML_Layer_Frame", atlas);
			Assert.Contains("function alp_Probe_onClick_Probe1", atlas);
			Assert.Contains("Sys.WebForms.PageRequestManager", atlas);
			// The same embedded scripts, now through the ScriptManager's handler.
			foreach (System.Text.RegularExpressions.Match include in System.Text.RegularExpressions.Regex.Matches(plain, "<script src=\"/WebResource.axd\\?d=([^&\"]*)_f"))
			{
				Assert.Contains("<script src=\"/ScriptResource.axd?d=" + include.Groups[1].Value, atlas);
				Assert.DoesNotContain(include.Value, atlas);
			}
		}
	}
}
