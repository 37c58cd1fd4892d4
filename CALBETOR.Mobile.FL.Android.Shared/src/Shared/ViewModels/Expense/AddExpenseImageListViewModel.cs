/*
 * Keeps two image lists inherited from the base class: a complete list that still holds images
 * flagged as deleted, and an active list of only the non-deleted ones. Adding merges into the
 * complete list and rebuilds the active list from it. Deleting by active-list position also flags
 * the match in the complete list, so callers of GetCompleteTimecardImageList see deletions as
 * flags. Downloading picks a stream source by image status and writes it to the device.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Android.OS;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Shared;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Enums;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class AddExpenseImageListViewModel : BaseImageListViewModel
    {
        public AddExpenseImageListViewModel(IExpenseService expenseService) : base(expenseService)
        {

        }

        /// <summary>
        /// The active list is rebuilt from scratch rather than appended, so it always mirrors the
        /// non-deleted entries of the complete list in the same order; adding an image that is
        /// already present lists it twice.
        /// </summary>
        public void AddToTimecardImageList(List<TimecardImage> timecardImages)
        {
            _completeImageList.AddRange(timecardImages);
            _activeImageList.Clear();
            _activeImageList.AddRange(_completeImageList
                                        .Where(x => !x.IsDeleted));
        }
        
        /// <summary>
        /// Returns the live list itself, so changes made by the caller also change this view
        /// model's state.
        /// </summary>
        public List<TimecardImage> GetCompleteTimecardImageList()
        {
            return _completeImageList;
        }        

        /// <summary>
        /// The index refers to the active list and must be in range, or RemoveAt throws.
        /// </summary>
        public void DeleteImageAtIndex(int index)
        {
            var timecardImageToRemove = _activeImageList[index];

            _activeImageList.RemoveAt(index);

            // Matches by TimecardImageID and flags only the first match; if no entry in the
            // complete list matches, FirstOrDefault gives null and the assignment throws.
            _completeImageList.FirstOrDefault(i => i.TimecardImageID == timecardImageToRemove.TimecardImageID).IsDeleted = true;
        }

        public async Task<bool> DownloadImage(TimecardImage image)
        {
            bool downloadSuccessful = false;

            // Builds a path under the external storage root in the Downloads folder, named after
            // the image GUID with a .jpg extension.
            string path = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads, $"{image.TimecardImageGuid }.jpg");

            var imageStream = await GetImageStream(image);

            // No stream means the status was neither Local nor Server, or the local file is
            // missing, and false is returned without writing a file.
            if(imageStream != null)
            {
                downloadSuccessful = ExpenseImageUtils.DownloadImageStreamToDevice(imageStream, path);
            }

            return downloadSuccessful;
        }

        /// <summary>
        /// Local images are read from local storage and Server ones from cloud storage. Any
        /// other status gives null.
        /// </summary>
        async Task<Stream> GetImageStream(TimecardImage image)
        {
            switch (image.Status)
            {
                case (byte)TimecardImageStatus.Local:
                    return ExpenseImageUtils.GetLocalImageStream(image);
                case (byte)TimecardImageStatus.Server:
                    return await _expenseService.GetAzureImageStreamByImageIDAsync(image.TimecardImageGuid);
                default:
                    return null;
            }
        }
    }
}
