namespace CALBETOR.Mobile.FL.Android.Utils.SyncAdapter
{
    /// <summary>
    /// The sync framework schedules a sync adapter against a content provider authority. The app
    /// keeps its data in its own database, so no provider serves data: only the authority that
    /// SyncAdapterSchedulerService schedules against is named here.
    /// </summary>
    public class StubContentProvider
    {
        public const string AUTHORITY = "com.zendetor.fieldlog.provider";
    }
}
