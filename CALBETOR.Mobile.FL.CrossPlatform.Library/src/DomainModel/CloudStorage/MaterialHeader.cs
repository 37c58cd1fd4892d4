/*
 * Maps the shared material header to a local SQLite row keyed by its own ID and adds stored
 * selection and cost-code columns. Vendor or warehouse JSON and the material items are held in
 * memory only, and ISyncTable's date and sync flag forward to the inherited properties.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class MaterialHeader : Domain.Library.CloudStorage.MaterialHeader, ISelectable, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        public bool IsSelected { get; set; }   

        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }
        public string CostCodeMethod { get; set; }

        [SQLite.Ignore]
        public string VendorOrWarehouseJson { get; set; }

        /// <summary>
        /// Starts as an empty list on every new object, so callers can add items without a null
        /// check.
        /// </summary>
        [SQLite.Ignore]
        public List<MaterialItem> MaterialItems { get; set; } = new List<MaterialItem>();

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
