/*
 * Contract for a client number, user number and company row ID.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Contracts
{
    public interface IUserInfo
    {
        string ClientNo { get; set; }
        string UserNo { get; set; }
        int CompanyRowID { get;set; }
    }
}
