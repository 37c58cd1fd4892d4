namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// This model is used to hold the validate user response
    /// </summary>
    public class ValidateUserResponse: CALBETOR.Mobile.Common.Domain.Library.Sync.ValidateUserResponse
    {
        /// <summary>
        /// Constructor for ValidateUserResponse
        /// </summary>
        public ValidateUserResponse()
        {

        }
    }
}
