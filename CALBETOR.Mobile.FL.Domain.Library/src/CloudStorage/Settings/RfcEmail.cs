/*
 * Keeps one company's EmailToList string as a syncable settings row, keyed by string client and
 * company IDs.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class RfcEmail : CloudSyncTable, IBaseTable
    {
        public string ClientRowID { get; set; }
        public string CompanyRowID { get; set; }
        public string EmailToList { get; set; }
    }
}
