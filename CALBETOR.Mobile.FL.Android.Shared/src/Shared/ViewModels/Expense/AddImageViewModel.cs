/*
 * Turns images picked through an Android intent into TimecardImage records backed by local files,
 * and keeps the list of images shown on the image screen. For each content URI it reads the MIME
 * type and display name, writes a 500×500 JPEG and a 60×60 thumbnail into the app data folder
 * under a fresh GUID, and points the record at the full-size file. CreateAzureImageList only
 * returns the new records. The caller adds them to the kept list with AddToImageList, and that
 * list is then read and trimmed by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class AddImageViewModel : ViewModel
    {
        private IExpenseService _expenseService;
        /// <summary>
        /// Starts empty rather than null, so the list methods below can use it directly.
        /// </summary>
        private List<TimecardImage> _tcImageList;
        
        public AddImageViewModel(IExpenseService expenseService)
        {
            _expenseService = expenseService;
            _tcImageList = new List<TimecardImage>();
        }

        public List<TimecardImage> GetImageList()
        {
            return _tcImageList;
        }

        public async Task<List<TimecardImage>> CreateAzureImageList(Context context, Intent data)
        {
            var imageObjectList = new List<TimecardImage>();

            // ClipData carries a multi-image selection and takes precedence; a single pick arrives
            // in Data instead, and with neither the result is empty. Images are processed one at a
            // time in selection order.
            if (data.ClipData != null)
            {
                for (var i = 0; i < data.ClipData.ItemCount; i++)
                {
                    imageObjectList.Add(await CreateTcImageObject(context, data.ClipData.GetItemAt(i).Uri));
                }
            }
            else if (data.Data != null)
            {
                imageObjectList.Add(await CreateTcImageObject(context, data.Data));
            }

            return imageObjectList;
        }

        public int GetImageListCount()
        {
            return _tcImageList?.Count() ?? 0;
        }
        
        public TimecardImage GetImageFromIndex(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException, and the same holds for
            // DeleteImageAtIndex.
            return _tcImageList[index];
        }
        
        public void AddToImageList(List<TimecardImage> newImages)
        {
            _tcImageList.AddRange(newImages);
        }

        public void DeleteImageAtIndex(int index)
        {
            _tcImageList.RemoveAt(index);
        }

        public async Task<TimecardImage> CreateTcImageObject(Context context, Uri uri)
        {
            return BuildTimecardImageFromUri(context, uri);
        }

        private TimecardImage BuildTimecardImageFromUri(Context context, Uri uri)
        {
            //Get MIME type
            var mimeType = context.ContentResolver.GetType(uri);

            //Get Name
            var cursor = context.ContentResolver.Query(uri, null, null, null);
            // Reads the display name from the first row of the resolver's query result for the
            // URI.
            var columnIndex = cursor.GetColumnIndex(MediaStore.MediaColumns.DisplayName);
            cursor.MoveToFirst();
            var name = cursor.GetString(columnIndex);

            //Get Guid and Save File to Local Storage
            var guid = Guid.NewGuid();
            // The same GUID names both files, <guid>.jpg and <guid>-thumb.jpg, so the thumbnail
            // path can be derived from the full-size one.
            var localPath = SaveCompressedToLocalStorage(context, uri, guid.ToString());
            SaveThumbToLocalStorage(context, uri, guid.ToString());
            
            //Build Object
            var imageObject = new TimecardImage();
            // Extension holds the MIME type from the resolver, such as image/jpeg, even though the
            // saved file is always written as .jpg.
            imageObject.Extension = mimeType;
            imageObject.TimecardImageGuid = guid;
            // Marked Local and not synced, so the save and upload steps treat it as a new image.
            imageObject.Status = (byte) TimecardImageStatus.Local;
            imageObject.CreateDate = DateTime.UtcNow;
            imageObject.DisplayName = name;
            imageObject.ImageUrl = localPath;
            imageObject.IsSynced = false;
            
            return imageObject;
        }

        private string SaveCompressedToLocalStorage(Context context, Uri uri, string fileName)
        {
            var originalBitmap = MediaStore.Images.Media.GetBitmap(context.ContentResolver, uri);
            Bitmap smallBitmap;

            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), fileName + ".jpg");
            
            //Check bitmap Orientation
            if (originalBitmap.Width > originalBitmap.Height)
            {
                // A landscape image is scaled as it is, while portrait or square images go through
                // ImageUtils.RotateImageIfRequired first. Scaling ignores the aspect ratio, so a
                // 4000×3000 photo becomes 500×500.
                smallBitmap = Bitmap.CreateScaledBitmap(originalBitmap, 500, 500, false);
            }
            else
            {
                smallBitmap = Bitmap.CreateScaledBitmap(
                    ImageUtils.RotateImageIfRequired(context, originalBitmap, uri),
                    500, 500, false);
            }
            
            // FileMode.Create overwrites a file of the same name. If compression fails the error
            // is passed to the caller and no path is returned.
            using (var fileStream = new FileStream(path, FileMode.Create))
            {
                if (!smallBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fileStream))
                    throw new IOException("Image could not be saved.");
            }

            return path;
        }

        private void SaveThumbToLocalStorage(Context context, Uri uri, string fileName)
        {
            var originalBitmap = MediaStore.Images.Media.GetBitmap(context.ContentResolver, uri);
            Bitmap smallBitmap;
            
            //Check bitmap Orientation
            if (originalBitmap.Width > originalBitmap.Height)
            {
                // Uses the same orientation rule as the full-size copy, but scales to 60×60.
                smallBitmap = Bitmap.CreateScaledBitmap(originalBitmap, 60, 60, false);
            }
            else
            {
                smallBitmap = Bitmap.CreateScaledBitmap(
                    ImageUtils.RotateImageIfRequired(context, originalBitmap, uri),
                    60, 60, false);
            }

            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), fileName + "-thumb.jpg");
            
            using (var fileStream = new FileStream(path, FileMode.Create))
            {
                try
                {
                    // Compressed at quality 25, compared with 100 for the full-size copy.
                    smallBitmap.Compress(Bitmap.CompressFormat.Jpeg, 25, fileStream);
                }
                catch (System.Exception)
                {
                    
                }
            }
        }
    }
}
