using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    /// <summary>
    /// The SyncConfiguration.SyncType values seeded for each table, named by the way the table
    /// moves; each is the SyncService mode that gives that behaviour.
    /// </summary>
    public static class DBSyncTypesEnum
    {
        /// <summary>
        /// Server rows changed since the last sync are pulled and saved; nothing is pushed.
        /// </summary>
        public const int DownloadOnly = (int)SyncType.PullAndUpdate;

        /// <summary>
        /// Local rows are pushed and deleted once the server has them.
        /// </summary>
        public const int UploadOnlySync = (int)SyncType.PushAndDelete;

        /// <summary>
        /// Local changes are pushed and the server's changes pulled.
        /// </summary>
        public const int BiDirectional = (int)SyncType.PushAndPull;

        /// <summary>
        /// The table is replaced by the server's rows on each sync.
        /// </summary>
        public const int UploadOnly = (int)SyncType.PullAndRefresh;

        /// <summary>
        /// Local rows are pushed, then the table is replaced by the server's rows.
        /// </summary>
        public const int DownloadOnlySync = (int)SyncType.PushAndPullRefresh;

        /// <summary>
        /// Local rows are pushed and kept, marked as synced.
        /// </summary>
        public const int Process = (int)SyncType.PushAndKeep;
    }
}
