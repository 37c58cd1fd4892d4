/*
 * Result of a user check: a validity flag and an error message.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class ValidateUserResponse
    {
        public bool IsValidUser { get; set; }

        public string ErrorMessage { get; set; }
    }
}
