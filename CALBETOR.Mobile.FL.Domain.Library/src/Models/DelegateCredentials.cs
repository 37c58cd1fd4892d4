/*
 * Carries three integer identifiers: a client row, a company row and a database company number.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class DelegateCredentials
    {
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        public int DatabaseCompanyNo { get; set; }
    }
}
