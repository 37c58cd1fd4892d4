/*
 * Plain data holder for a unit of measure: company, unit number and id, descriptions, a recently
 * used order, and dates and flags for sync and deletion. It has no behaviour and no SQLite
 * attributes.
 */
using System;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.WebModels
{
    public class UnitsOfMeasure
    {
        public int company_no { get; set; }
        public string unit_no { get; set; }
        public string unit_id { get; set; }
        public string description { get; set; }
        public string unit_of_measure_full_description { get; set; }

        #region Client Properties
        public int? RecentlyUsedOrder { get; set; }
        public DateTime ModifiedOn { get; set; }
        #endregion

        public DateTime UpdateDate { get; set; }
        public bool IsSynced { get; set; }

        public string id { get; set; }

        public bool IsDeleted { get; set; }
    }
}
