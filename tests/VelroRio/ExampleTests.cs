/*
 * Checks the example site's thumbnail feature end to end. The page reports a 200x100 sample and a
 * 64x32 thumbnail, and the handler serves a 32x16 image for size 32, so thumbnails keep the 2:1
 * aspect.
 */
using System.Drawing;
using System.IO;
using System.Net;
using Xunit;

namespace Tests.VelroRio
{
	public class ExampleTests : IClassFixture<ExampleSiteFixture>
	{
		private readonly ExampleSiteFixture _Site;

		public ExampleTests(ExampleSiteFixture site)
		{
			_Site = site;
		}

		[Fact]
		public void ThumbnailIsComputedAndServed()
		{
			string page = _Site.Get("");
			Assert.Contains("Sample image: 200x100", page);
			Assert.Contains("<span id=\"thumb64\">64x32</span>", page);

			using (WebClient client = new WebClient())
			using (Image thumb = Image.FromStream(new MemoryStream(client.DownloadData(_Site.BaseUrl + "Thumbnail.ashx?size=32"))))
				Assert.Equal(new Size(32, 16), thumb.Size);
		}
	}
}
