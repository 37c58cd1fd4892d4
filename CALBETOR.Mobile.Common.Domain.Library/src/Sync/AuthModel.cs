using System;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    /// <summary>
    /// OAuth token set for a signed-in user. TokenGeneratedTime is when the token was issued;
    /// DateTime.MinValue means no token has been issued yet.
    /// </summary>
    public class AuthModel
    {
        public string UserID { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        /// <summary>
        /// Lifetime of the access token in seconds, counted from TokenGeneratedTime.
        /// </summary>
        public long ExpiresIn { get; set; }
        public DateTime TokenGeneratedTime { get; set; }
    }
}
