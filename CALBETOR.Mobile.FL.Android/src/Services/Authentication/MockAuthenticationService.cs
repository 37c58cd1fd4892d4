/*
 * Implements IAuthenticationService with no network or storage calls. Login always reports
 * IsAuthenticated without setting any message, and reauthentication always returns true.
 */
using System;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.ViewModels.Authentication;

namespace CALBETOR.Mobile.FL.Android.Services.Authentication
{
    public class MockAuthenticationService : IAuthenticationService
    {
        public async Task<AuthenticationResponseViewModel> AuthenticateUserAsync(string username, string password)
        {
            return await Task.FromResult(new AuthenticationResponseViewModel
            {
                IsAuthenticated = true
            });
        }

        public async Task<bool> ReauthenticateUserAsync()
        {
            return await Task.FromResult(true);
        }
    }
}
