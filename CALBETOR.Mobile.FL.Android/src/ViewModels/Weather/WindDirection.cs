/*
 * Pairs a wind direction's display description with its string Id.
 */
namespace CALBETOR.Mobile.FL.Android.ViewModels.Weather
{
    public class WindDirection
    {
        public string Description { get; set; }

        public string Id { get; set; }
    }
}
