/*
 * Holds a latitude and longitude pair, both kept as strings.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel
{
    public class PlacesLocation
    {
            public string Lat { get; set; }
            public string Lng { get; set; }
    }
}
