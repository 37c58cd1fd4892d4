/*
 * Declares synchronous set, get and delete pairs for the stored AuthModel and
 * ApiEnvironmentViewModel, plus a boolean check on whether the refresh token has expired.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;

namespace CALBETOR.Mobile.FL.Android.Services.Preferences
{
    public interface IPreferenceService
    {
        void SetAuthModel(AuthModel authModel);
        void DeleteAuthModel();
        AuthModel GetAuthModel();
        void SetApiEnvironment(ApiEnvironmentViewModel apiEnvironment);
        void DeleteApiEnvironment();
        ApiEnvironmentViewModel GetApiEnvironment();
        bool IsRefreshTokenExpired();
    }
}
