/*
 * Builds an alert telling the user why a permission is needed, and offers to open this app's page
 * in the system settings. NewInstance stores the request code by name, and OnCreateDialog parses
 * it back to choose the message text. The positive button launches the settings page itself, while
 * the negative button only raises OnNegativeClick for the host to handle.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V7.App;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using System;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    public class PermissionSettingsDialogFragment : BaseDialogFragment
    {
        public event EventHandler OnNegativeClick; 

        enum ArgumentKeys
        {
            PermissionRequestCode
        }

        public static PermissionSettingsDialogFragment NewInstance(PermissionRequestCode permissionRequestCode)
        {
            var permissionSettingsDialogFragment = new PermissionSettingsDialogFragment { RetainInstance = true };

            var bundle = new Bundle();
            // Stored as the enum name, so OnCreateDialog has to parse it back with Enum.TryParse.
            bundle.PutString(ArgumentKeys.PermissionRequestCode.ToString(), permissionRequestCode.ToString());
            permissionSettingsDialogFragment.Arguments = bundle;

            return permissionSettingsDialogFragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var messageId = 0;

            var permissionRequestCode = PermissionRequestCode.Default;

            Enum.TryParse(Arguments.GetString(ArgumentKeys.PermissionRequestCode.ToString()), out permissionRequestCode);

            // Location, Storage and Camera each get their own message. Any other code falls to the
            // generic settings message.
            switch (permissionRequestCode)
            {
                case PermissionRequestCode.Location:

                    messageId = Resource.String.permission_rational_location;
                    break;

                case PermissionRequestCode.Storage:

                    messageId = Resource.String.permission_rational_storage;
                    break;

                case PermissionRequestCode.Camera:

                    messageId = Resource.String.permission_rational_camera;
                    break;

                default:
                    messageId = Resource.String.permission_settings_default_message;
                    break;
            }

            var alert = new global::Android.Support.V7.App.AlertDialog.Builder(Context);

            alert.SetTitle(Resource.String.permssion_setiing_title)
                .SetMessage(messageId)
                .SetPositiveButton(Resource.String.permissionPositive, (sender, args) =>
                    {
                        // Opens the system's application details screen, and NewTask lets that
                        // screen start as its own task.
                        var intent = new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings);

                        intent.AddFlags(ActivityFlags.NewTask);

                        // The URI is built from a scheme held in a string resource together with
                        // this app's package name, with no fragment part, so the settings screen
                        // shows this app.
                        intent.SetData(global::Android.Net.Uri.FromParts(GetString(Resource.String.package_url_data_string), Context.PackageName, null));

                        StartActivity(intent);
                    })
                .SetNegativeButton(Resource.String.permissionNagative, (sender, args) => OnNegativeClick?.Invoke(sender, args));

            return alert.Create();
        }
    }
}
