/*
 * Moves expense images between disk and memory. GetLocalImageStream reads a cached {guid}.jpg from
 * the app data folder into a memory stream. DownloadImageStreamToDevice rewinds a stream and
 * writes it to a path.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.IO;


namespace CALBETOR.Mobile.FL.Android.Shared.Utils
{
	public static class ExpenseImageUtils
	{
		public static Stream GetLocalImageStream(TimecardImage timecardImage)
		{
			string fullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), timecardImage.TimecardImageGuid.ToString() + ".jpg");
			Stream memoryStream = new MemoryStream();

			if (File.Exists(fullPath))
			{
				using (Stream fileStream = File.Open(fullPath, FileMode.Open))
				{
					fileStream.CopyTo(memoryStream);
				}

				// The stream is left positioned at its end after the copy, so readers must rewind
				// it first, as DownloadImageStreamToDevice does.
				return memoryStream;
			}

			return null;
		}

		public static bool DownloadImageStreamToDevice(Stream imageStream, string path)
		{
			bool success = false;

			try
			{
				using (var fileStream = new FileStream(path, FileMode.Create))
				{
					imageStream.Position = 0;
					imageStream.CopyTo(fileStream);
				}

				success = true;
			}
			catch (Exception)
			{ }

			return success;
		}
	}
}
