/*
 * Lists three signature method cases, beginning with no employees found.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{

    /// <summary>
    /// SignatureMethod
    /// </summary>
    public enum SignatureMethod
    {
        NoEmployeesFound,
        SingleUser,
        MultiUser
    }
}
