/*
 * Maps a shared equipment record to a local SQLite row keyed by its own ID. It adds stored
 * selection and cost-code text columns, plus unstored working values such as hours, a group and
 * that group's equipment; ISyncTable's date and sync flag forward to the inherited properties.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class Equipment : Domain.Library.CloudStorage.Equipment, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        public bool IsSelected { get; set; }
        public string CostCodeMethod { get; set; }
        /// <summary>
        /// Ignored by SQLite, so Hours and the other Ignore fields below start at their defaults
        /// (zero, null, false) on every row loaded from the table.
        /// </summary>
        [SQLite.Ignore]
        public decimal Hours { get; set; }
        [SQLite.Ignore]
        public Group EquipmentGroup { get; set; }
        [SQLite.Ignore]
        public List<CasEquipment> GroupEquipmentList { get; set; }
        [SQLite.Ignore]
        public bool HasDefaultHours { get; set; }
        [SQLite.Ignore]
        public bool HasDefaultUnits { get; set; }
        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }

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
