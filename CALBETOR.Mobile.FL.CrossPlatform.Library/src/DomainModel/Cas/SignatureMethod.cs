/*
 * Enumerates three signature cases: no employees found, single user, multiple users.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public enum SignatureMethod
    {
        NoEmployeesFound,
        SingleUser,
        MultiUser
    };
}
