/*
 * Each test runs a list of steps in headless Chromium against a page served by the example site
 * through Browser.Run and checks the returned values. Many of these values are strings built by
 * Tip and split by Box. The two class fixtures serve the example site and tests/site on their own
 * ports for the whole class. Get fetches raw HTML where the server's output is checked directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using Xunit;
using static Tests.Browser;

namespace Tests.ValtaNo
{
	/// <summary>
	/// The ToolTip control on example/site's pages, in headless Chromium.
	/// </summary>
	public class ToolTipTests : IClassFixture<ExampleSiteFixture>, IClassFixture<SiteFixture>
	{
		private readonly ExampleSiteFixture _Site;
		private readonly SiteFixture _TestSite;

		public ToolTipTests(ExampleSiteFixture site, SiteFixture testSite)
		{
			_Site = site;
			_TestSite = testSite;
		}

		private object[] Run(string locale, params object[][] steps)
		{
			// Each call starts a new node process on ToolTip.aspx with the steps given.
			return Browser.Run(_Site.BaseUrl + "ToolTip.aspx", locale, steps);
		}

		private static object[] Eval(string expression)
		{
			return Step("eval", expression);
		}

		// The tip's display, text, and its box against the label's: "display|text|left,top,right,bottom|left,top,right,bottom".
		private static object[] Tip(string id)
		{
			// The rectangles are rounded, so the two box fields are integers that Box can parse.
			return Eval("(function (t, l) { function box(e) { var r = e.getBoundingClientRect(); return [r.left, r.top, r.right, r.bottom].map(Math.round).join(','); } return t.style.display + '|' + t.innerText + '|' + box(t) + '|' + box(l); })(document.getElementById('" + id + "_tip'), document.getElementById('" + id + "'))");
		}

		private static int[] Box(object tip, int index)
		{
			// Index 2 is the tip's box and 3 the label's. For example, "10,20,272,80" gives
			// {10,20,272,80}, so [2]-[0] is the width including borders.
			return Array.ConvertAll(tip.ToString().Split('|')[index].Split(','), int.Parse);
		}

		[Fact]
		public void PopUpShowsItsPartsWhereAndWhenItIsSetTo()
		{
			object[] r = Run("en-US",
				Step("hover", "#TipPopup"), Step("wait", 200), Tip("TipPopup"),
				Eval("getComputedStyle(document.getElementById('TipPopup_tip')).boxShadow + '|' + getComputedStyle(document.getElementById('TipPopup_header')).fontWeight"),
				Step("mouse", 5, 600), Step("wait", 600), Tip("TipPopup"),
				Step("hover", "#TipClick"), Step("wait", 200), Tip("TipClick"),
				Step("click", "#TipClick"), Step("wait", 400), Step("mouse", 5, 600), Step("wait", 600), Tip("TipClick"),
				Step("click", "h1"), Tip("TipClick"),
				Step("hover", "#TipTop"), Step("wait", 400), Tip("TipTop"));

			Assert.StartsWith("block|The header\nThe text of the tip.\nThe footer|", (string)r[0]);
			int[] tip = Box(r[0], 2), label = Box(r[0], 3);
			// The popup starts 12 px right of the label's right edge and 4 px below its top.
			Assert.Equal(label[2] + 12, tip[0]);
			Assert.Equal(label[1] + 4, tip[1]);
			Assert.Equal(260 + 2, tip[2] - tip[0]); // and a 1px border on each side
			Assert.Equal("rgb(128, 128, 128) 3px 3px 4px 0px|700", r[1]);
			// After the mouse moves to (5, 600) and 600 ms pass, the tip is hidden again.
			Assert.StartsWith("none|", (string)r[2]);

			// TipClick stays hidden on hover. A click shows it with its top at the label's bottom,
			// and it stays shown after the mouse leaves.
			Assert.StartsWith("none|", (string)r[3]);
			Assert.StartsWith("block|Shown on click.|", (string)r[4]);
			Assert.Equal(Box(r[4], 3)[3], Box(r[4], 2)[1]);
			// A click elsewhere on the page hides it.
			Assert.StartsWith("none|", (string)r[5]);
			// TipTop's bottom edge meets the label's top, so it shows above the label.
			Assert.Equal(Box(r[6], 3)[1], Box(r[6], 2)[3]);
		}

		[Fact]
		public void HelpFileTextComesInTheRequestsCultureThroughTheCallback()
		{
			// The served page does not contain TipXml's text, so the text has to come through the
			// callback.
			Assert.DoesNotContain("Welcome</b> from", _Site.Get("ToolTip.aspx"));

			object[] german = Run("de-DE", Eval("document.getElementById('TipXml_tiptext').innerHTML"),
				Step("hover", "#TipXml"), Step("wait", 600), Eval("document.getElementById('TipXml_tiptext').innerHTML"));
			// Empty before the hover, then filled with the German entry.
			Assert.Equal("", german[0]);
			Assert.Equal("<img src=\"/help/info.png\" alt=\"info\"> <b>Willkommen</b> aus der Hilfedatei.", german[1]);

			// The mouse leaves before the answer comes: the answer fills the tip but does not show it.
			object[] english = Run("en-US",
				Eval("al_ToolTip_MouseOverHandler('TipXml', true); al_ToolTip_MouseOutHandler('TipXml', null, true)"), Step("wait", 600), Tip("TipXml"),
				Step("hover", "#TipXml"), Step("wait", 200), Tip("TipXml"),
				Eval("document.querySelector('#TipXmlInPage_tiptext img').src"));
			// Over and out are called before the answer arrives: after 600 ms the text is filled
			// in, but the display is still none. A real hover then shows it.
			Assert.StartsWith("none| Welcome from the help file.|", (string)english[1]);
			Assert.StartsWith("block| Welcome from the help file.|", (string)english[2]);
			// Width 220 plus the 1 px border on each side.
			Assert.Equal(220 + 2, Box(english[2], 2)[2] - Box(english[2], 2)[0]);
			// Without AJAX the page holds the text, its image at the help file's folder.
			Assert.Equal(_Site.BaseUrl + "help/info.png", english[3]);

			// A hand-written help file whose first tooltip has no size: the size comes from the tooltip of the key.
			string page = _TestSite.Get("Tip.aspx");
			// tests/site's Tip.aspx is checked as page text, since the sizes are written as script
			// assignments.
			Assert.Contains("al_ToolTip_Tip.tipHeight = 180;", page);
			Assert.Contains("al_ToolTip_Tip.tipWidth = 210;", page);
		}

		[Fact]
		public void WindowShowsItsTextOrTheCulturesPage()
		{
			object[] r = Run("en-US", Step("clickPopup", "#TipWindow"), Step("wait", 600),
				Eval("document.title + '|' + document.body.innerText + '|' + getComputedStyle(document.body).backgroundColor"));
			Assert.Equal("Window title|Window header\nWindow text.|rgb(244, 248, 255)", r[0]);

			// A German request gets help/de/about.htm, and a French one the default_culture
			// folder.
			Assert.Equal("/help/de/about.htm|Über diese Seite.", Run("de-DE", Step("clickPopup", "#TipPage"), Eval("location.pathname + '|' + document.body.innerText"))[0]);
			Assert.Equal("/help/default_culture/about.htm", Run("fr-FR", Step("clickPopup", "#TipPage"), Eval("location.pathname"))[0]);
		}

		[Fact]
		public void AssociatedControlShowsTheTipOnFocusAndF1()
		{
			// F1 with the focus in the box and the tip hidden; a click into the box keeps the tip that its focus shows.
			object[] r = Run("en-US",
				Step("click", "#Name"), Step("wait", 400), Tip("TipName"),
				Step("mouse", 5, 600), Step("wait", 600), Tip("TipName"),
				Step("press", "#Name", "F1"), Step("wait", 300), Tip("TipName"),
				Step("press", "#Name", "Tab"), Step("wait", 600), Tip("TipName"),
				Step("click", "#Name"), Step("wait", 400), Tip("TipName"));
			// A click focuses the box and shows the tip. Moving the mouse away hides it, F1 shows
			// it again, Tab moves the focus and hides it, and a click back shows it.
			Assert.StartsWith("block|Type your name.|", (string)r[0]);
			Assert.StartsWith("none|", (string)r[1]);
			Assert.StartsWith("block|", (string)r[2]);
			Assert.StartsWith("none|", (string)r[3]);
			Assert.StartsWith("block|", (string)r[4]);
		}

		[Fact]
		public void DataBindingFillsTheTipFromTheMatchingRow()
		{
			object[] r = Run("en-US", Step("hover", "#TipData"), Step("wait", 600), Tip("TipData"));
			Assert.StartsWith("block|Row B\nText of row B|", (string)r[0]);
			// Width 320 plus two border pixels.
			Assert.Equal(320 + 2, Box(r[0], 2)[2] - Box(r[0], 2)[0]);
		}

		[Fact]
		public void GradientIsServedByThePageOrSentAsIEsFilter()
		{
			object[] r = Run("en-US", Eval("document.getElementById('TipGradient_tip').style.backgroundImage"));
			// Removes the url("/ prefix and the closing quote and parenthesis, leaving a URL
			// relative to the site.
			string url = ((string)r[0]).Replace("url(\"/", "").TrimEnd(')', '"');
			Assert.Equal("ToolTip.aspx?ValtaNo_ToolTip=TipGradient&al_gradient_from=FFFFFF&al_gradient_to=B0C4DE", url);
			using (WebClient client = new WebClient())
			using (Bitmap png = new Bitmap(new MemoryStream(client.DownloadData(_Site.BaseUrl + url))))
				Assert.Equal(Color.FromArgb(0xB0, 0xC4, 0xDE).ToArgb(), png.GetPixel(0, png.Height - 1).ToArgb());

			using (WebClient ie = new WebClient())
			{
				// With an old IE user agent, the page writes the gradient as a filter style
				// instead of an image URL.
				ie.Headers[HttpRequestHeader.UserAgent] = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1)";
				Assert.Contains("al_ToolTip_TipGradient.toolTipStyle = \"filter: progid:DXImageTransform.Microsoft.Gradient(GradientType=0, StartColorStr=#FFFFFF, EndColorStr=#B0C4DE);\";", ie.DownloadString(_Site.BaseUrl + "ToolTip.aspx"));
			}
		}

		[Fact]
		public void ClientEventsRun()
		{
			object[] r = Run("en-US", Step("click", "#TipPopup"), Step("wait", 200), Step("mouse", 5, 600), Step("wait", 600),
				Eval("document.getElementById('log').innerHTML"));
			// Playwright moves the mouse onto the label before it clicks: the tip shows on mouse over.
			Assert.Equal("show TipPopup;click;hide;", r[0]);
		}

		[Fact]
		public void StyleSettingsSurviveAPostBack()
		{
			object[] r = Run("en-US", Step("click", "#StyleButton"), Step("wait", 600), Step("click", "#PostButton"), Step("wait", 600),
				Step("hover", "#TipPopup"), Step("wait", 200),
				Eval("getComputedStyle(document.getElementById('TipPopup_tip')).backgroundColor + '|' + document.getElementById('TipPopup_tip').style.width"));
			// The changes made by the style button must still apply after a full postback, seen in
			// the computed color and the inline width.
			Assert.Equal("rgb(144, 238, 144)|300px", r[0]);
		}

		[Fact]
		public void PageWithAScriptManagerShowsTipsAlsoAfterAPartialUpdate()
		{
			object[] r = Browser.Run(_Site.BaseUrl + "ToolTipAjax.aspx", "en-US",
				Step("hover", "#TipOutside"), Step("wait", 600), Eval("document.getElementById('TipOutside_tip').innerText + '|' + document.title"),
				Step("click", "#CountButton"), Step("wait", 1500),
				Step("hover", "#TipPanel"), Step("wait", 300),
				Eval("document.getElementById('Counter').innerText + '|' + document.getElementById('TipPanel_tip').innerText + '|' + document.querySelectorAll('[id=TipPanel_tip]').length"));
			Assert.Equal("Outside the panel.|shown TipOutside", r[0]);
			// The counter is 1 after one partial update, the panel's tip has the updated text, and
			// only one element has the tip's id.
			Assert.Equal("1|Updated 1 times.|1", r[1]);
		}

		[Fact]
		public void LicenceIsValidatedOnConstructionAsTrial()
		{
			// License is a non-public instance field, read by reflection from a newly constructed
			// control.
			object licence = typeof(global::ValtaNo.WebControls.ToolTip).GetField("License", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new global::ValtaNo.WebControls.ToolTip());
			Assert.True(((global::VelroRio.Licensing.ADLicense)licence).IsTrial);
		}
	}
}
