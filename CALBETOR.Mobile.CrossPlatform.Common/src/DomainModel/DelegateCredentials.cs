namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    /// <summary>
    /// This model is used to hold the login credentials for a delegate user login
    /// </summary>
    public class DelegateCredentials : CALBETOR.Mobile.Common.Domain.Library.Sync.DelegateCredentials

    { /// <summary>
      /// Constructor for DelegateCredentials
      /// </summary>
        public DelegateCredentials()
        {

        }
    }
}
