/*
 * Gives the Android account framework an authenticator that keeps no state and performs no account
 * work. AddAccount and ConfirmCredentials return a null bundle, and each other operation throws
 * UnsupportedOperationException, so a caller asking for tokens, labels, features, credential
 * updates or property editing gets an error.
 */
using Android.Accounts;
using Android.Content;
using Android.OS;

namespace CALBETOR.Mobile.FL.Android.Utils.SyncAdapter
{
    /// <summary>
    /// The account authenticator that AuthenticatorService binds for the sync account. The account
    /// only lets the sync framework run the sync adapter: it holds no credentials, so it adds,
    /// confirms and issues nothing.
    /// </summary>
    public class Authenticator : AbstractAccountAuthenticator
    {
        /// <summary>
        /// The context only goes to the base constructor; nothing is stored here.
        /// </summary>
        public Authenticator(Context context) : base(context)
        {
        }

        public override Bundle EditProperties(AccountAuthenticatorResponse response, string accountType)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }

        public override Bundle AddAccount(AccountAuthenticatorResponse response, string accountType, string authTokenType, string[] requiredFeatures, Bundle options)
        {
            // Returning null hands back no account details and no intent for the caller to launch.
            return null;
        }

        public override Bundle ConfirmCredentials(AccountAuthenticatorResponse response, Account account, Bundle options)
        {
            return null;
        }

        public override Bundle GetAuthToken(AccountAuthenticatorResponse response, Account account, string authTokenType, Bundle options)
        {
            // Any request for a token on the sync account fails here, since no token exists.
            throw new Java.Lang.UnsupportedOperationException();
        }

        public override string GetAuthTokenLabel(string authTokenType)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }

        public override Bundle UpdateCredentials(AccountAuthenticatorResponse response, Account account, string authTokenType, Bundle options)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }

        public override Bundle HasFeatures(AccountAuthenticatorResponse response, Account account, string[] features)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }
    }
}
