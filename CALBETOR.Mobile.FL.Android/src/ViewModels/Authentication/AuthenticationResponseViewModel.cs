/*
 * Carries an authentication outcome: a success flag, an error message and an app message.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.Authentication
{
    public class AuthenticationResponseViewModel
    {
        public bool IsAuthenticated { get; set; }

        public string ErrorMessage { get; set; }

        public string AppMessage { get; set; }
    }
}
