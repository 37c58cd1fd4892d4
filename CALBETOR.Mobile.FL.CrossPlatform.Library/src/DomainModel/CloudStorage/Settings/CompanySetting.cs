/*
 * Company-setting row keyed by its own ID, with the ISyncTable members forwarded to the base
 * model. It adds byte-sized signature and week-boundary settings that are stored as columns, and
 * an OriginalId held only in memory.
 */
using System;
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class CompanySetting : CasSettings.CompanySetting, ISyncTable
    {
        [PrimaryKey]
        public new string ID { get; set; }

        [Ignore]
        public string OriginalId { get; set; }

        public byte TimecardSignatureMethod { get; set; }

        /// <summary>
        /// These three are nullable and may be stored as no value, while TimecardSignatureMethod
        /// always holds a byte and defaults to 0.
        /// </summary>
        public byte? WeekStart { get; set; }

        public byte? WeekEnd { get; set; }

        public byte? EmployeeSignatureMethod { get; set; }


        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}
