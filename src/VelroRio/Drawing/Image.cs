using System.CodeDom;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System;
using System.Web.UI.WebControls;
using VelroRio.Data;
using System.Web;

namespace VelroRio.Drawing
{
	/// <summary>
	/// Image held as encoded bytes plus content type and size; every drawing access decodes Binary
	/// again.
	/// </summary>
	public class Image
	{
		public string ContentType;
		public byte[] Binary;
		public string ID;
		public string Description;
		public object Tag;
		public System.Drawing.Size Size;

		/// <summary>
		/// Each call gives a new stream with its own read position.
		/// </summary>
		public MemoryStream Stream
		{
			get 
			{
				return new MemoryStream(Binary);
			}
		}

		/// <summary>
		/// Throws when Binary is null or not a decodable image.
		/// </summary>
		public System.Drawing.Image DrawingImage
		{
			get
			{
				return System.Drawing.Image.FromStream(Stream);
			}
		}

		public bool IsEmpty
		{
			get 
			{
				if (Binary == null || Binary.Length == 0)
					return true;
				else
					return false;
			}
		}

		public Image()
		{
		}
		/// <summary>
		/// A null image, or any failure, leaves an empty object instead of throwing.
		/// </summary>
		public Image(System.Drawing.Image image)
		{ 
			try
			{
				// if there's no source to save, then get out of this procedure
				if (image == null) return;

				// declare variable as new memory stream
				MemoryStream ms = new MemoryStream();

				// save the stream from the binary file in to the memory stream
				// the image is in the file format based on its source
				image.Save(ms, image.RawFormat);

				// assign the memory stream to the image binary
				Binary = ms.ToArray();
				UpdateContentType();
				Size.Width = image.Size.Width;
				Size.Height = image.Size.Height;
			}
			catch 
			{
				
			}
		}

		public Image(string contentType)
		{
			ContentType = contentType;
		}

		public Image(string contentType, byte[] binary)
		{
			ContentType = contentType;
			Binary = binary;
		}

		public Image(string contentType, byte[] binary, int width, int height)
		{
			ContentType = contentType;
			Binary = binary;
			Size.Width = width; 
			Size.Height = height; 
		}

	
		public string GetSize()
		{
			return Size.Width.ToString() + "x" + Size.Height.ToString();
			
		}
		public string GetSize(string separator)
		{
			return Size.Width.ToString() + separator + Size.Height.ToString();
			
		}

		public void Response()
		{
			byte[] binary = null;
			string contentType = string.Empty;
			// Any type containing /tif is converted to JPEG before sending, because browsers do
			// not generally display TIFF.
			if (ContentType.Contains("/tif"))
			{
				contentType = "image/jpeg";
				binary = GetJpegImageFromBinary(Binary);
			}
			else
			{
				contentType = ContentType;
				binary = Binary;
			}

			HttpContext.Current.Response.ClearContent();
			HttpContext.Current.Response.ContentType = contentType;
			HttpContext.Current.Response.AddHeader("Accept-Ranges", "bytes");
			HttpContext.Current.Response.BinaryWrite(binary);
			// Response.End aborts the request thread, so nothing after this call runs.
			HttpContext.Current.Response.End();
		}

		public void ResponseImageOrDotImage()
		{
			// ResponseDotImage ends the response, so an empty image never reaches Response().
			if (IsEmpty)
				ResponseDotImage();

			if (string.IsNullOrEmpty(ContentType))
				UpdateContentType();

			Response();
		}

		public void Resize(System.Drawing.Size maxSize)
		{
			// GetThumbSize reloads Size from the bytes first, so a stale Size does not matter
			// here.
			System.Drawing.Size thumb = GetThumbSize(maxSize);
			
			// Images already within the limit keep their original bytes.
			if (Size.Width <= thumb.Width && Size.Height <= thumb.Height)
				return;

			System.Drawing.Image image = DrawingImage;

			System.Drawing.Image thumbnail = image.GetThumbnailImage(thumb.Width, thumb.Height, null, IntPtr.Zero);

			// Сформировать binary массив для записи в db
			MemoryStream stream = new MemoryStream();
			// Saved in the source format so that ContentType stays correct.
			thumbnail.Save(stream, image.RawFormat);
			Binary = stream.ToArray();
			Size.Width = thumbnail.Size.Width;
			Size.Height = thumbnail.Size.Height;
			thumbnail.Dispose();
			image.Dispose();

		}


