/*
 * Bound Android service that exposes the account authenticator to the system. The authenticator is
 * built once in OnCreate, and its binder is returned for every bind. The metadata points to the
 * authenticator XML resource.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace CALBETOR.Mobile.FL.Android.Utils.SyncAdapter
{
    [Service(Name = "com.zendetor.fieldlog.AuthenticatorService")]
    [IntentFilter(new[] { "android.accounts.AccountAuthenticator" })]
    [MetaData("android.accounts.AccountAuthenticator", Resource = "@xml/authenticator")]
    public class AuthenticatorService : Service
    {
        Authenticator _authenticator;

        public override void OnCreate()
        {
            base.OnCreate();
            _authenticator = new Authenticator(this);
        }

        public override IBinder OnBind(Intent intent)
        {
            return _authenticator.IBinder;
        }
    }
}
