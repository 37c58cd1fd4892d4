/*
 * Maps the shared timecard location to a local SQLite row keyed by its own ID, with a stored
 * selection flag and an OriginalId that is never written to the table. ISyncTable's date and sync
 * flag forward to the inherited values.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class TimecardLocation : Domain.Library.CloudStorage.TimecardLocation, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }   
        public bool IsSelected { get; set; }

        [SQLite.Ignore]
        public string OriginalId { get; set; }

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
