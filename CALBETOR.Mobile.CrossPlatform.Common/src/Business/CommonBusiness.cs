/*
 * Base for business classes that hold a database handle, an auth model and a token-refresh
 * callback, and that report connectivity. The auth model and callback are copied from
 * AppConfigurationCommon when an instance is built, and SetAuthModel updates both the instance and
 * the global copy. CheckTokenExpiry runs the callback only when the device is online and the token
 * is within a minute of expiry. A flag keeps a second check on the same instance from starting
 * another refresh while one is awaited.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    public class CommonBusiness
    {
        protected IDBOperations _dbOperations;
        protected bool _isTokenRefreshing = false;

        protected AuthModel _authModel = AppConfigurationCommon.authModel;
        protected Func<Task> _generateNewToken = AppConfigurationCommon.generateNewToken;

        public void SetAuthModel(AuthModel authModel)
        {
            _authModel = authModel;

            AppConfigurationCommon.authModel = authModel;
        }

        protected async Task CheckTokenExpiry()
        {
            if (!_isTokenRefreshing)
            {
                try
                {
                    if (IsOnline())
                    {
                        if (_authModel != null && _authModel.TokenGeneratedTime != DateTime.MinValue)
                        {
                            // Expiry is brought forward by 60 seconds: a token generated at time T
                            // with ExpiresIn 3600 counts as expired from T plus 3540 seconds.
                            var expiryDateInTicks = _authModel.TokenGeneratedTime.AddSeconds(Convert.ToDouble(_authModel.ExpiresIn)- 60).Ticks;
                            if (DateTime.Now.Ticks > expiryDateInTicks)
                            {
                                _isTokenRefreshing = true;
                                await _generateNewToken();
                                _isTokenRefreshing = false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Clears the flag before rethrowing, so a failed refresh does not block later
                    // checks.
                    _isTokenRefreshing = false;
                    throw;
                }
            }
        }

        public bool IsOnline()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
