namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// Represents an authentication model through OAuth
    /// </summary>
    public class AuthModel:CALBETOR.Mobile.Common.Domain.Library.Sync.AuthModel
    {
        /// <summary>
        /// Constructor for AuthModel
        /// </summary>
        public AuthModel()
        {

        }
    }
}
