/*
 * Loads, sizes, rotates and encodes Android bitmaps, and saves files for the user. Sizing takes
 * two passes. A bounds-only decode (InJustDecodeBounds true) fills OutWidth and OutHeight without
 * pixel memory, and a sample size is chosen from those. The same options, with InJustDecodeBounds
 * false, then decode the shrunken bitmap. CompressImageBytesAsync runs this chain for a content
 * URI, corrects rotation from EXIF, and encodes JPEG bytes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Graphics.Drawable;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using System.IO;
using System.Threading.Tasks;


namespace CALBETOR.Mobile.FL.Android.Shared.Utils
{
	public static class ImageUtils
	{
		/// <summary>
		/// The returned options carry the image size in OutWidth and OutHeight, and no bitmap is
		/// kept; pass them to LoadScaledDownBitmapForDisplayAsync.
		/// </summary>
		public static async Task<BitmapFactory.Options> GetBitmapOptionsOfImageAsync(byte[] byteArray)
		{
			BitmapFactory.Options options = new BitmapFactory.Options();
			options.InJustDecodeBounds = true;

			await BitmapFactory.DecodeByteArrayAsync(byteArray, 0, byteArray.Length, options);

			var imageHeight = options.OutHeight;
			var imageWidth = options.OutWidth;

			return options;
		}

		public static BitmapFactory.Options GetBitmapOptionsOfImage(byte[] byteArray)
		{
			BitmapFactory.Options options = new BitmapFactory.Options();
			options.InJustDecodeBounds = true;
			BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);

			var imageHeight = options.OutHeight;
			var imageWidth = options.OutWidth;

			return options;
		}

		/// <summary>
		/// The bounds-only decode yields a null bitmap, which the using block tolerates; only the
		/// returned options carry the size.
		/// </summary>
		public static async Task<BitmapFactory.Options> GetBitmapOptionsOfImageFromURIAsync(global::Android.Net.Uri uri)
		{
			BitmapFactory.Options options = new BitmapFactory.Options();
			options.InJustDecodeBounds = true;

			using (var stream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri))

			using (Bitmap bmp = await BitmapFactory.DecodeStreamAsync(stream, null, options))
			{
				var imageHeight = options.OutHeight;
				var imageWidth = options.OutWidth;

				return options;
			}
		}

		/// <summary>
		/// Doubles the sample size while the halved image still leaves both sides above the
		/// request. Example: 4000x3000 with 1000x1000 requested gives halves of 2000 and 1500. At 1
		/// both exceed 1000, so it becomes 2; 2000/2 = 1000 is not above 1000, so 2 is returned and
		/// decoding gives 2000x1500. An image already within bounds returns 1.
		/// </summary>
		public static int CalculateInSampleSize(
		BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			// Raw height and width of image
			float height = options.OutHeight;
			float width = options.OutWidth;
			double inSampleSize = 1D;

			if (height > reqHeight || width > reqWidth)
			{
				int halfHeight = (int)(height / 2);
				int halfWidth = (int)(width / 2);

				// Calculate the largest inSampleSize value that is a power of 2 and keeps both
				// height and width larger than the requested height and width.
				while ((halfHeight / inSampleSize) > reqHeight
					&& (halfWidth / inSampleSize) > reqWidth)
				{
					inSampleSize *= 2;
				}
			}

			return (int)inSampleSize;
		}

		/// <summary>
		/// Expects options from a bounds-only decode of the same bytes, and changes that object by
		/// overwriting InSampleSize and clearing InJustDecodeBounds.
		/// </summary>
		public static async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(byte[] byteArray, BitmapFactory.Options options,
			   int reqWidth, int reqHeight)
		{
			// Calculate inSampleSize
			options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;

			return await BitmapFactory.DecodeByteArrayAsync(byteArray, 0, byteArray.Length, options);
		}

		public static Bitmap LoadScaledDownBitmapForDisplay(byte[] byteArray, BitmapFactory.Options options,
			   int reqWidth, int reqHeight)
		{
			// Calculate inSampleSize
			options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;

			return BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
		}

		/// <summary>
		/// Scales by DensityDpi over the 160 dpi baseline and rounds to nearest: 16 dp at 480 dpi
		/// is 16 × 3 = 48 px.
		/// </summary>
		public static int ConvertDpToPixel(double dp)
		{
			DisplayMetrics metrics = global::Android.Content.Res.Resources.System.DisplayMetrics;
			return (int)Math.Round(dp * ((int)metrics.DensityDpi / 160d));
		}

		/// <summary>
		/// Writes the bytes into the public Downloads folder, replacing any file of that name, and
		/// registers the file as a completed, visible download. Returns its content URI, or null
		/// when the data is null or empty, no MIME type is found, registration gives no positive
		/// id, or any step throws.
		/// </summary>
		public static async Task<global::Android.Net.Uri> DownloadFileAsync(Context context, string fileName, byte[] fileData, string fileDescription)
		{
			global::Android.Net.Uri contentUri = null;

			try
			{
				if (fileData != null && fileData.Length > 0)
				{
					var externalPath = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads);
					string filePath = System.IO.Path.Combine(externalPath, fileName);

					using (var downloadManager = DownloadManager.FromContext(context))
					using (var fileStream = File.Create(filePath))
					{
						await fileStream.WriteAsync(fileData, 0, fileData.Length);
						var mimeType = ImageUtils.GetMimeType(filePath);

						if (!string.IsNullOrEmpty(mimeType))
						{
							var downloadId = downloadManager.AddCompletedDownload(fileName, string.IsNullOrWhiteSpace(fileDescription) ? fileName : fileDescription, true, mimeType, filePath, fileData.Length, true);

							if (downloadId > 0)
							{
								contentUri = downloadManager.GetUriForDownloadedFile(downloadId);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				var eMessage = ex.GetBaseException().Message;
			}

			return contentUri;
		}

		/// <summary>
		/// Downsamples an image to at most maxImagePixels pixels and returns it as JPEG bytes.
		/// </summary>
		/// <param name="uri">URI.</param>
		/// <param name="maxImagePixels">Max image size in pixels (e.g. 4000000 = 4 megapixels).</param>
		public static async Task<byte[]> CompressImageBytesAsync(global::Android.Net.Uri uri, int maxImagePixels = 4000000)
		{
			BitmapFactory.Options options = new BitmapFactory.Options();

			// Decode image size only without getting everything into memory
			options = await GetBitmapOptionsOfImageFromURIAsync(uri);
			// The sample size comes from a pixel budget, not a target width and height, and the
			// bounds-pass options object is reused for the full decode.
			options.InSampleSize = CalculateInSampleSizeFromMaxSize(options, maxImagePixels);
			options.InJustDecodeBounds = false;

			// Calc image to largest size that can be loaded into memory (default(1) = full size image)
			return await CompressImageFileAsync(options, uri);
		}

		/// <summary>
		/// Needs InJustDecodeBounds false; otherwise the decode gives no bitmap and null is
		/// returned. The URI is opened here and again inside RotateImageIfRequired.
		/// </summary>
		public async static Task<byte[]> CompressImageFileAsync(BitmapFactory.Options options, global::Android.Net.Uri uri)
		{
			using (var stream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri))
			{
				var bmp = await BitmapFactory.DecodeStreamAsync(stream, null, options);
				if (bmp == null) return null;
				bmp = RotateImageIfRequired(global::Android.App.Application.Context, bmp, uri);
				// The JPEG is written at quality 100, not at CompressBitmapAsync's default of 25.
				return await CompressBitmapAsync(bmp, 100);
			}
		}

		/// <summary>
		/// Raises the sample size by one until the pixel count divided by its square fits the
		/// budget. Example: 4000x3000 is 12,000,000 pixels; with a budget of 4,000,000, size 1
		/// fails and size 2 gives 3,000,000, so 2 is returned.
		/// </summary>
		private static int CalculateInSampleSizeFromMaxSize(BitmapFactory.Options options, int maxImagePixels, int inSampleSize = 1)
		{
			while ((options.OutWidth * options.OutHeight) * (1.0 / Math.Pow(inSampleSize, 2)) > maxImagePixels)
			{
				inSampleSize += 1;
			}

			return inSampleSize;
		}

		/// <summary>
		/// Returns an empty string when no file exists. An unrecognized extension can give null, so
		/// callers test with IsNullOrEmpty.
		/// </summary>
		public static string GetMimeType(String fileName)
		{
			FileInfo file = new FileInfo(fileName);
			String mimeType = String.Empty;

			if (file.Exists)
			{
				string extension = MimeTypeMap.GetFileExtensionFromUrl(file.Extension.ToLower());
				mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
			}

			return mimeType;
		}

		public static string GetMimeType(Context context, global::Android.Net.Uri uri)
		{
			string result = String.Empty;

			if (context != null && uri != null)
			{
				result = context.ContentResolver.GetType(uri);
			}

			return result;
		}

		/// <summary>
		/// content: URIs get the extension for the resolver's MIME type; other schemes take it from
		/// the path text.
		/// </summary>
		public static string GetExtension(Context context, global::Android.Net.Uri uri)
		{
			string result = String.Empty;

			if (context != null && uri != null)
			{
				if (uri.Scheme.Equals("content"))
				{
					result = MimeTypeMap.Singleton.GetExtensionFromMimeType(context.ContentResolver.GetType(uri));
				}
				else
				{
					result = MimeTypeMap.GetFileExtensionFromUrl(uri.Path.ToString());
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the EXIF orientation from a fresh stream on the URI. For 90, 180 or 270 degrees it
		/// returns a rotated, filtered copy; otherwise the same bitmap instance comes back.
		/// </summary>
		public static Bitmap RotateImageIfRequired(Context context, Bitmap img, global::Android.Net.Uri selectedImage)
		{
			var inputStream = context.ContentResolver.OpenInputStream(selectedImage);
			if (img == null) return null;

			ExifInterface ei = new ExifInterface(inputStream);
			var orientation = ei.GetAttributeInt(ExifInterface.TagOrientation, (int)global::Android.Media.Orientation.Normal);
			var degrees = ExifToDegrees(orientation);

			if (degrees != 0)
			{
				using (Matrix matrix = new Matrix())
				{
					matrix.PreRotate(degrees);
					return Bitmap.CreateBitmap(img, 0, 0, img.Width, img.Height, matrix, true);
				}
			}

			return img;
		}

		/// <summary>
		/// Only the three pure rotation tags map to degrees; Normal, unknown and mirrored
		/// orientations all give 0, so no rotation is applied for them.
		/// </summary>
		public static int ExifToDegrees(int exifOrientation)
		{
			switch (exifOrientation)
			{
				case (int)global::Android.Media.Orientation.Rotate90: return 90;
				case (int)global::Android.Media.Orientation.Rotate180: return 180;
				case (int)global::Android.Media.Orientation.Rotate270: return 270;
				default: return 0;
			}
		}

		/// <summary>
		/// Mutates the compat wrapper, then applies the tint and intrinsic-size bounds to the
		/// drawable passed in; the wrapper is what is returned.
		/// </summary>
		public static Drawable SetColorToDrawable(this Drawable drawable, int color)
		{
			var result = DrawableCompat.Wrap(drawable);
			result.Mutate();
			DrawableCompat.SetTint(drawable, color);
			drawable.SetBounds(0, 0, drawable.IntrinsicWidth, drawable.IntrinsicHeight);

			return result;
		}

		/// <summary>
		/// Compress bitmap to bytes (use when device Xamarin.Android has issues compressing to a file)
		/// </summary>
		/// <param name="bmp">Bitmap</param>
		/// <param name="quality">quality between 0 and 100 (default = 25%)</param>
		public async static Task<byte[]> CompressBitmapAsync(Bitmap bmp, int quality = 25)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				await bmp.CompressAsync(Bitmap.CompressFormat.Jpeg, quality, stream);
				return stream.ToArray();
			}
		}


		/// <summary>
		/// Deletes every file directly in the app data folder, including the cached {guid}.jpg
		/// images read by GetLocalImageStream; subfolders are left alone.
		/// </summary>
		public static void DeleteTempImages()
		{
			var tempFileArray = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
			foreach (string tempFile in tempFileArray)
			{
				System.IO.File.Delete(tempFile);
			};
		}
	}
}
