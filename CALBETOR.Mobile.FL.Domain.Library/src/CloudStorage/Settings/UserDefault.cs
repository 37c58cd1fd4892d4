using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    /// <summary>
    /// User Default
    /// </summary>
    public class UserDefault : CloudSyncTable, IBaseTable, ISqLitePushPullRecord
    {
        /// <summary>
        /// Product Code
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// UI Function ID
        /// </summary>
        public int UIFunctionID { get; set; }

        /// <summary>
        /// UserId
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// Field Tag
        /// </summary>
        public string FieldTag { get; set; }

        /// <summary>
        /// Valuse
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// RecordID
        /// </summary>
        public new Guid RecordID { get; set; }

        /// <summary>
        /// Original ID
        /// </summary>
        public string OriginalId { get; set; }
    }
}
