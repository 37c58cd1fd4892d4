using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    /// <summary>
    /// User Settings
    /// </summary>
    public class UserSetting : CloudSyncTable, IBaseTable, ISqLitePushPullRecord
    {
        /// <summary>
        /// Use Number
        /// </summary>
        public string UserNo { get; set; }

        /// <summary>
        /// Use Geolocation
        /// </summary>
        public bool UseGeolocation { get; set; }

        /// <summary>
        /// Original Id
        /// </summary>
        public string OriginalId { get; set; }
    }
}
