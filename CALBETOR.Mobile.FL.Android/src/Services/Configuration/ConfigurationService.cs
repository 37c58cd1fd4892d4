/*
 * Reads the selectable API environments from Android array resources and hands the chosen one's
 * URLs to the shared common configuration. A top-level typed array lists resource ids, and each id
 * points to another typed array whose fixed slots GetApiEnvironment maps onto an
 * ApiEnvironmentViewModel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using Android.Content.Res;
using Android.App;
using CALBETOR.Mobile.CrossPlatform.Common.Library;

namespace CALBETOR.Mobile.FL.Android.Services.Configuration
{
    public class ConfigurationService : IConfigurationService
    {
        public List<ApiEnvironmentViewModel> GetApiEnvironments()
        {
            var apiEnvironments = new List<ApiEnvironmentViewModel>();

            // Typed arrays hold native resources, so each one is disposed by a using block once it
            // has been read.
            using (var environments = Application.Context.Resources.ObtainTypedArray(Resource.Array.lstEnvironmentsArray))
            {
                for (int i = 0; i < environments.Length(); i++)
                {
                    apiEnvironments.Add(GetApiEnvironment(environments.GetResourceId(i, -1)));
                }
            }

            return apiEnvironments;
        }

        public ApiEnvironmentViewModel GetApiEnvironment(int resourceID)
        {
            ApiEnvironmentViewModel apiEnvironment = null;

            using (var environment = Application.Context.Resources.ObtainTypedArray(resourceID))
            {
                // Slot 0 is read as an int that defaults to 0. Slots 1 to 5 are read as strings in
                // the order Title, AuthApi, FieldLogApi, FieldLogWeb, FieldLogHelpApi, so the
                // resource arrays must keep that layout.
                apiEnvironment = new ApiEnvironmentViewModel()
                {
                    ID = environment.GetInt(0, 0),
                    Title = environment.GetString(1),
                    AuthApi = environment.GetString(2),
                    FieldLogApi = environment.GetString(3),
                    FieldLogWeb = environment.GetString(4),
                    FieldLogHelpApi = environment.GetString(5)
                };
            }

            return apiEnvironment;
        }

        public void SetApiEnvironment(ApiEnvironmentViewModel apiEnvironment)
        {
            // Only FieldLogApi and FieldLogHelpApi are passed on, always under the Legacy
            // environment. A null apiEnvironment sends null for both.
            AppConfigurationCommon.SetApiUrl(AppConfigurationCommon.ProductType.FieldLog, AppConfigurationCommon.ApiEnvironment.Legacy, apiEnvironment?.FieldLogApi, apiEnvironment?.FieldLogHelpApi);
        }
    }
}
