namespace CALBETOR.Mobile.Common.Domain.Library
{
    public class DomainHelper
    {
        /// <summary>
        /// Shown to end users in place of internal error detail. ErrorResult repeats this same text
        /// inline, so change both together.
        /// </summary>
        public const string GENERIC_ENDUSER_ERROR_MSG =
            "An error has occurred. Please try again, and if the problem persists, contact support.";
    }
}
