/*
 * Represents an equipment group row that serves as a cloud record, a SQLite push-pull record, a
 * base table and a recently used item. The group's own fields sit beside these interface members.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class EquipmentGroup : CloudSyncTable, ICloudRecord, ISqLitePushPullRecord, IBaseTable, IRecentlyUsedItems
    {
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public string EqGroupName { get; set; }
        public string EqGroupDescription { get; set; }
        /// <summary>
        /// This is nullable, so an equipment group can carry no user.
        /// </summary>
        public int? UserID { get; set; }
        public string ClientNo { get; set; }
        public string UserNo { get; set; }

        public string OriginalId { get; set; }
        /// <summary>
        /// This is null when the group has no recently used position, and it is exposed through
        /// IRecentlyUsedItems.
        /// </summary>
        public int? RecentlyUsedOrder { get; set; }

        /// <summary>
        /// Each explicit member forwards to the member of the same name inherited from
        /// CloudSyncTable, so both sync interfaces act on one shared state. For example, writing
        /// UpdateDate through ICloudRecord changes the base UpdateDate directly.
        /// </summary>
        bool ICloudRecord.IsSynced { get => IsSynced; set => IsSynced = value; }
        bool ICloudRecord.IsValid { get => IsValid; set => IsValid = value; }
        DateTime ICloudRecord.ModifiedOn { get => ModifiedOn; set => ModifiedOn = value; }
        DateTime ICloudRecord.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        DateTime ICloudRecord.CreateDate { get => CreateDate; set => CreateDate = value; }
        bool ISqLitePushPullRecord.IsValid { get => IsValid; set => IsValid = value; }
        bool ISqLitePushPullRecord.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
