/*
 * Plain holder implementing IUserInformation; UserInfo stays null until assigned.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    public class UserInformation : IUserInformation
    {
        public User UserInfo { get; set; }
    }
}
