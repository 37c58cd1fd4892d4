/*
 * Adds a last-update timestamp and a synced flag to base table records.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public interface ISyncTable : IBaseTable
    {
        DateTime UpdateDate { get; set; }

        bool IsSynced { get; set; }
    }
}
