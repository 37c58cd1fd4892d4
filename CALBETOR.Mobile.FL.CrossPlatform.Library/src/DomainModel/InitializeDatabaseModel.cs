using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System;
using System.Threading.Tasks;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    /// <summary>
    /// Initialize database model.
    /// </summary>
    public class InitializeDatabaseModel
    {
        /// <summary>
        /// The database path.
        /// </summary>
        public string DatabasePath { get; set; }
        
        /// <summary>
        /// The delegate that calls the database deletion function. 
        /// </summary>
        public Action DeleteDatabase { get; set; }
        
        /// <summary>
        /// The generate new token.
        /// </summary>
        public Func<Task> GenerateNewToken { get; set; }
        
        /// <summary>
        /// The auth model.
        /// </summary>
        public AuthModel AuthModel { get; set; }
        
        /// <summary>
        /// The backup exists.
        /// </summary>
        public Func<string, bool> BackupExists { get; set; }
        
        /// <summary>
        /// The Type of platform we are on iOS,Android
        /// </summary>
        public PlatformEnum PlatformType { get; set; }
        
        /// <summary>
        /// The device SSO resource key id.
        /// </summary>
        public string DeviceResourceKeyId { get; set; }

        /// <summary>
        /// The current environment Prod, Dev or Test
        /// </summary>
        public ApiEnvironment ApiEnvironment { get; set; }

        /// <summary>
        /// The custom environment setting
        /// </summary>
        public string CustomApiEnvironment { get; set; } = null;

        /// <summary>
        /// The custom help environment setting
        /// </summary>
        public string CustomHelpApiEnvironment { get; set; } = null;

        /// <summary>
        /// The build number e.g. 2.10.0.222
        /// </summary>
        public string BuildNumber { get; set; } = null;

	}
}
