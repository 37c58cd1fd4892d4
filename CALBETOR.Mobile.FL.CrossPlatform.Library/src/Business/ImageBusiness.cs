using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// Images are kept locally as base64 until they are pushed to the imaging API.
    /// </summary>
    public class ImageBusiness : CommonBusiness
    {
        private User UserInfo { get; set; }
        private IServicesBusiness _servicesBusiness;

        private ImageBusiness() { }

        public ImageBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _servicesBusiness = servicesBusiness;
        }

        /// <summary>
        /// Uses the services business both to build the instance and to load the user from the auth
        /// model.
        /// </summary>
        public static async Task<ImageBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new ImageBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj); 
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID,
                toReturn._authModel.AccessToken);
            return toReturn;
        }

        /// <summary>
        /// Saves an image to the cloud storage context for later syncing and uploading to azure.  Also checks if image syncing should occur immediately while online.
        /// </summary>
        /// <param name="images"></param>
        /// <returns></returns>
        public async Task Save(List<ImageDetail> images)
        {
            // Raw bytes are swapped for base64 before saving, so the stored row holds one copy of
            // the data. A null FileData throws ArgumentNullException before anything is saved.
            foreach (var image in images)
            {
                image.ImageBase64 = Convert.ToBase64String(image.FileData);
                image.FileData = null;
                image.IsSynced = false;
            }
            // Saved before the push, so the images persist even when the upload fails.
            await _dbOperations.SaveAsync(images, false);
            await PushImagesToServer();
        }

        /// <summary>
        /// Syncs the pending images to server immediately if the user has connectivity.  If not, this will silently fail and indicate the
        /// images are pending sync on separate UI indicators.
        /// </summary>
        /// <returns></returns>
        private async Task PushImagesToServer()
        {
            // Any failure here is swallowed. The rows keep IsSynced false and a later sync sends
            // them again.
            try
            {
                await CheckTokenExpiry();
              var syncService = new SyncService<ImageDetail>(_dbOperations, UserInfo, AppConfigurationCommon.ImagingApiUrl);
              // This route must match the imaging API's batch upload endpoint.
              syncService.ApiPostRoute = "Image/SaveImages";
              await syncService.StartSync();

            }
            catch (Exception)
            {
                //its fine, we tried we will re-try when we have better internet
            }

        }

        /// <summary>
        /// Attempts to retrieve the cached images from the server by job/location/assignment/visit number
        /// </summary>
        /// <param name="uniqueIdn"></param>
        /// <returns></returns>
        private async Task<List<ImageDetail>> GetImagesByUniqueIdn(string uniqueIdn, bool thumbnails)
        {
            try
            {
                await CheckTokenExpiry();
                var apiService = new APIService<ImageDetail>(UserInfo, AppConfigurationCommon.ImagingApiUrl);
                var routeParams = new Dictionary<string, List<string>>
                {
                    { "uniqueIdn", new List<string>{ uniqueIdn } }
                };
                // DateTime.MinValue with a null check that is always true, so the current-culture
                // string of MinValue is always sent and the full set is requested.
                var dateTimeSuppyParam = "";
                var updatedSince = DateTime.MinValue;
                if (updatedSince != null)
                    dateTimeSuppyParam = updatedSince.ToString();
                // The same parameters serve both routes, and the flag picks whether thumbnails or
                // full images come back.
                return await apiService.GetByDateTime(dateTimeSuppyParam, thumbnails ? "Image/GetImageThumbnailsByUniqueIdn" : "Image/GetImagesByUniqueIdn", routeParams);

            }
            catch (Exception)
            {
                // Failures become null instead of an exception. Callers must handle null
                // separately from an empty list.
                return null;
            }
        }

        /// <summary>
        /// gets images by unique identity number from the sync db that are pending sync 
        /// </summary>
        /// <param name="uniqueIdn"></param>
        /// <returns></returns>
        public async Task<List<ImageDetail>> GetImagesPendingSyncByUniqueIdn(string uniqueIdn)
        {
            try
            {
                // Despite the name, this filters only on JoinKeyValue, so synced rows with that
                // key are also returned. A null query result is turned into an empty list.
                var result = (await _dbOperations.GetAsync<ImageDetail>(i => i.JoinKeyValue == uniqueIdn))?.ToList();
                if (result == null)
                {
                    result = new List<ImageDetail>();
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Contacts API for images by uniqueIdn
        /// </summary>
        /// <param name="uniqueIdn"></param>
        /// <returns></returns>
        public async Task<List<ImageDetail>> GetImagesByUniqueIdn(string uniqueIdn)
        {
            try
            {
                return await GetImagesByUniqueIdn(uniqueIdn, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Contacts API for image thumbnails by uniqueIdn
        /// </summary>
        /// <param name="uniqueIdn"></param>
        /// <returns></returns>
        public async Task<List<ImageDetail>> GetThumbnailsByUniqueIdn(string uniqueIdn)
        {
            try
            {
                return await GetImagesByUniqueIdn(uniqueIdn, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Contacts API by id and type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<ImageDetail> GetImageById(string id, int type)
        {
            try
            {
                await CheckTokenExpiry();
                var apiService = new APIService<ImageDetail>(UserInfo, AppConfigurationCommon.ImagingApiUrl);
                var response = await apiService.GetImageById(id, type.ToString(), "Image/GetImageById", null);
                // A response without a Content-Disposition header or a file name throws here, and
                // the catch turns that into a null result. A missing Size becomes 0.
                return new ImageDetail() {
                    FileData = await response.Content.ReadAsByteArrayAsync(),
                    NameOf = response.Content.Headers.ContentDisposition.FileName.Trim('"'),
                    Size = response.Content.Headers.ContentDisposition.Size.HasValue ? (int)response.Content.Headers.ContentDisposition.Size.Value : 0,
                    DocumentType = type
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
