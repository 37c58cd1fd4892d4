/*
 * Plain trio of client row ID, company row ID and database company number.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class DelegateCredentials
    {
        public int ClientRowId { get; set; }
        public int CompanyRowId { get; set; }
        public int DatabaseCompanyNo { get; set; }
    }
}
