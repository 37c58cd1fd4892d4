using CALBETOR.Mobile.FL.Android.ViewModels.Authentication;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Authentication
{
    /// <summary>
    /// Token requests against the API.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// Asks the API for an authentication token and returns the authentication response.
        /// </summary>
        /// <param name="username">The input username.</param>
        /// <param name="password">The input password.</param>
        Task<AuthenticationResponseViewModel> AuthenticateUserAsync(string username, string password);

        /// <summary>
        /// Asks the API for an authentication token and returns false if no token is returned.
        /// </summary>
        Task<bool> ReauthenticateUserAsync();
    }
}
