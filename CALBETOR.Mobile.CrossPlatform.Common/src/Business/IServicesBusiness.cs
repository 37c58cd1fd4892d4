/*
 * Declares asynchronous lookups for a user's info and company users, plus setting the auth model
 * and checking whether the device is online.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    public interface IServicesBusiness
    {
        Task<User> GetUserInfo(string userId, string token);

        Task<CompanyUsers> GetCompanyUsersByUserIdAsync(int UserId);

        void SetAuthModel(AuthModel authModel);

        bool IsOnline();
    }
}
