/*
 * Maps the shared image detail to a local SQLite row keyed by its own ID, with an OriginalId kept
 * only in memory. It implements ICloudSyncTable as well as ISyncTable, and all four interface
 * members (submitted, valid, update date and synced) are explicit and read or write the inherited
 * base properties.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    [Serializable]
    public class ImageDetail : Domain.Library.CloudStorage.ImageDetail, ICloudSyncTable, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }

        
        [SQLite.Ignore]
        public string OriginalId { get; set; }

        /// <summary>
        /// Setting IsSubmitted through ICloudSyncTable changes the same base value that the class
        /// exposes directly.
        /// </summary>
        bool ICloudSyncTable.IsSubmitted
        {
            get { return base.IsSubmitted; }
            set { base.IsSubmitted = value; }
        }

        bool ICloudSyncTable.IsValid
        {
            get { return base.IsValid; }
            set { base.IsValid = value; }
        }

        DateTime ISyncTable.UpdateDate
        {
            get { return base.UpdateDate; }
            set { base.UpdateDate = value; }
        }

        bool ISyncTable.IsSynced
        {
            get { return base.IsSynced; }
            set { base.IsSynced = value; }
        }
    }
}
