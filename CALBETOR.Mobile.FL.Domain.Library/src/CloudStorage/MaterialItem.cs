/*
 * One material line item as a sync table row, linked to its header by MaterialHeaderID and
 * MaterialHeaderRecordID, with quantity, unit and item descriptions.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using SQLite;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class MaterialItem : CloudSyncTable, IBaseTable
    {
        public MaterialItem()
            : base()
        { }

        /// <summary>
        /// Fills the header link, user, item, quantity, unit and UpdateDate. MaterialHeaderID,
        /// RecordID and the descriptions stay at their defaults, so RecordID is Guid.Empty until it
        /// is set.
        /// </summary>
        public MaterialItem(string materialHeaderRecordID, string userName, string item_no, decimal quantity, string unit_no, DateTime updateDate)
            : base()
        {
            MaterialHeaderRecordID = materialHeaderRecordID;
            UserName = userName;
            ItemNo = item_no;
            Quantity = quantity;
            UnitNo = unit_no;
            UpdateDate = updateDate;
        }
        
        public string MaterialHeaderID { get; set; }
        public string MaterialHeaderRecordID { get; set; }
        public string UserName { get; set; }
        public string ItemNo { get; set; }
        public decimal Quantity { get; set; }
        public string UnitNo { get; set; }
        public string item_description { get; set; }
        public string item_full_description { get; set; }


        /// <summary>
        /// [Ignore] means OriginalId is not stored in the SQLite table.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }
        public Guid RecordID { get; set; }
    }
}
