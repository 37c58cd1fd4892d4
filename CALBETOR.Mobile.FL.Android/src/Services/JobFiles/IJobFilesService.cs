/*
 * Asynchronous contract extending IBusinessService for job images. It returns full, pending and
 * thumbnail lists per job number, fetches one image by id and an integer type, and saves a list of
 * images.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.JobFiles
{
    public interface IJobFilesService : IBusinessService
    {
        Task<List<ImageDetail>> GetImagesAsync(string jobNo);
        Task<List<ImageDetail>> GetPendingImagesAsync(string jobNo);
        Task<List<ImageDetail>> GetThumbnailImagesAsync(string jobNo);
        Task<ImageDetail> GetImageAsync(string id, int type);
        Task SaveImagesAsync(List<ImageDetail> images);
    }
}
