/*
 * Client-module row keyed by its own ID, with the ISyncTable members forwarded to the base model.
 * OriginalId is a string held only in memory and never stored.
 */
using System;
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class ClientModule : CasSettings.ClientModule, ISyncTable
    {
        [PrimaryKey]
        public new string ID { get; set; }

        [Ignore]
        public string OriginalId { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}
