using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Sites share Mono's compilation folder, and WinForms wants one thread: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Serves a site folder through example/site/run (nginx + fastcgi-mono-server4 on 127.0.0.1) for
	/// the tests of one class, and stops it afterwards.
	/// </summary>
	public class SiteFixture : IDisposable
	{
		public static readonly string Root = FindRoot();
		private readonly Process _Server;
		public readonly string BaseUrl;

		public SiteFixture() : this(Path.Combine(Root, "tests", "site")) { }

		protected SiteFixture(string siteFolder)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";

			ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "example", "site", "run") + "\" " + port + " \"" + siteFolder + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			_Server = Process.Start(info);

			// The first request compiles the site; it may take a while.
			for (int i = 0; i < 120; i++)
			{
				try
				{
					Get("Web.config.missing");
					return;
				}
				catch (WebException e)
				{
					// nginx answers 502 until fastcgi-mono-server4 listens.
					if (e.Response != null && ((HttpWebResponse)e.Response).StatusCode != HttpStatusCode.BadGateway) return;
				}
				Thread.Sleep(500);
			}
			throw new TimeoutException("The site did not answer on " + BaseUrl);
		}

		public string Get(string path)
		{
			using (WebClient client = new WebClient())
				return client.DownloadString(BaseUrl + path);
		}

		public void Dispose()
		{
			// The script stops nginx and fastcgi-mono-server4 on TERM.
			ProcessStartInfo kill = new ProcessStartInfo("kill", "-TERM " + _Server.Id);
			kill.UseShellExecute = false;
			Process.Start(kill).WaitForExit();
			_Server.WaitForExit(10000);
		}

		private static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "ValtaNo.sln")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return dir;
		}
	}
}

namespace Tests
{
	/// <summary>
	/// The example site, example/site, as a user starts it.
	/// </summary>
	public class ExampleSiteFixture : SiteFixture
	{
		public ExampleSiteFixture() : base(System.IO.Path.Combine(Root, "example", "site")) { }
	}
}
