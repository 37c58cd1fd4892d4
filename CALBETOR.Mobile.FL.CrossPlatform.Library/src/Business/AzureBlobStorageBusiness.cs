/*
 * Moves timecard images between the app and an Azure blob container, and only when the user has
 * expense tracking enabled and the device is online. Every public operation starts with
 * GetSasUriObject. That call checks access, reloads the user, refreshes the token if it is near
 * expiry and asks the sync API for a shared access signature URL. The private helpers then open
 * the container from that URL and act on blobs named by the image GUID. The user loaded there is
 * kept in _user and reused by SendResizeMessage, which posts a resize request to the sync API
 * after each successful upload.
 */
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Models;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class AzureBlobStorageBusiness : CommonBusiness, IAzureBlobStorageBusiness
    {
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// User profile shared by two methods: GetSasUriObject reloads it on every call, while
        /// SendResizeMessage loads it only when it is still null.
        /// </summary>
        private global::CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User _user;

        /// <summary>
        /// _dbOperations is inherited from CommonBusiness; SetUser also hands it to a new
        /// ServicesBusiness when the user is loaded.
        /// </summary>
        public AzureBlobStorageBusiness(IDBOperations dbOperations, ISettingsBusiness settingsBusiness)
        {
            this._dbOperations = dbOperations;
            this._settingsBusiness = settingsBusiness;
        }

        #region Only online usage
        public async Task<global::CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.MultiTransactionResult<global::CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardImage>> UploadImagesAsync(global::System.Collections.Generic.IEnumerable<global::CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.AzureTimecardImageModel> images)
        {
            var output = new global::CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.MultiTransactionResult<global::CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardImage>();
            // One signature is fetched for the whole batch. If that call throws (no expense
            // access, or offline), no image is attempted and the exception reaches the caller.
            var sasUri = await this.GetSasUriObject().ConfigureAwait(false);
            foreach (var item in images)
            {
                // UploadFileAsync returns false both for a storage error and for a blob that
                // already exists under the image GUID, so uploading the same image twice puts it
                // in the error list.
                if (await this.UploadFileAsync(sasUri.SasUrl, item).ConfigureAwait(false))
                {
                    output.SuccessResult.Add(item.TimecardImage);

                    // Send the resize message for the image.
                    try
                    {
                        await SendResizeMessage(item.TimecardImage).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        // Any exception from the resize request is swallowed here, including the
                        // offline exception. The image is already in SuccessResult, so the loop
                        // just moves on to the next item.
                        continue;
                    }

                }
                else
                {
                    // The record carries two messages, a fixed failure text and the image GUID, so
                    // the caller can tell which image failed.
                    output.ErrorResult.InvalidObjects.Add(new global::CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.InvalidRecord<global::CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardImage>(item.TimecardImage, new global::System.Collections.Generic.List<string>() { $"Azure Upload Failure", $"TimecardImage ID: { item.TimecardImage.TimecardImageGuid.ToString()}" }));
                }
            }

            return output;
        }

        /// <summary>
        /// Send a message to Azure storage q for resizing the image
        /// </summary>
        /// <param name="image">Timecard image object</param>
        /// <returns></returns>
        private async Task SendResizeMessage(Domain.Library.CloudStorage.TimecardImage image)
        {
            // Connectivity is checked again here, apart from GetSasUriObject, so going offline
            // between upload and resize raises ForbiddenOfflineException at this point.
            if (!IsOnline())
            {
                throw new ForbiddenOfflineException();
            }

            // Reset user if null
            if (_user == null)
            {
                await SetUser().ConfigureAwait(false);
            }

            // If the user still cannot be loaded, no message is sent and the method returns
            // without error.
            if (_user != null)
            {
                // The container name joins ClientRowID and CompanyNo with a dash; for example,
                // client 12 and company 3 give "12-3". The image name is the GUID, the same name
                // UploadFileAsync gave the blob.
                var imageMessage = new ImageMessage()
                {
                    ContainerName = $"{_user.ClientRowID}-{_user.CompanyNo}",
                    ImageName = $"{image.TimecardImageGuid}"
                };

                try
                {
                    await CheckTokenExpiry().ConfigureAwait(false);

                    var apiService = new APIService<string>(_user, AppConfigurationCommon.syncApiUrl);
                    var response = await apiService.PostData(JsonConvert.SerializeObject(imageMessage), "Expenses/ResizeImageMessage").ConfigureAwait(false);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        public async Task DeleteImagesAsync(global::System.Collections.Generic.IEnumerable<global::System.Guid> imageIDs)
        {
            var sasUri = await this.GetSasUriObject().ConfigureAwait(false);
            // GUIDs are deleted one at a time, and DeleteFileAsync requests its own signature for
            // each. A missing blob or a storage error gives false there and raises nothing here.
            foreach (var item in imageIDs)
            {
                await this.DeleteFileAsync(item.ToString()).ConfigureAwait(false);
            }
        }

        public async Task<global::System.IO.Stream> GetImageStreamAsync(global::System.Guid blobName)
        {
            var sasUri = await this.GetSasUriObject().ConfigureAwait(false);
            // The returned stream is rewound to its start after download, ready for reading.
            return await this.GetImageStreamAsync(sasUri.SasUrl, blobName.ToString());
        }

        public async Task<string> GetImageBaseUrl()
        {
            var sasUri = await this.GetSasUriObject().ConfigureAwait(false);
            // Building the container from the SAS URL lets the storage library separate the
            // signature query, so Uri is the container's own address.
            var container = new Microsoft.Azure.Storage.Blob.CloudBlobContainer(new Uri(sasUri.SasUrl));
            return container.Uri.AbsoluteUri;
        }
        #endregion

        #region Helpers

        private async System.Threading.Tasks.Task<System.IO.Stream> GetImageStreamAsync(string sasUri, string blobName)
        {
            try
            {
                var container = new global::Microsoft.Azure.Storage.Blob.CloudBlobContainer(new global::System.Uri(sasUri));
                var blob = container.GetBlockBlobReference(blobName);
                // The whole blob is buffered in memory, so the returned stream does not depend on
                // the storage connection.
                var downloadStream = new global::System.IO.MemoryStream();
                await blob.DownloadToStreamAsync(downloadStream);
                // Downloading leaves the position at the end; without this reset a caller would
                // read zero bytes.
                downloadStream.Position = 0;
                return downloadStream;
            }
            catch (StorageException)
            {
                // Storage errors reach the caller unchanged here, unlike the upload and delete
                // helpers, which turn them into false.
                throw;
            }
        }

        private async System.Threading.Tasks.Task<bool> UploadFileAsync(string sasUri, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.AzureTimecardImageModel imageModel)
        {
            var container = new global::Microsoft.Azure.Storage.Blob.CloudBlobContainer(new global::System.Uri(sasUri));
            var blob = container.GetBlockBlobReference(imageModel.TimecardImage.TimecardImageGuid.ToString());
            try
            {
                // An existing blob is never overwritten; in that case the method falls through to
                // return false.
                if (!await blob.ExistsAsync())
                {
                    if (!string.IsNullOrWhiteSpace(imageModel.TimecardImage.Extension))
                    {
                        // The blob's content type is taken from the image's Extension value, and
                        // stays unset when that value is blank.
                        blob.Properties.ContentType = imageModel.TimecardImage.Extension ?? "";
                    }

                    // Rewinds the stream so the full image is sent even if it was read earlier.
                    imageModel.FileStream.Position = 0;
                    await blob.UploadFromStreamAsync(imageModel.FileStream);
                    // Success needs a non-zero uploaded length and a second existence check, so an
                    // empty stream counts as a failure.
                    return blob.Properties.Length > 0 && blob.Exists();
                }
            }
            catch (StorageException)
            {

            }

            return false;
        }

        private async System.Threading.Tasks.Task<bool> DeleteFileAsync(string blobName)
        {
            try
            {
                var sasUri = await this.GetSasUriObject().ConfigureAwait(false);
                var container = new global::Microsoft.Azure.Storage.Blob.CloudBlobContainer(new global::System.Uri(sasUri.SasUrl));
                var blob = container.GetBlockBlobReference(blobName);
                // DeleteIfExistsAsync gives false when no blob has that name. A storage error also
                // ends in false, so the caller gets no exception in either case.
                return await blob.DeleteIfExistsAsync();
            }
            catch (StorageException)
            {
                return false;
            }
        }

        public async Task<SasObject> GetSasUriObject()
        {
            // Checks run in a fixed order before any network call: expense access first
            // (ForbiddenOperationException), then connectivity (ForbiddenOfflineException).
            if (!await this.HasExpenseAccess().ConfigureAwait(false))
            {
                throw new ForbiddenOperationException();
            }
            if (!IsOnline())
            {
                throw new ForbiddenOfflineException();
            }
            // Reset user
            await SetUser().ConfigureAwait(false);

            // If SetUser leaves _user null, the method returns null instead of a signature.
            if (_user != null)
            {
                try
                {

                    // Runs before the GET so that a token close to expiry is refreshed before the
                    // signature request.
                    await CheckTokenExpiry2().ConfigureAwait(false);

                    var apiService = new APIService<SasObject>(_user, AppConfigurationCommon.syncApiUrl);
                    return await apiService.GetData(_authModel, "Expenses/GetSharedAccesSignature").ConfigureAwait(false);
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Check if user token has expired and if so automatically refresh it. Use this in methods that calls remote server.
        /// </summary>
        /// <returns></returns>
        protected async Task CheckTokenExpiry2()
        {
            // While another call is already refreshing, this call skips the check entirely and
            // goes on with the current token.
            if (!_isTokenRefreshing)
            {
                try
                {
                    // No check is made when there is no auth model or when its generated time was
                    // never set.
                    if (_authModel != null && _authModel.TokenGeneratedTime != DateTime.MinValue)
                    {
                        var loginTime = _authModel.TokenGeneratedTime;
                        // The deadline is the generation time plus ExpiresIn, less a 60-second
                        // margin. For example, a token generated at 10:00:00 with ExpiresIn 3600
                        // is refreshed by any call after 10:59:00.
                        long logOffTIcks = loginTime.AddSeconds(Convert.ToDouble(_authModel.ExpiresIn) - 60).Ticks;
                        if (DateTime.Now.Ticks > logOffTIcks)
                        {
                            // Token has expired
                            _isTokenRefreshing = true;
                            await this._generateNewToken(); // Generate new token
                            _isTokenRefreshing = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Clears the flag so a failed refresh does not block later checks, then
                    // rethrows.
                    _isTokenRefreshing = false;
                    throw;
                }
            }
        }

        private async Task<bool> HasExpenseAccess()
        {
            var roleSettings = await this._settingsBusiness.GetRoleSettingsAsync().ConfigureAwait(false);
            // Missing role settings count as no access.
            return roleSettings?.IsExpenseTrackingEnabled ?? false;
        }

        private async Task SetUser()
        {
            // Always replaces _user, even with null, using the user ID and access token of the
            // inherited auth model.
            _user = await new ServicesBusiness(this._dbOperations).GetUserInfo(this._authModel.UserID, this._authModel.AccessToken);
        }
        #endregion
    }
}
