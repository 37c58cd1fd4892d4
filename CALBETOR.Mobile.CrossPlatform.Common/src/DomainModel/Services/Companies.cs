/*
 * Company row stored under a string primary key, exposing its base UpdateDate and IsSynced through
 * ISyncTable for sync code.
 */
using SQLite;
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services
{
    public class Companies: CALBETOR.Mobile.Common.Domain.Library.Services.Companies, ISyncTable
    {
        [PrimaryKey]
        public string ID { get; set; }
        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }
        bool ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}
