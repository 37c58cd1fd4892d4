using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Services.Configuration
{
    /// <summary>
    /// API environment selection.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// Returns a list of all API environments.
        /// </summary>
        List<ApiEnvironmentViewModel> GetApiEnvironments();

        /// <summary>
        /// Returns the API environment for the given resource ID.
        /// </summary>
        ApiEnvironmentViewModel GetApiEnvironment(int resourceID);

        /// <summary>
        /// Takes in a valid apiEnvironment and sets it as the current API environment.
        /// </summary>
        void SetApiEnvironment(ApiEnvironmentViewModel apiEnvironment);
    }
}
