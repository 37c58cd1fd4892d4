/*
 * Links one employee, by EmployeeNo, to the employee group named in the string EmployeeGroupID.
 * The row is synced both to the cloud and through SQLite push-pull.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class EmployeeGroupMember : CloudSyncTable, ICloudRecord, ISqLitePushPullRecord, IBaseTable
    {
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public string EmployeeNo { get; set; }
        /// <summary>
        /// This is a string, which matches the string group key used by EmployeeGroupRole.
        /// </summary>
        public string EmployeeGroupID { get; set; }
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public string OriginalId { get; set; }

        /// <summary>
        /// These explicit members forward to the inherited values, so both sync interfaces share
        /// one IsSynced, one IsValid and one set of dates.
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
