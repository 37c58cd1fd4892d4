/*
 * Stores a signed timecard as a SQLite row keyed by ID, with a list of UnsignedTimecard entries
 * that is not saved.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    /// <summary>
    /// Serializable allows .NET runtime serializers to handle instances of this type.
    /// </summary>
    [Serializable]
    public class SignedTimecard : Domain.Library.Cas.SignedTimecard,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// This list has no initializer, so it is null on new and loaded rows until assigned, and
        /// Ignore keeps it out of the table.
        /// </summary>
        [SQLite.Ignore]
        public List<UnsignedTimecard> UnsignedTimecardData { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
