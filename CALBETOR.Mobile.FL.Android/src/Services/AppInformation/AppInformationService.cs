/*
 * Reports this Android app's version data and platform tag through IAppInformation. The
 * constructor reads the package info once, so the version properties show that snapshot. If the
 * application context or package manager is null, the info stays null, VersionName returns null
 * and VersionCode returns 0.
 */
using Android.Content.PM;
using Android.OS;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;

namespace CALBETOR.Mobile.FL.Android.Services.AppInformation
{
    public class AppInformationService : IAppInformation
    {
        private readonly PackageInfo _packageInfo;

        //Constructor
        public AppInformationService()
        {
            _packageInfo = global::Android.App.Application.Context?.PackageManager?.GetPackageInfo(global::Android.App.Application.Context?.PackageName,
                0);
        }

        //Properties
        public AppMessagePlatformEnum AppPlatform => AppMessagePlatformEnum.FLAndroid;

        /// <summary>
        /// VersionCode defaults to 0 when no package info is available.
        /// </summary>
        public int VersionCode => _packageInfo?.VersionCode ?? 0;

        public string VersionName => _packageInfo?.VersionName;

        /// <summary>
        /// Reads the running device's OS values directly each time instead of using the package
        /// snapshot.
        /// </summary>
        public string SystemVersion => $"{Build.VERSION.SdkInt} ({Build.VERSION.Release})";
    }
}
