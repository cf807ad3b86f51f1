/*
 * Tests that run against the test site served by SiteFixture, plus some that build an HttpContext
 * in memory. They cover the scripts and frame a page registers, reading an uploaded file, browser
 * detection, exception messages with and without a request, and mail sent to a local SMTP listener
 * that records the conversation.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using VelroRio.Web;
using Xunit;

namespace Tests.VelroRio
{
	public class WebTests : IClassFixture<SiteFixture>
	{
		private readonly SiteFixture _Site;

		public WebTests(SiteFixture site)
		{
			_Site = site;
		}

		[Fact]
		public void ControlScriptsAreRegisteredInOrderAndServed()
		{
			string page = _Site.Get("Scripts.aspx");

			// Exactly two includes are expected, in registration order: the general script first,
			// then the popup script.
			MatchCollection includes = Regex.Matches(page, "<script src=\"(/WebResource.axd[^\"]*)\"");
			Assert.Equal(2, includes.Count);
			// The src is HTML-encoded in the page and starts with a slash, while Get takes a path
			// relative to the site base.
			string general = _Site.Get(HttpUtility.HtmlDecode(includes[0].Groups[1].Value).TrimStart('/'));
			Assert.Contains("function al_addEvent", general);
			Assert.Contains("function al_ShowPopUp", _Site.Get(HttpUtility.HtmlDecode(includes[1].Groups[1].Value).TrimStart('/')));

			Match frame = Regex.Match(page, "<iframe id=\"al_ContextHTML_Layer_Frame\" src=\"/([^\"]*)\"");
			Assert.True(frame.Success);
			Assert.Contains("<body></body>", _Site.Get(HttpUtility.HtmlDecode(frame.Groups[1].Value)));

			Assert.Contains("function initPage(){};", page);
			// The resize setup runs before initPage is hooked to the window's load event.
			Assert.Contains("al_InitResizeForm();al_addEvent(window, 'load', initPage);", page);
			Assert.Contains(">/images/a.gif</span>", page);
			Assert.Contains("function alp_Label_onClick_Label1(event, args)", page);
		}

		[Fact]
		public void PostedFileIsRead()
		{
			string file = Path.GetTempFileName();
			File.WriteAllBytes(file, ImageTests.Encode(30, 20, ImageFormat.Gif, Color.Red));
			using (WebClient client = new WebClient())
			{
				string answer = System.Text.Encoding.UTF8.GetString(client.UploadFile(_Site.BaseUrl + "Upload.ashx", file));
				// The handler answers with the posted content type, the image size and the byte
				// length; WebClient posts the file part as application/octet-stream.
				Assert.Equal("application/octet-stream 30x20 " + new FileInfo(file).Length, answer);
			}
		}

		[Fact]
		public void BrowserIsTold()
		{
			HttpContext.Current = NewContext("IE");
			try
			{
				Assert.True(BrowserUtil.IsIE);
				Assert.False(BrowserUtil.IsDownLevel);
				HttpContext.Current = NewContext("Firefox");
				Assert.True(BrowserUtil.IsMozilla);
				// Firefox is recognised as Mozilla and counts as downlevel, unlike IE.
				Assert.True(BrowserUtil.IsDownLevel);
				Assert.False(BrowserUtil.IsOpera);
			}
			finally
			{
				HttpContext.Current = null;
			}
		}

		private static HttpContext NewContext(string browser)
		{
			HttpContext context = new HttpContext(new HttpRequest("a.aspx", "http://localhost/a.aspx?q=1", "q=1"), new HttpResponse(new StringWriter()));
			// Only the browser capability is filled in. The query string gives the request URL its
			// ?q=1.
			context.Request.Browser = new HttpBrowserCapabilities { Capabilities = new Hashtable { { "browser", browser } } };
			return context;
		}

		[Fact]
		public void ExceptionMessageCarriesTheRequest()
		{
			// Outside a request, the message opens with the text and then a dashed separator block
			// before the details.
			Assert.StartsWith("boom\r\n---------------------------- \r\n \r\n--------------\r\nMessage: boom", new global::VelroRio.Web.WebException("boom").Message);
			// Outside a request, as in a background job, the wrapped exception is still told.
			Assert.Contains("InnerException: \r\nMessage: inner", global::VelroRio.Web.WebException.GetMessage(new InvalidOperationException("inner")));

			HttpContext.Current = NewContext("IE");
			try
			{
				string message = global::VelroRio.Web.WebException.GetMessage(new InvalidOperationException("inner"));
				Assert.Contains("Url: http://localhost/a.aspx?q=1", message);
				Assert.Contains("InnerException: \r\nMessage: inner", message);
				// Inside a request, the URL is included and the dashed line is absent.
				Assert.DoesNotContain("----------------------------", message);
			}
			finally
			{
				HttpContext.Current = null;
			}
		}

		[Fact]
		public void MailGoesThroughTheApplicationsMailSettings()
		{
			// tests/site/Web.config names an SMTP server on 127.0.0.1:2525; this one keeps what it gets.
			TcpListener smtp = new TcpListener(IPAddress.Loopback, 2525);
			smtp.Start();
			StringBuilder received = new StringBuilder();
			// A minimal SMTP server for one connection. It greets with 220, answers each command
			// with 250 and DATA with 354, takes the body silently up to the lone dot, then replies
			// 221 to QUIT and stops.
			Task server = Task.Run(() =>
			{
				using (TcpClient client = smtp.AcceptTcpClient())
				using (StreamReader reader = new StreamReader(client.GetStream()))
				using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
				{
					writer.WriteLine("220 localhost");
					bool data = false;
					for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
					{
						received.AppendLine(line);
						// After DATA only the terminating dot gets a reply, and the dot clears
						// data because it does not start with DATA.
						if (data && line != ".") continue;
						data = line.StartsWith("DATA");
						writer.WriteLine(data ? "354 go on" : line.StartsWith("QUIT") ? "221 bye" : "250 OK");
						if (line.StartsWith("QUIT")) break;
					}
				}
			});
			try
			{
				Assert.Equal("sent", _Site.Get("Mail.ashx?to=a@example.com;b@example.com&subject=Subject%201"));
				// Waiting on the task also makes its writes to received visible before they are
				// read below.
				Assert.True(server.Wait(10000));
			}
			finally
			{
				// Stopping the listener frees the port even when the request fails.
				smtp.Stop();
			}

			string mail = received.ToString();
			// Each address in the semicolon-separated list becomes its own recipient.
			Assert.Contains("RCPT TO:<a@example.com>", mail);
			Assert.Contains("RCPT TO:<b@example.com>", mail);
			Assert.Contains("Subject: Subject 1", mail);
			Assert.Contains("text/html", mail);
		}

		[Fact]
		public void EmptyImageIsSentAsDot()
		{
			using (WebClient client = new WebClient())
			using (Image dot = Image.FromStream(new MemoryStream(client.DownloadData(_Site.BaseUrl + "Dot.ashx"))))
			{
				Assert.Equal("image/png", client.ResponseHeaders["Content-Type"]);
				Assert.Equal(new Size(1, 1), dot.Size);
			}
		}
	}
}
