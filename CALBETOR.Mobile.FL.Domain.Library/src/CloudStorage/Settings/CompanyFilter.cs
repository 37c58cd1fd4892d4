/*
 * Records whether earn codes are filtered for a company, with all the filtered earn codes held
 * together in the single string EarnCodesFilterList.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class CompanyFilter : CloudSyncTable, IBaseTable
    {
        public string ClientRowID { get; set; }
        public string CompanyRowID { get; set; }
        public bool HasEarnCodesFiltered { get; set; }
        public string EarnCodesFilterList { get; set; }
    }
}