		public System.Drawing.Size GetThumbSize(System.Drawing.Size maxThumbSize)
		{
			if (Binary != null)
				InitSize();

			return GetThumbSize(maxThumbSize, Size);
		}
		
		public void InitSize()
		{
			System.Drawing.Image image = DrawingImage;
			Size.Width = image.Size.Width;
			Size.Height = image.Size.Height;
			image.Dispose();
		} 

		public Image CreateIcon(System.Drawing.Size size)
		{
			VelroRio.Drawing.Image icon = new VelroRio.Drawing.Image(ContentType, Binary);
			icon.Resize(size);
			return icon;
		}

		private void UpdateContentType()
		{
			System.Drawing.Image image = DrawingImage;
			ContentType = Image.GetContentType(image);
			image.Dispose();
		}

		
		public void DrawWatermarkInRightBottomCorner(System.Drawing.Bitmap bmp)
		{
			InitSize();
			// Gives a negative x or y when the watermark is larger than the image, and the
			// watermark is then drawn clipped.
			int x = this.Size.Width - bmp.Size.Width;
			int y = this.Size.Height - bmp.Size.Height;
			
			DrawWatermark(bmp, x,  y);
		}
		
		public void DrawWatermark(System.Drawing.Bitmap bmp, int x, int y)
		{
			System.Drawing.Image image = DrawingImage;

			ImageFormat format = image.RawFormat;
			
			// Graphics.FromImage throws for indexed pixel formats, which decoded GIFs usually
			// have.
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
			g.DrawImageUnscaled(bmp, x, y);
			g.Dispose();

			// Сформировать binary массив для записи в db
			MemoryStream stream = new MemoryStream();
			image.Save(stream, format);
			image.Dispose();

			Binary = stream.ToArray();
		}

		public void SaveOnServer(string pathToFolder, string fileName)
		{
			Save(HttpContext.Current.Server.MapPath(pathToFolder), fileName);
		}
		
		public void Save(string pathToFolder, string fileName)
		{
			// The extension comes from the content type: image/jpeg and image/pjpeg both give
			// jpeg, image/png gives png.
			string imageExtension = ContentType.Replace("image/pjpeg", "image/jpeg").Replace("image/", "");
			// The name is appended directly, so pathToFolder needs a trailing separator.
			string pathToFile = pathToFolder + fileName + "." + imageExtension;

			// Rejects names such as ..\x that resolve outside the folder.
			if (!IsInsideFolder(pathToFolder, pathToFile))
				throw new ArgumentException("The file name or content type leads outside the target folder.", "fileName");
			
			using (FileStream stream = new FileStream(pathToFile, FileMode.Create, FileAccess.Write))
			{
				// Writing the data to the file, then close it for the web server
				stream.Write(Binary, 0, Binary.Length);
				stream.Close();
			}

		}

