/*
 * Read-only contract for the app's platform, numeric version code, version name and a system
 * version string.
 */
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IAppInformation
    {
        AppMessagePlatformEnum AppPlatform { get; }
        int VersionCode { get; }
        string VersionName { get; }
        string SystemVersion { get; }
    }
}
