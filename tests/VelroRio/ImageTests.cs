/*
 * Tests for the drawing image wrapper: reading from a file, resizing within a bound, drawing a
 * watermark, saving inside a folder, and sending a TIFF through an HTTP response. Encode makes
 * solid-color images in any format, both for these tests and for the upload test in WebTests.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using Xunit;
using VImage = VelroRio.Drawing.Image;

namespace Tests.VelroRio
{
	public class ImageTests
	{
		internal static byte[] Encode(int width, int height, ImageFormat format, Color color)
		{
			using (Bitmap bitmap = new Bitmap(width, height))
			using (MemoryStream stream = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(color);
				bitmap.Save(stream, format);
				return stream.ToArray();
			}
		}

		private static string TempFolder()
		{
			// The trailing separator lets callers append file names directly.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(folder);
			return folder;
		}

		[Fact]
		public void FileIsReadResizedWatermarkedAndSavedInsideItsFolder()
		{
			string folder = TempFolder();
			File.WriteAllBytes(folder + "photo.png", Encode(800, 600, ImageFormat.Png, Color.Red));

			VImage image = VImage.GetFromFile(folder + "photo.png");
			Assert.Equal("image/png", image.ContentType);
			Assert.Equal("800x600", image.GetSize());
			// The scale is the smaller of 200/300 and 200/600, which is one third, so 300x600
			// becomes 100x200.
			Assert.Equal(new Size(100, 200), VImage.GetThumbSize(new Size(200, 200), new Size(300, 600)));

			image.Resize(new Size(200, 200));
			// 800x600 scaled by 200/800 gives 200x150, so the aspect ratio is kept.
			Assert.Equal("200x150", image.GetSize());
			Assert.Equal(new Size(200, 150), image.DrawingImage.Size);

			using (Bitmap mark = new Bitmap(10, 10))
			{
				using (Graphics g = Graphics.FromImage(mark))
					g.Clear(Color.Blue);
				image.DrawWatermarkInRightBottomCorner(mark);
			}
			using (Bitmap result = new Bitmap(image.DrawingImage))
			{
				// The 10x10 mark covers x 190 to 199 and y 140 to 149, so this pixel lies inside
				// it while the top-left corner stays red.
				Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(195, 145).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), result.GetPixel(5, 5).ToArgb());
			}

			// The extension comes from the content type, and the file holds exactly the bytes of
			// Binary.
			image.Save(folder, "thumb");
			Assert.Equal(image.Binary, File.ReadAllBytes(folder + "thumb.png"));
			// A name that climbs out of the folder is rejected.
			Assert.Throws<ArgumentException>(() => image.Save(folder, "../outside"));
			Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(folder.TrimEnd('/')), "outside.png")));
		}

		[Fact]
		public void TiffIsSentAsJpeg()
		{
			MemoryStream output = new MemoryStream();
			HttpResponse response = new HttpResponse(new StreamWriter(output));
			HttpContext.Current = new HttpContext(new HttpRequest("a.ashx", "http://localhost/a.ashx", ""), response);
			try
			{
				new VImage("image/tiff", Encode(4, 4, ImageFormat.Tiff, Color.Green)).Response();
				Assert.Equal("image/jpeg", response.ContentType);
			}
			finally
			{
				// Cleared so the context set above does not reach other tests.
				HttpContext.Current = null;
			}
		}
	}
}
