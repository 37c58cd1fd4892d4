using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    //Domain model for DB type GeolocationTimecards
    public class GeolocationTimecard : CALBETOR.Mobile.FL.Domain.Library.Models.GeolocationTimecard
    {
    }
}
