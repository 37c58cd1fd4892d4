using System;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Services.AppInformation;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;

namespace CALBETOR.Mobile.FL.Android.Services.AppPlatform
{
    /// <summary>
    /// Version-check service; it has no database or auth state of its own.
    /// </summary>
    public class AppPlatformService : IAppPlatformService
    {
        private IAppPlatformBusiness _appPlatformBusiness;

        public AppPlatformService()
        {
            // The field is always null at this point, so this branch always runs; the business
            // object is built with only app information, and null for its other two arguments.
            if (_appPlatformBusiness == null)
                _appPlatformBusiness = new AppPlatformBusiness(new AppInformationService(), null, null);
        }

        /// <summary>
        /// Sets the AuthModel
        /// </summary>
        /// <param name="authModel"></param>
        public void SetAuthModel(AuthModel authModel)
        {
        }

        /// <summary>
        /// Checks if update is required
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsUpdateRequiredAsync()
        {
            var isUpdateRequired = false;
            try
            {
                // Only the flag is used; the error value from the check is discarded.
                (isUpdateRequired, _) = await _appPlatformBusiness.IsUpdateRequiredAsync();
            }
            catch (Exception)
            {
            }

            // Any exception is swallowed and reported as "no update required".
            return isUpdateRequired;
        }

        /// <summary>
        /// Perform data migration if required is required
        /// </summary>
        /// <param name="dbPath">Database path</param>
        /// <returns></returns>
        public async Task<(bool success, string error)> PerformDataMigrationBeforeUpdateIfRequired(string dbPath)
        {
            // No migration work is done; success with an empty message is always returned.
            return (true, String.Empty);
        }
    }
}
