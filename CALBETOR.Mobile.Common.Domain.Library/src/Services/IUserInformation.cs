/*
 * Contract for an object that holds a User instance.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    public interface IUserInformation
    {
        User UserInfo { get; set; }
    }
}
