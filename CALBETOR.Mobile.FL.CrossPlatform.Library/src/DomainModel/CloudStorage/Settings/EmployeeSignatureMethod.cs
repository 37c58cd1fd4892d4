/*
 * Three ways to choose employees: all, all except some, only some.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public enum EmployeeSignatureMethod
    {
        IncludeAll,
        IncludeAllExcept,
        IncludeOnly
    };
}
