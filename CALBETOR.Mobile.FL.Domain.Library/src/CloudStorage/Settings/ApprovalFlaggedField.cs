/*
 * Stores one field name flagged within an approval record, as a syncable settings row.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class ApprovalFlaggedField : CloudSyncTable, ISqLitePushPullRecord, IBaseTable
    {
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public string ApprovalID { get; set; }
        public string ApprovalRecordID { get; set; }
        public string FieldName { get; set; }
        public string OriginalId { get; set; }
        /// <summary>
        /// These explicit members forward to the IsValid and IsSynced inherited from
        /// CloudSyncTable, so the push-pull interface reads and writes that same state.
        /// </summary>
        bool ISqLitePushPullRecord.IsValid { get => IsValid; set => IsValid = value; }
        bool ISqLitePushPullRecord.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}
