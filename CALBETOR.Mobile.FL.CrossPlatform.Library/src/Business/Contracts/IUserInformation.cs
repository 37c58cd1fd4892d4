/*
 * Exposes the current User as a settable property shared between callers.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IUserInformation
    {
        User UserInfo { get; set; }
    }
}
