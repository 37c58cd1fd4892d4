/*
 * Extension methods on AuthModel that report whether it holds an access token and whether its
 * access or refresh token has expired. Both expiry checks measure from TokenGeneratedTime against
 * the local clock, and an unset model counts as not expired.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class AuthenticationExtensions
    {
        /// <summary>
        /// Refresh tokens are treated as lasting 30 days (30 × 86400 seconds) from
        /// TokenGeneratedTime.
        /// </summary>
        static readonly int ThirtyDaysInSeconds = 2592000;

        /// <summary>
        /// Only checks that an access token is present; expiry is checked separately.
        /// </summary>
        public static bool IsValid(this AuthModel authModel)
        {
            return string.IsNullOrEmpty(authModel.AccessToken) == false;
        }

        public static bool IsAccessTokenExpired(this AuthModel authModel)
        {
            var isTokenExpired = false;

            // A null model or an unset generation time (DateTime.MinValue) counts as not expired.
            if (authModel != null && authModel.TokenGeneratedTime != DateTime.MinValue)
            {
                //Get current date time
                DateTime currentDateTime = DateTime.Now;

                //Get date and time value to check from authModel
                DateTime dateTimeToCheck = authModel.TokenGeneratedTime.AddSeconds(Convert.ToDouble(authModel.ExpiresIn) - 60);
                // Expiry is moved 60 seconds earlier: with ExpiresIn 3600 and a token made at
                // 10:00:00, the token reads as expired after 10:59:00.
                isTokenExpired = currentDateTime.Ticks > dateTimeToCheck.Ticks;
            }

            return isTokenExpired;
        }

        public static bool IsRefreshTokenExpired(this AuthModel authModel)
        {
            var isTokenExpired = false;

            if (authModel != null && authModel.TokenGeneratedTime != DateTime.MinValue)
            {
                //Get date and time value to check from authModel
                DateTime dateTimeToCheck = authModel.TokenGeneratedTime;
                dateTimeToCheck = dateTimeToCheck.AddSeconds(ThirtyDaysInSeconds);

                //Get current date time
                DateTime currentDateTime = DateTime.Now;

                // Unlike the access check, reaching the exact 30-day mark already counts as
                // expired.
                isTokenExpired = dateTimeToCheck.Ticks <= currentDateTime.Ticks;
            }

            return isTokenExpired;
        }
    }
}
