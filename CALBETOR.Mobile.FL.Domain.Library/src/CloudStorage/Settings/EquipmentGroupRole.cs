/*
 * Pairs an equipment group, by its string EquipmentGroupID, with a role given by the int RoleID.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class EquipmentGroupRole : CloudSyncTable, ISqLitePushPullRecord, IBaseTable
    {
        public string EquipmentGroupID { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int RoleID { get; set; }

        /// <summary>
        /// These forward to the inherited flags, so ISqLitePushPullRecord sees the same IsValid and
        /// IsSynced as the base class.
        /// </summary>
        bool ISqLitePushPullRecord.IsValid { get => IsValid; set => IsValid = value; }
        bool ISqLitePushPullRecord.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
