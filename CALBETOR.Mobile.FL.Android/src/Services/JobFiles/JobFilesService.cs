/*
 * Wraps an image business object for job files so that callers get empty results instead of
 * exceptions. InitializeAsync builds the business object once from the database operations,
 * SetAuthModel passes credentials to it when it exists, and Terminate drops it so a later
 * InitializeAsync builds a fresh one. Each read or save method forwards to that object. Any
 * exception is logged through the injected log service with the call's arguments and then
 * swallowed, including the one raised when InitializeAsync has not run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.JobFiles
{
    public class JobFilesService : IJobFilesService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync completes and again after Terminate; every data method
        /// depends on it being set.
        /// </summary>
        private ImageBusiness _imageBusiness;

        private ILogService _logService;

        public JobFilesService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// The null check keeps the first instance across repeated calls; a call after Terminate
        /// creates a new one.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_imageBusiness == null)
            {
                _imageBusiness = await ImageBusiness.Factory(dBOperations);
            }
        }

        public void SetAuthModel(AuthModel authModel)
        {
            // Null-conditional, so credentials set before initialization or after Terminate are
            // dropped, not stored for later.
            _imageBusiness?.SetAuthModel(authModel);
        }

        public void Terminate()
        {
            _imageBusiness = null;
        }

        public async Task<ImageDetail> GetImageAsync(string id, int type)
        {
            ImageDetail image = new ImageDetail();

            try
            {
                image = await _imageBusiness.GetImageById(id, type);
            }
            catch (Exception e)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.serivceGetImageAsyncException), $"{nameof(JobFilesService)}.{nameof(GetImageAsync)}", e, id, type);
            }

            // Returns an empty detail rather than null, both when the lookup throws and when it
            // yields null, so callers need no null check.
            return image ?? new ImageDetail();
        }

        /// <summary>
        /// Uses the same fallback as GetImageAsync: a failed or null lookup for the job number
        /// becomes an empty list.
        /// </summary>
        public async Task<List<ImageDetail>> GetImagesAsync(string jobNo)
        {
            List<ImageDetail> images = new List<ImageDetail>();

            try
            {
                images = await _imageBusiness.GetImagesByUniqueIdn(jobNo);
            }
            catch (Exception e)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.serviceGetImagesAsyncException), $"{nameof(JobFilesService)}.{nameof(GetImagesAsync)}", e, jobNo);
            }

            return images ?? new List<ImageDetail>();
        }

        /// <summary>
        /// Same pattern again, over only the images still waiting to sync for the job.
        /// </summary>
        public async Task<List<ImageDetail>> GetPendingImagesAsync(string jobNo)
        {
            List<ImageDetail> images = new List<ImageDetail>();

            try
            {
                images = await _imageBusiness.GetImagesPendingSyncByUniqueIdn(jobNo);
            }
            catch (Exception e)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.serviceGetPendingImagesAsyncException), $"{nameof(JobFilesService)}.{nameof(GetPendingImagesAsync)}", e, jobNo);
            }

            return images ?? new List<ImageDetail>();
        }

        public async Task<List<ImageDetail>> GetThumbnailImagesAsync(string jobNo)
        {
            List<ImageDetail> images = new List<ImageDetail>();

            try
            {
                images = await _imageBusiness.GetThumbnailsByUniqueIdn(jobNo);
            }
            catch (Exception e)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.serviceGetThumbnailImagesAsyncException), $"{nameof(JobFilesService)}.{nameof(GetThumbnailImagesAsync)}", e, jobNo);
            }

            return images ?? new List<ImageDetail>();
        }

        /// <summary>
        /// Failures are logged with the whole list as an argument and not rethrown, so the returned
        /// task completes normally whether or not the save succeeded.
        /// </summary>
        public async Task SaveImagesAsync(List<ImageDetail> images)
        {
            try
            {
                await _imageBusiness.Save(images);
            }
            catch (Exception e)
            {
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.serviceSaveImagesAsyncException), $"{nameof(JobFilesService)}.{nameof(SaveImagesAsync)}", e, images);
            }
        }
    }
}
