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

        /// <summary>
        /// Approval status that records submitted from the mobile app carry.
        /// </summary>
        public const string MOBILE_APPROVAL_STATUS = "A";

        /// <summary>
        /// Phase number stored right-aligned in a width of 10, the same shape ApplyPadding gives a
        /// numeric value.
        /// </summary>
        public const string DEFAULT_PHASE = "         1";
    }
}
