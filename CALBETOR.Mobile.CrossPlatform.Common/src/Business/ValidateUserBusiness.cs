/*
 * Checks a user's credentials and fetches an app message through a generic API service, with each
 * path depending on device connectivity. Validation first writes shared static configuration (the
 * API version and the URLs) and only then creates the service.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;
using AuthModel = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.AuthModel;
using BaseTable = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.BaseTable;
using ValidateUserResponse = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ValidateUserResponse;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    public class ValidateUserBusiness
    {
        public ValidateUserBusiness()
        {
        }
        /// <summary>
        /// Validates the user against the API
        /// </summary>
        /// <param name="authModel"></param>
        /// <returns></returns>
        public async Task<ValidateUserResponse> ValidateUser(AuthModel authModel, ProductType productType, ApiEnvironment apiEnvironment,
                                                             string customApiUrl = null, string customHelpApiUrl = null)
        {
            try
            {
                // Offline devices skip the API check and are treated as valid with an empty error,
                // so rejection only comes from the online path.
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (productType == ProductType.FieldLogs)
                    {
                        // API_VERSION is shared static state. It is set to 3 only for FieldLogs
                        // and never restored, so later calls for other products keep that value.
                        API_VERSION = 3;
                    }

                    SetApiUrl(productType, apiEnvironment, customApiUrl, customHelpApiUrl);

                    APIService<BaseTable> apiService = new APIService<BaseTable>();

                    return await apiService.ValidateUser(authModel);
                }
                return new ValidateUserResponse() { IsValidUser = true, ErrorMessage = "" };
            }
            catch (Exception)
            {
                // Any failure, including URL setup or network errors, is reported as unauthorized
                // instead of being thrown.
                return new ValidateUserResponse() { IsValidUser = false, ErrorMessage = "User is unauthorized to access the API" };
            }
        }

        public async Task<AppMessage> GetAppMessage(AuthModel authModel, AppMessagePlatformEnum platform, string apiVersion = null)
        {
            try
            {
                // Unlike validation, being offline here throws instead of returning a default
                // result.
                if (CrossConnectivity.Current.IsConnected)
                {
                    APIService<BaseTable> apiService = new APIService<BaseTable>();
                    return await apiService.GetAppMessageAsync(authModel, platform, apiVersion);
                }
                else
                    throw new Exception("Can not get message without an active internet connection.");
            }
            catch (Exception)
            {
                // A bare rethrow keeps the original stack trace for callers.
                throw;
            }
        }
    }
}
