using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Stores and reads timecard receipt images in Azure blob storage.
    /// Every member needs a connection and expense access, because each one first fetches a fresh
    /// shared access address from the sync service.
    /// </summary>
    public interface IAzureBlobStorageBusiness
    {
        #region Only online usage
        /// <summary>
        /// The result reports success or failure for each image separately.
        /// An image whose resize request fails still counts as uploaded; only a failed upload lands
        /// in the error list.
        /// </summary>
        Task<MultiTransactionResult<TimecardImage>> UploadImagesAsync(IEnumerable<AzureTimecardImageModel> images);
        Task DeleteImagesAsync(IEnumerable<Guid> imageIDs);
        /// <summary>
        /// The image GUID is used as the blob name.
        /// </summary>
        Task<Stream> GetImageStreamAsync(Guid blobName);
        Task<SasObject> GetSasUriObject();
        Task<string> GetImageBaseUrl();
        #endregion
    }
}