		private static bool IsInsideFolder(string pathToFolder, string pathToFile)
		{
			// Without a trailing separator, the last segment is read as a file-name prefix, so
			// C:\img tests C:\imgphoto.jpeg against C:\.
			string folder = Path.GetFullPath(string.IsNullOrEmpty(pathToFolder) ? "." : pathToFolder);
			if (!string.IsNullOrEmpty(pathToFolder))
			{
				char last = pathToFolder[pathToFolder.Length - 1];
				if (last != Path.DirectorySeparatorChar && last != Path.AltDirectorySeparatorChar)
					folder = Path.GetDirectoryName(folder) ?? folder;
			}
			// The trailing separator keeps C:\img from also matching C:\img2.
			if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
				folder += Path.DirectorySeparatorChar;

			// Case-insensitive, matching Windows paths.
			return Path.GetFullPath(pathToFile).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
		}

		
		public static void ResponseDotImage()
		{
			// Sends a 1x1 transparent PNG and ends the response. 32bpp ARGB: Mono's GDI+ cannot
			// create 16bpp ARGB1555 bitmaps.
			using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format32bppArgb))
			{
				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, ImageFormat.Png);
				HttpContext.Current.Response.ContentType = "image/png";
				HttpContext.Current.Response.OutputStream.Write(stream.ToArray(), 0, (int) stream.Length);
				HttpContext.Current.Response.End();
			}
		}

		public static System.Drawing.Size GetThumbSize(System.Drawing.Size maxThumbSize, System.Drawing.Size imageSize)
		{
			// 800x600 with a limit of 200x200 gives 200x150, and 300x600 gives 100x200; the
			// division is integer, so the result truncates. The side that is the most over its
			// limit sets the scale: 300x300 with a limit of 200x400 gives 200x200.
			if (imageSize.Width > maxThumbSize.Width && imageSize.Width * maxThumbSize.Height >= imageSize.Height * maxThumbSize.Width)
				return new System.Drawing.Size(maxThumbSize.Width,
								Convert.ToInt32((imageSize.Height * maxThumbSize.Width) / imageSize.Width));
			if (imageSize.Height > maxThumbSize.Height)
				return new System.Drawing.Size(
								Convert.ToInt32((imageSize.Width * maxThumbSize.Height) / imageSize.Height),
								 maxThumbSize.Height);

			return imageSize;
		}

		public static Image GetFromFile(string path)
		{
			FileInfo fileInfo = new FileInfo(path);
			FileStream fileStream = fileInfo.OpenRead();

			// reserve empty space
			byte[] image = new Byte[fileStream.Length];

			// put the Filestream to the empty place
			fileStream.Read(image, 0, int.Parse(fileStream.Length.ToString()));
			fileStream.Close();

			Image returnImage = new Image();
			returnImage.Binary = image;
			// Content type and size come from the bytes, not from the file extension.
			returnImage.UpdateContentType();
			returnImage.InitSize();

			return returnImage;
		}

		public static Image GetFromPostedFile(System.Web.HttpPostedFile file)
		{
			// An empty file input gives an empty FileName and a null result.
			if (file.FileName == "") return null;

			Image returnImage = new Image();


			Stream myStream = file.InputStream;

			// Uses the content type the browser sent, not one detected from the bytes.
			returnImage.ContentType = file.ContentType;
			// reserve empty space
			byte[] image = new Byte[file.ContentLength];
			// put the Filestream to the empty place
			myStream.Read(image, 0, file.ContentLength);

			returnImage.Binary = image;

			// The stream was read to its end above, so it is rewound for decoding.
			myStream.Position = 0;
			System.Drawing.Image pic = System.Drawing.Image.FromStream(file.InputStream);
			returnImage.Size.Width = pic.Width;
			returnImage.Size.Height = pic.Height;
			pic.Dispose();

			return returnImage;
		}

		
		public static string GetContentType(System.Drawing.Image image)
		{
			string imageRawFormat = GetRawType(image);
			
			// Unknown formats give an empty content type rather than a guess.
			if (imageRawFormat == string.Empty) return string.Empty;

			return "image/" + imageRawFormat;
		}

		public static byte[] GetJpegImageFromBinary(byte[] binary)
		{
			if (binary == null)
				return null;

			MemoryStream ms = new MemoryStream(binary);
			System.Drawing.Image currentPicture = System.Drawing.Image.FromStream(ms); // on stream, we create an image

			MemoryStream newStream = new MemoryStream();
			currentPicture.Save(newStream, ImageFormat.Jpeg);
			currentPicture.Dispose();

			return newStream.ToArray();
		}

		public static string GetRawType(System.Drawing.Image image)
		{
			if (image.RawFormat.Guid == ImageFormat.Gif.Guid) return "gif";
			if (image.RawFormat.Guid == ImageFormat.Jpeg.Guid) return "jpeg";
			if (image.RawFormat.Guid == ImageFormat.Png.Guid) return "png";
			if (image.RawFormat.Guid == ImageFormat.Bmp.Guid) return "bmp";
			if (image.RawFormat.Guid == ImageFormat.Emf.Guid) return "emf";
			if (image.RawFormat.Guid == ImageFormat.Icon.Guid) return "icon";
			// In-memory bitmaps are reported as bmp.
			if (image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid) return "bmp";
			if (image.RawFormat.Guid == ImageFormat.Tiff.Guid) return "tiff";
			if (image.RawFormat.Guid == ImageFormat.Wmf.Guid) return "wmf";
			
			return string.Empty;
		}
	}
}
