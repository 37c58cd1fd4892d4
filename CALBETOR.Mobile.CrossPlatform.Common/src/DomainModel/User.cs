/*
 * Profile type that ServicesBusiness.GetUserInfo builds and stores in AppConfigurationCommon.
 */
namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class User :CALBETOR.Mobile.Common.Domain.Library.Services.User 
    {

        public User()
        {
            
        }
    }
}
