/*
 * Wraps Android's callback-based runtime permission flow in an awaitable task. A request stores a
 * new TaskCompletionSource and the request code, and may first show a rationale dialog. It then
 * asks the platform, and the caller resumes only when OnRequestPermissionsResult, the dialog's
 * Cancel button or its dismissal sets a result. The host activity or fragment must forward its
 * permission-result callback to OnRequestPermissionsResult, or the awaited task never completes.
 * One request is tracked at a time, and starting another completes the pending one with Unknown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using CALBETOR.Mobile.FL.Android.Enumerations;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Fragment = Android.Support.V4.App.Fragment;

namespace CALBETOR.Mobile.FL.Android.Services.Permissions
{
    public class PermissionService : IPermissionService
    {
        /// <summary>
        /// Result slot for the one in-flight request. Each request replaces it, and the result
        /// callback or the rationale dialog completes it.
        /// </summary>
        private TaskCompletionSource<PermissionStatus> _taskCompletionSource;
        /// <summary>
        /// Request code of the in-flight request. OnRequestPermissionsResult compares the code the
        /// platform returns against it and ignores results for other codes.
        /// </summary>
        private PermissionRequestCode _permissionRequestCode;

        /// <summary>
        /// Maps the platform check to Granted or Denied only, so Unknown is just an initial value
        /// and is never returned. The check runs synchronously, and the returned task is already
        /// completed.
        /// </summary>
        public async Task<PermissionStatus> CheckPermissionStatusAsync(Context context, string permission)
        {
            PermissionStatus permissionStatus = PermissionStatus.Unknown;

            var checkSelfPermission = ContextCompat.CheckSelfPermission(context, permission);
            if (checkSelfPermission != Permission.Granted)
            {
                permissionStatus = PermissionStatus.Denied;
            }
            else
            {
                permissionStatus = PermissionStatus.Granted;
            }

            return await Task.FromResult(permissionStatus);
        }

        /// <summary>
        /// Delegates to the Context overload, passing the fragment's host activity as the context.
        /// </summary>
        public async Task<PermissionStatus> CheckPermissionStatusAsync(Fragment fragment, string permission)
        {
            return await CheckPermissionStatusAsync(fragment.Activity, permission);
        }

        /// <summary>
        /// Wraps the platform request in a deferred action, so RequestPermission can run it at once
        /// or from the rationale dialog's OK button. It then awaits the task that RequestPermission
        /// installed.
        /// </summary>
        public async Task<PermissionStatus> RequestPermissionAsync(Activity activity, string permission, PermissionRequestCode requestCode)
        {
            Action permissionRequestAction = delegate
            {
                ActivityCompat.RequestPermissions(activity, new[] { permission }, (int)requestCode);
            };

            RequestPermission(activity, permission, requestCode, permissionRequestAction);

            // The field is read after RequestPermission has replaced it, so this awaits the new
            // request's task. A later request would complete this one with Unknown.
            return await _taskCompletionSource.Task;
        }

        /// <summary>
        /// Same as the activity overload, but the request goes through the fragment. The platform's
        /// answer then reaches the fragment's own callback, which must forward it here.
        /// </summary>
        public async Task<PermissionStatus> RequestPermissionAsync(Fragment fragment, string permission, PermissionRequestCode requestCode)
        {
            Action permissionRequestAction = delegate
            {
                fragment.RequestPermissions(new[] { permission }, (int)requestCode);
            };

            RequestPermission(fragment, permission, requestCode, permissionRequestAction);

            return await _taskCompletionSource.Task;
        }

        /// <summary>
        /// Completes the pending task from the platform callback. The call is ignored when no
        /// request is pending, when the pending one has already completed, or when the code
        /// differs. Example: grant results [Granted, Denied] give Denied, [Granted] gives Granted,
        /// and a null or empty array also gives Denied.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            var permissionStatus = PermissionStatus.Unknown;

            if ((_taskCompletionSource == null) || (_taskCompletionSource.Task.IsCompleted))
            {
                return;
            }

            if ((int)_permissionRequestCode != requestCode)
            {
                return;
            }

            if (grantResults != null && grantResults.Any())
            {
                if (grantResults.All(x => (x == Permission.Granted)))
                {
                    permissionStatus = PermissionStatus.Granted;
                }
                else
                {
                    permissionStatus = PermissionStatus.Denied;
                }
            }
            else
            {
                permissionStatus = PermissionStatus.Denied;
            }

            // TrySetResult is used instead of SetResult, so a task that is already completed does
            // not throw.
            _taskCompletionSource.TrySetResult(permissionStatus);
        }

        /// <summary>
        /// Setup for fragment requests. It releases any pending awaiter with Unknown, installs a
        /// new task and request code, then shows the rationale dialog or runs the request directly.
        /// The fields must be replaced before the action runs, because the result callback checks
        /// them.
        /// </summary>
        private void RequestPermission(Fragment fragment, string permission, PermissionRequestCode requestCode, Action permissionRequestAction)
        {
            // Cancel the previous task, if any
            if ((_taskCompletionSource != null) && (!_taskCompletionSource.Task.IsCompleted))
            {
                // Unknown releases the earlier caller with neither a grant nor a denial.
                _taskCompletionSource.TrySetResult(PermissionStatus.Unknown);
            }

            _taskCompletionSource = new TaskCompletionSource<PermissionStatus>();
            _permissionRequestCode = requestCode;

            if (fragment.ShouldShowRequestPermissionRationale(permission))
            {
                ShowRationaleAlert(fragment.Context, requestCode, permissionRequestAction);
            }
            else
            {
                permissionRequestAction?.Invoke();
            }
        }

        /// <summary>
        /// Activity version of the fragment overload, with the same order of steps. The previous
        /// task is resolved and the new task and code are stored before anything can produce a
        /// result.
        /// </summary>
        private void RequestPermission(Activity activity, string permission, PermissionRequestCode requestCode, Action permissionRequestAction)
        {
            // Cancel the previous task, if any
            if ((_taskCompletionSource != null) && (!_taskCompletionSource.Task.IsCompleted))
            {
                _taskCompletionSource.TrySetResult(PermissionStatus.Unknown);
            }

            _taskCompletionSource = new TaskCompletionSource<PermissionStatus>();
            _permissionRequestCode = requestCode;

            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, permission))
            {
                ShowRationaleAlert(activity, requestCode, permissionRequestAction);
            }
            else
            {
                permissionRequestAction?.Invoke();
            }
        }

        /// <summary>
        /// Explains why the permission is needed, choosing the message by request code; any code
        /// other than Location, Storage or Camera gets the generic text. OK runs the deferred
        /// platform request. Cancel completes the pending task with Denied without asking the
        /// platform.
        /// </summary>
        private void ShowRationaleAlert(Context context, PermissionRequestCode requestCode, Action positiveAction)
        {
            int rationaleResourceId;

            switch (requestCode)
            {
                case PermissionRequestCode.Location:
                    rationaleResourceId = Resource.String.permission_rationale_location_message;
                    break;
                case PermissionRequestCode.Storage:
                    rationaleResourceId = Resource.String.permission_rationale_storage_message;
                    break;
                case PermissionRequestCode.Camera:
                    rationaleResourceId = Resource.String.permission_rationale_camera_message;
                    break;
                default:
                    rationaleResourceId = Resource.String.permission_rationale_generic_message;
                    break;
            }

            var dialog = new AlertDialog.Builder(context)
                    .SetTitle(Resource.String.permission_rationale_title)
                    .SetMessage(rationaleResourceId)
                    .SetPositiveButton(Resource.String.OK, delegate { positiveAction?.Invoke(); })
                    .SetNegativeButton(Resource.String.cancel, delegate {
                        _taskCompletionSource.TrySetResult(PermissionStatus.Denied);
                    })
                    .Create();
            // Handles dismissal without a button, such as the back key, so the awaiting caller
            // still gets Denied.
            dialog.CancelEvent += delegate
            {
                _taskCompletionSource.TrySetResult(PermissionStatus.Denied);
            };
            dialog.Show();
        }
    }
}
