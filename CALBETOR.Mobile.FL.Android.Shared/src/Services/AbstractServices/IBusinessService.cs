/*
 * Common lifecycle contract for services: an async initialize that takes DBOperations, an
 * AuthModel setter, and a Terminate call.
 */
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.Android.Services.AbstractServices
{
    public interface IBusinessService
    {
        Task InitializeAsync(DBOperations dBOperations);
        void SetAuthModel(AuthModel authModel);
        void Terminate();
    }
}
