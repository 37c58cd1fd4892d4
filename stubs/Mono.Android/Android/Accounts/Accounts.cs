// Stand-in for Android.Accounts of Mono.Android (Account, AccountManager): accounts are kept in memory by the device.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.Accounts
{
    public class Account : Java.Lang.Object, IParcelable
    {
        public Account(string name, string type) { Name = name; Type = type; }
        public string Name { get; }
        public string Type { get; }
        public override bool Equals(object obj) => obj is Account a && a.Name == Name && a.Type == Type;
        public override int GetHashCode() => (Name + "|" + Type).GetHashCode();
    }

    public interface IAccountManagerFuture : Android.Runtime.IJavaObject
    {
        Java.Lang.Object Result { get; }
        bool IsDone { get; }
        bool IsCancelled { get; }
    }

    public interface IAccountManagerCallback : Android.Runtime.IJavaObject
    {
        void Run(IAccountManagerFuture future);
    }

    public class AccountManager : Java.Lang.Object
    {
        static readonly List<Account> accounts = new List<Account>();
        static readonly AccountManager instance = new AccountManager();
        public static AccountManager Get(Context context) => instance;
        internal static void Reset() { lock (accounts) accounts.Clear(); }
        /// <summary>
        /// The password and userdata are ignored here, while Android stores them with the account;
        /// accounts live only in a static in-memory list that the host clears.
        /// </summary>
        public bool AddAccountExplicitly(Account account, string password, Bundle userdata)
        {
            lock (accounts) { if (accounts.Contains(account)) return false; accounts.Add(account); return true; }
        }
        public bool RemoveAccountExplicitly(Account account) { lock (accounts) return accounts.Remove(account); }
        /// <summary>
        /// The handler is ignored: the callback is always posted to the host's UI thread, whereas
        /// Android runs it on the handler's thread, or the main thread when it is null. The
        /// returned future is already done.
        /// </summary>
        public IAccountManagerFuture RemoveAccount(Account account, IAccountManagerCallback callback, Handler handler)
        {
            bool removed;
            lock (accounts) removed = accounts.Remove(account);
            var future = new Future(removed);
            if (callback != null) Android.App.AndroidHost.Post(() => callback.Run(future));
            return future;
        }

        sealed class Future : Java.Lang.Object, IAccountManagerFuture
        {
            readonly bool result;
            public Future(bool result) { this.result = result; }
            public Java.Lang.Object Result => Java.Lang.Boolean.ValueOf(result);
            public bool IsDone => true;
            public bool IsCancelled => false;
        }
    }
}

namespace Android.Accounts
{
    /// <summary>The account system's side of an authenticator: the host asks it for tokens and account changes.</summary>
    public abstract class AbstractAccountAuthenticator : Java.Lang.Object
    {
        protected AbstractAccountAuthenticator(Android.Content.Context context) { Context = context; }

        public Android.Content.Context Context { get; }
        public Android.OS.IBinder IBinder { get; } = new Android.OS.Binder();

        public abstract Android.OS.Bundle EditProperties(AccountAuthenticatorResponse response, string accountType);
        public abstract Android.OS.Bundle AddAccount(AccountAuthenticatorResponse response, string accountType, string authTokenType, string[] requiredFeatures, Android.OS.Bundle options);
        public abstract Android.OS.Bundle ConfirmCredentials(AccountAuthenticatorResponse response, Account account, Android.OS.Bundle options);
        public abstract Android.OS.Bundle GetAuthToken(AccountAuthenticatorResponse response, Account account, string authTokenType, Android.OS.Bundle options);
        public abstract string GetAuthTokenLabel(string authTokenType);
        public abstract Android.OS.Bundle UpdateCredentials(AccountAuthenticatorResponse response, Account account, string authTokenType, Android.OS.Bundle options);
        public abstract Android.OS.Bundle HasFeatures(AccountAuthenticatorResponse response, Account account, string[] features);
    }

    public class AccountAuthenticatorResponse : Java.Lang.Object
    {
        public Android.OS.Bundle Result { get; private set; }
    }
}
