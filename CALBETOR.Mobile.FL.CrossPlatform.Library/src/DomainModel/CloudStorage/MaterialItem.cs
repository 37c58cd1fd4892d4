/*
 * Maps the shared material item to a local SQLite row keyed by its own ID with a stored selection
 * flag, and forwards ISyncTable's date and sync flag to the inherited properties.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class MaterialItem : Domain.Library.CloudStorage.MaterialItem, ISelectable, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        public bool IsSelected { get; set; }

        public MaterialItem()
        {

        }
        /// <summary>
        /// Passes all six arguments to the base constructor and sets nothing itself, so the ID key
        /// declared in this class stays null until a caller assigns it.
        /// </summary>
        public MaterialItem(string materialHeaderID, string userName, string item_no, decimal quantity, string unit_no, DateTime updateDate): base(materialHeaderID, userName, item_no, quantity, unit_no, updateDate)            {}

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
