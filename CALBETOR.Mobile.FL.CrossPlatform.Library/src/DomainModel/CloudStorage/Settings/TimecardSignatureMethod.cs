/*
 * Timecard signature frequency; Disabled is value 0, so it is the default.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public enum TimecardSignatureMethod
    {
        Disabled,
        Daily,
        Weekly
    };
}
