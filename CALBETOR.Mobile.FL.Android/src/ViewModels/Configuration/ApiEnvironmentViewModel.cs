/*
 * Describes one selectable set of service endpoints with an ID, a title and a selection flag. It
 * derives from Java.Lang.Object so instances can be passed to Android APIs.
 */
using Android.Runtime;
using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.ViewModels.Configuration
{
    public class ApiEnvironmentViewModel : Object
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string AuthApi { get; set; }

        public string FieldLogApi { get; set; }

        public string FieldLogHelpApi { get; set; }

        public string FieldLogWeb { get; set; }

        public bool IsSelected { get; set; }

        public bool IsValid()
        {
            // FieldLogHelpApi is not checked, so an environment without it still counts as valid.
            return !string.IsNullOrWhiteSpace(AuthApi) && !string.IsNullOrWhiteSpace(FieldLogApi) && !string.IsNullOrWhiteSpace(FieldLogWeb);
        }
    }
}
