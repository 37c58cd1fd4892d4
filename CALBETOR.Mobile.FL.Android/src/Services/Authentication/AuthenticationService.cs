/*
 * Signs users in against an OpenID Connect identity server and keeps their session alive
 * afterwards. Login and refresh follow the same chain: load the discovery document from the
 * configured auth API, get tokens from its token endpoint, read the user-info endpoint to build an
 * AuthModel, then check the user and the API through the business layer before saving the model
 * with the preference service. While offline, both business checks pass, and reauthentication then
 * rests on whether the stored refresh token has expired.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.ViewModels.Authentication;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using IdentityModel.Client;

namespace CALBETOR.Mobile.FL.Android.Services.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private const string CLIENT_ID = "FL_Client";
        private const string CLIENT_SECRET = "secret";
        /// <summary>
        /// The offline_access scope is what asks the server for a refresh token, which
        /// ReauthenticateUserAsync later sends to get new tokens.
        /// </summary>
        private const string CLIENT_SCOPE = "openid profile offline_access roles FL_API FLHELP_API";

        private INetworkService _networkService;
        private IPreferenceService _preferenceService;

        /// <summary>
        /// Localized messages filled in by the constructor, one for each stage at which
        /// AuthenticateUserAsync can stop.
        /// </summary>
        private readonly string INVALID_USER_ERROR_MESSAGE = string.Empty;
        private readonly string INVALID_API_ERROR_MESSAGE = string.Empty;
        private readonly string INVALID_AUTHENTICATION_ERROR_MESSAGE = string.Empty;
        private readonly string INVALID_CREDENTIALS_ERROR_MESSAGE = string.Empty;
        private readonly string INVALID_AUTHMODEL_ERROR_MESSAGE = string.Empty;
        private readonly string EXCEPTION_ERROR_MESSAGE = string.Empty;

        public AuthenticationService(INetworkService networkService, IPreferenceService preferenceService)
        {
            _networkService = networkService;
            _preferenceService = preferenceService;

            // Without an application context the resource lookups are skipped, and the messages
            // keep their initial values.
            if (global::Android.App.Application.Context != null)
            {
                INVALID_USER_ERROR_MESSAGE = global::Android.App.Application.Context.GetString(Resource.String.invalid_user_error_message);
                INVALID_API_ERROR_MESSAGE = global::Android.App.Application.Context.GetString(Resource.String.invalid_api_error_message);
                INVALID_AUTHENTICATION_ERROR_MESSAGE = global::Android.App.Application.Context.GetString(Resource.String.authentication_error_message);
                INVALID_CREDENTIALS_ERROR_MESSAGE = global::Android.App.Application.Context.GetString(Resource.String.invalid_credentials_error_message);
                INVALID_AUTHMODEL_ERROR_MESSAGE = global::Android.App.Application.Context.GetString(Resource.String.invalid_auth_model_error_message);
                EXCEPTION_ERROR_MESSAGE = global::Android.App.Application.Context.GetString(Resource.String.login_exception_error);
            }
        }

        /// <summary>
        /// Runs the full login chain and reports the first stage that failed through ErrorMessage.
        /// It never throws, because every failure, thrown or returned, becomes a message on the
        /// response.
        /// </summary>
        public async Task<AuthenticationResponseViewModel> AuthenticateUserAsync(string username, string password)
        {
            var response = new AuthenticationResponseViewModel();

            try
            {
                var apiEnvironment = _preferenceService.GetApiEnvironment();
                // The discovery and password-token calls share this client, which is disposed once
                // they finish. CreateAuthModelAsync opens its own client.
                using (var httpClient = new HttpClient())
                {
                    var discoveryResponse = await httpClient.GetDiscoveryDocumentAsync(CreateDiscoveryDocumentRequest(apiEnvironment.AuthApi));
                    // A missing or failed discovery document stops the chain before any
                    // credentials are sent.
                    if (discoveryResponse != null && !discoveryResponse.IsError)
                    {
                        {
                            // Both values are trimmed, so leading or trailing spaces in a password
                            // are dropped. A null username or password throws here and ends in the
                            // catch block's message.
                            var tokenResponse = await httpClient.RequestPasswordTokenAsync(new PasswordTokenRequest
                            {
                                Address = discoveryResponse.TokenEndpoint,
                                ClientId = CLIENT_ID,
                                ClientSecret = CLIENT_SECRET,
                                UserName = username.Trim(),
                                Password = password.Trim(),
                                Scope = CLIENT_SCOPE
                            });
                            // A token error, such as a rejected username or password, maps to the
                            // credentials message.
                            if (tokenResponse != null && !tokenResponse.IsError)
                            {
                                AuthModel authModel = await CreateAuthModelAsync(discoveryResponse, tokenResponse);
                                if (authModel != null)
                                {
                                    // The user check runs before the API check, and a failure at
                                    // either one leaves the stored AuthModel as it was.
                                    var userValidationResponse = await ValidateUserAsync(apiEnvironment, authModel);
                                    if (userValidationResponse)
                                    {
                                        var apiValidationResponse = await ValidateApiAsync(apiEnvironment, authModel);
                                        if (apiValidationResponse)
                                        {
                                            // The new model is saved only after both checks pass,
                                            // so a rejected login never replaces an existing
                                            // session.
                                            _preferenceService.SetAuthModel(authModel);
                                            response.IsAuthenticated = true;
                                            // The app message is fetched only after login has
                                            // succeeded. GetAppMessageAsync catches its own
                                            // exceptions, so a failure there cannot undo
                                            // IsAuthenticated.
                                            response.AppMessage = await GetAppMessageAsync(authModel);
                                        }
                                        else
                                        {
                                            response.ErrorMessage = INVALID_API_ERROR_MESSAGE;
                                        }
                                    }
                                    else
                                    {
                                        response.ErrorMessage = INVALID_USER_ERROR_MESSAGE;
                                    }
                                }
                                else
                                {
                                    response.ErrorMessage = INVALID_AUTHMODEL_ERROR_MESSAGE;
                                }
                            }
                            else
                            {
                                response.ErrorMessage = INVALID_CREDENTIALS_ERROR_MESSAGE;
                            }
                        }
                    }
                    else
                    {
                        response.ErrorMessage = INVALID_AUTHENTICATION_ERROR_MESSAGE;
                    }
                }
            }
            catch
            {
                response.ErrorMessage = EXCEPTION_ERROR_MESSAGE;
            }

            return response;
        }

        /// <summary>
        /// Returns whether the stored session can still be used, refreshing the tokens first when
        /// that is possible. Any failure, thrown or returned, gives false.
        /// </summary>
        public async Task<bool> ReauthenticateUserAsync()
        {
            var isValid = false;

            try
            {
                var apiEnvironment = _preferenceService.GetApiEnvironment();
                var authModel = _preferenceService.GetAuthModel();
                if (authModel.IsValid())
                {
                    // A refresh happens only when the access token has expired and the device is
                    // online. In every other case the else branch decides.
                    if (authModel.IsAccessTokenExpired() && _networkService.IsConnected())
                    {
                        using (var httpClient = new HttpClient())
                        {
                            // Unlike login, the discovery result is not checked here: a null
                            // response passes a null Address, and the token response alone decides
                            // the outcome.
                            var discoveryResponse = await httpClient.GetDiscoveryDocumentAsync(CreateDiscoveryDocumentRequest(apiEnvironment.AuthApi));
                            {
                                var tokenResponse = await httpClient.RequestRefreshTokenAsync(new RefreshTokenRequest
                                {
                                    Address = discoveryResponse?.TokenEndpoint,
                                    ClientId = CLIENT_ID,
                                    ClientSecret = CLIENT_SECRET,
                                    RefreshToken = authModel.RefreshToken
                                });
                                // If the refresh fails, isValid stays false and the stored model
                                // is not touched.
                                if (tokenResponse != null && !tokenResponse.IsError)
                                {
                                    // The refreshed model replaces the old one and carries
                                    // whatever refresh token the server just returned.
                                    authModel = await CreateAuthModelAsync(discoveryResponse, tokenResponse);
                                    if (authModel != null)
                                    {
                                        var userValidationResponse = await ValidateUserAsync(apiEnvironment, authModel);
                                        if (userValidationResponse)
                                        {
                                            var apiValidationResponse = await ValidateApiAsync(apiEnvironment, authModel);
                                            if (apiValidationResponse)
                                            {
                                                _preferenceService.SetAuthModel(authModel);
                                                isValid = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For example, an access token that is still valid while online, or an
                        // expired one while offline, both give true as long as the refresh token
                        // has not expired.
                        isValid = !authModel.IsRefreshTokenExpired();
                    }
                }
            }
            catch (Exception)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Asks the business layer whether the user may use this product. When there is no
        /// connection, the check is skipped and the user counts as valid.
        /// </summary>
        private async Task<bool> ValidateUserAsync(ApiEnvironmentViewModel apiEnvironment, AuthModel authModel)
        {
            var result = false;
            if (_networkService.IsConnected())
            {
                var validateUserResponse = await new ValidateUserBusiness().ValidateUser(authModel, AppConfigurationCommon.ProductType.FSIFIELDLOG, AppConfigurationCommon.ApiEnvironment.MOBILE_4, apiEnvironment.FieldLogApi);
                result = validateUserResponse.IsValidUser;
            }
            else
            {
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Returns null when offline or when the server has no message, and an empty string if the
        /// call throws.
        /// </summary>
        private async Task<string> GetAppMessageAsync(AuthModel authModel)
        {
            try
            {
                CALBETOR.Mobile.Common.Domain.Library.Sync.AppMessage appMessage = null;

                if (_networkService.IsConnected())
                {
                    appMessage = await new ValidateUserBusiness().GetAppMessage(authModel, AppConfigurationCommon.AppMessagePlatformEnum.Android, "2");
                }

                return appMessage?.MessageText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as ValidateUserAsync: the API is checked only when online, and counts as
        /// valid otherwise.
        /// </summary>
        private async Task<bool> ValidateApiAsync(ApiEnvironmentViewModel apiEnvironment, AuthModel authModel)
        {
            var result = false;

            if (_networkService.IsConnected())
            {
                result = await new ValidateApiBusiness().ValidateApi(authModel, apiEnvironment.FieldLogApi, AppConfigurationCommon.ProductType.FSIFIELDLOG);
            }
            else
            {
                result = true;
            }


            return result;
        }

        /// <summary>
        /// The identity server may be served over http on this machine's loopback address.
        /// </summary>
        private static DiscoveryDocumentRequest CreateDiscoveryDocumentRequest(string authority)
        {
            return new DiscoveryDocumentRequest
            {
                Address = authority,
                Policy = { RequireHttps = false }
            };
        }

        /// <summary>
        /// Builds the AuthModel from the token response plus the user-info endpoint. It returns
        /// null when either input is null or no user-info response comes back.
        /// </summary>
        private async Task<AuthModel> CreateAuthModelAsync(DiscoveryDocumentResponse discoveryResponse, TokenResponse tokenResponse)
        {
            AuthModel authModel = null;

            if (discoveryResponse != null && tokenResponse != null)
            {
                UserInfoResponse userInfoResponse;
                using (var httpClient = new HttpClient())
                {
                    userInfoResponse = await httpClient.GetUserInfoAsync(new UserInfoRequest
                    {
                        Address = discoveryResponse.UserInfoEndpoint,
                        Token = tokenResponse.AccessToken
                    });
                }

                // Only a null response is rejected here. A response without a user_id claim,
                // matched case-insensitively, still builds a model, with a null UserID.
                if (userInfoResponse != null)
                {
                    authModel = new AuthModel
                    {
                        AccessToken = tokenResponse.AccessToken,
                        RefreshToken = tokenResponse.RefreshToken,
                        TokenType = tokenResponse.TokenType,
                        ExpiresIn = tokenResponse.ExpiresIn,
                        TokenGeneratedTime = DateTime.Now,
                        UserID = userInfoResponse.Claims.FirstOrDefault((x) => x.Type.Equals("user_id", StringComparison.OrdinalIgnoreCase))?.Value
                    };
                }
            }

            return authModel;
        }
    }
}
