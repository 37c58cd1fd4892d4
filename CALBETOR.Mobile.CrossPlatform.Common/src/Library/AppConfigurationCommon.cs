/*
 * Holds process-wide API configuration: fixed sync and help base addresses keyed by product and
 * then environment, the currently chosen addresses, route fragments, and shared session values
 * such as the auth model, user, platform and product. SetApiUrl fills syncApiUrl and helpApiUrl,
 * either from the tables or from custom addresses the caller supplies, so it must run before
 * anything reads them. Until then both are empty strings. Every member is static, so all callers
 * share one copy of this state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
    public static class AppConfigurationCommon
    {
        /// <summary>
        /// The integer values are the inner keys of the URL tables; only Dev, QA and Production
        /// have entries there, and the other three take the custom branch of SetApiUrl.
        /// </summary>
        public enum ApiEnvironment
        {
            Dev = 0,
            QA = 1,
            Production = 2,
            Custom = 3,
            MOBILE_4 = 4,
            Legacy = 5
        }

        public static readonly int maxSyncCount = 100;
        public static readonly int batchSize = 50;

        public static double API_VERSION = 1;

        /// <summary>
        /// The outer key is the ProductType value (4 or 64) and the inner key is the ApiEnvironment
        /// value; for example, FieldLogs with QA looks up 4, then 1.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<int, string>> syncApiUrls = new Dictionary<int, Dictionary<int, string>> {
            { (int)ProductType.ServiceDispatch, new Dictionary<int, string> {
                { (int)ApiEnvironment.Dev,        "https://sdmobileapi-dev.example" },
                { (int)ApiEnvironment.QA,         "https://sdmobileapi-qa.example" },
                { (int)ApiEnvironment.Production, "https://sdmobileapi.example" }
            } },
            { (int)ProductType.FieldLogs, new Dictionary<int, string> {
                { (int)ApiEnvironment.Dev,        "https://flmobileapi-dev.example" },
                { (int)ApiEnvironment.QA,         "https://flmobileapi-qa.example" },
                { (int)ApiEnvironment.Production, "https://flmobileapi.example" }
            } }
        };

        private static readonly Dictionary<int, Dictionary<int, string>> helpApiUrls = new Dictionary<int, Dictionary<int, string>> {
            { (int)ProductType.ServiceDispatch, new Dictionary<int, string> {
                { (int)ApiEnvironment.Dev,        "https://sdhelpapi-dev.example" },
                { (int)ApiEnvironment.QA,         "https://sdhelpapi-qa.example" },
                { (int)ApiEnvironment.Production, "https://sdhelpapi.example" }
            } },
            { (int)ProductType.FieldLogs, new Dictionary<int, string> {
                { (int)ApiEnvironment.Dev,        "https://flhelpapi-dev.example" },
                { (int)ApiEnvironment.QA,         "https://flhelpapi-qa.example" },
                { (int)ApiEnvironment.Production, "https://flhelpapi.example" }
            } }
        };

        public static string syncApiUrl = "";
        public static string helpApiUrl = "";
        public static string ImagingApiUrl = "";
        public static string LogApiUrl = "";

        /// <summary>
        /// The two image routes end in a query key and '=', so the caller appends the value, such
        /// as a job id, directly after them.
        /// </summary>
        public const string GetImageByPathRoute = "Image/GetImage?imagePath=";
        public const string GetImagesByJobIdRoute = "Image/GetImagesByJobId?jobId=";
        public const string EventLogApiPostRoute = "Logger/PushLogData";

        public static AuthModel authModel;

        /// <summary>
        /// The two custom strings are read only for Custom, MOBILE_4 and Legacy, and are ignored
        /// for the other environments.
        /// </summary>
        public static void SetApiUrl(
            ProductType productType,
            ApiEnvironment apiEnvironment,
            string customApiEnvironment,
            string customHelpApiEnvironment)
        {
            if (apiEnvironment == ApiEnvironment.Custom || apiEnvironment == ApiEnvironment.MOBILE_4 || apiEnvironment == ApiEnvironment.Legacy)
            {
                syncApiUrl = customApiEnvironment?.TrimEnd('/');
                helpApiUrl = customHelpApiEnvironment?.TrimEnd('/');
                return;
            }

            // Expects productType to be a key in both tables (FieldLogs, its aliases with value 4,
            // or ServiceDispatch); Invalid has no entry, so the inner dictionary stays null.
            syncApiUrls.TryGetValue((int)productType, out var syncForProduct);
            helpApiUrls.TryGetValue((int)productType, out var helpForProduct);

            // For a keyed product, the lookup finds a value for each of the three table
            // environments and overwrites any custom address set by an earlier call.
            syncForProduct.TryGetValue((int)apiEnvironment, out syncApiUrl);
            helpForProduct.TryGetValue((int)apiEnvironment, out helpApiUrl);
        }

        public enum LogLevel
        {
            Info = 0,
            Debug = 1,
            Warn = 2,
            Error = 3,
            Fatal = 4,
            Verbose = 5,
            Warning = 6,
        }

        public enum MediaTypeModeEnum
        {
            Invalid = 0,
            Json = 1,
            Text = 2,
            Html = 3,
            Stream = 4,
            XSqlite = 5,
        }

        public enum PlatformEnum
        {
            Invalid = 0,
            Android = 1,
            iOS = 2,
            UWP = 3,
            Mobile = 4
        }

        public enum AppMessagePlatformEnum
        {
            Web = 1,
            Android = 2,
            iOS = 3,
            FLAndroid = 4
        }

        /// <summary>
        /// The aliases share the value 4, so each one selects the same FieldLogs URL entries.
        /// </summary>
        public enum ProductType
        {
            Invalid = 0,
            FieldLogs = 4,
            FieldLog = FieldLogs,
            FSIFIELDLOG = FieldLogs,
            FL_IPHONE = FieldLogs,
            ServiceDispatch = 64,
        }

        public enum SyncType
        {
            PullAndUpdate = 0,
            PushAndDelete = 1,
            PushAndPull = 2,
            PullAndRefresh = 3,
            PushAndPullRefresh = 4,
            PushAndKeep = 5
        }

        public static PlatformEnum platformType = PlatformEnum.Invalid;

        public static ProductType productType = ProductType.Invalid;

        public static string deviceResourceKeyId = null;

        public static User userInfo;

        public static Func<Task> generateNewToken;
    }
}
