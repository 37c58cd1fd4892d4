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
    /// </summary>
    public interface IAzureBlobStorageBusiness
    {
        /// <summary>
        /// The result reports success or failure for each image separately.
        /// </summary>
        Task<MultiTransactionResult<TimecardImage>> UploadImagesAsync(IEnumerable<AzureTimecardImageModel> images);
        Task DeleteImagesAsync(IEnumerable<Guid> imageIDs);
        /// <summary>
        /// The image GUID is used as the blob name.
        /// </summary>
        Task<Stream> GetImageStreamAsync(Guid blobName);
        Task<SasObject> GetSasUriObject();
        Task<string> GetImageBaseUrl();

    }
}
