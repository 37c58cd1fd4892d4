/*
 * Stored version record with a string primary key; ServicesBusiness copies the first row's
 * VersionNo into the user profile.
 */
using SQLite;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class Version : CALBETOR.Mobile.Common.Domain.Library.Sync.Version, ISyncTable
    {
        /// <summary>
        /// Primary key for this model
        /// </summary>
        [PrimaryKey]
        public string ID { get; set; }
        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }
        bool ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}
