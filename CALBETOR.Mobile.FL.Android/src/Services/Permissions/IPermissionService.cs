/*
 * Declares Android runtime-permission checks and requests for both activities and support
 * fragments, each returning a PermissionStatus task.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using CALBETOR.Mobile.FL.Android.Enumerations;

namespace CALBETOR.Mobile.FL.Android.Services.Permissions
{
    public interface IPermissionService
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Context context, string permission);
        Task<PermissionStatus> CheckPermissionStatusAsync(global::Android.Support.V4.App.Fragment fragment, string permission);
        Task<PermissionStatus> RequestPermissionAsync(Activity activity, string permission, PermissionRequestCode requestCode);
        Task<PermissionStatus> RequestPermissionAsync(global::Android.Support.V4.App.Fragment fragment, string permission, PermissionRequestCode requestCode);
        /// <summary>
        /// The signature matches the standard Android permission-result callback, with an int
        /// request code and a GeneratedEnum Permission array, so a host activity or fragment can
        /// pass its own callback arguments straight through.
        /// </summary>
        void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults);
    }
}
