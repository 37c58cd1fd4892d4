/*
 * Stores a company disclaimer's name and text, with effective, disable and modification tracking,
 * as a sync row that does not implement IBaseTable.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class Disclaimer : CloudSyncTable
    {
        public int DisclaimerId { get; set; }
        public int CompanyRowId { get; set; }
        public int ClientRowId { get; set; }            
        public string Name { get; set; }
        public string Verbiage { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? EffectiveDate { get; set; }

        /// <summary>
        /// DisableDate and DisabledOn are separate nullable dates, so either one can be null while
        /// the other is set.
        /// </summary>
        public DateTime? DisableDate { get; set; }
        public DateTime? DisabledOn { get; set; }
        public string DisabledBy { get; set; }

        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
