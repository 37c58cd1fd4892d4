using System;
using System.Globalization;
using System.Linq;
using CALBETOR.External.Weather;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.Server
{
    /// <summary>
    /// The weather client against the weather.gov-shaped and geocoding-shaped routes of the
    /// in-process server, which answer from the seeded station nearest to the seeded zip code
    /// 10001 (Central Park: 41 degrees, wind 9 from 240, humidity 65, partly cloudy; day and night
    /// periods 45, 34, 47, 38, 43, 31, 40, 29).
    /// </summary>
    public class WeatherTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public WeatherTests(ServerFixture server)
        {
            _server = server;
        }

        private WeatherService NewService(string googleApiKey = "test-key")
        {
            return new WeatherService(googleApiKey)
            {
                WeatherUrl = _server.Url + "/MapClick.php",
                GeocodingUrl = _server.Url + "/maps/api/geocode/json"
            };
        }

        [Fact]
        public void CurrentWeatherForZipCodeIsGeocodedReadAndNamed()
        {
            var location = new WeatherLocation { ZipCode = "10001", UseGeolocationFirst = false };

            var weather = NewService().GetCurrentWeather(location);

            // The zip code's coordinates are written back into the caller's location.
            Assert.Equal(40.7506, location.Latitude);
            Assert.Equal(-73.9972, location.Longitude);
            Assert.Equal("41", weather.Temperature);
            Assert.Equal("9", weather.WindSpeed);
            Assert.Equal("WSW", weather.WindDirection);
            Assert.Equal("65", weather.Humidity);
            Assert.Equal("Partly Cloudy", weather.Conditions);
            Assert.Equal("wi-day-cloudy", weather.Icon);
            var stationNow = DateTime.UtcNow.AddHours(-5);
            Assert.Equal((stationNow.Month, stationNow.Day), (weather.Date.Month, weather.Date.Day));
        }

        [Fact]
        public void ZipCodeIsGeocodedAndReadUnderACultureWhereTheDotGroupsDigits()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var location = new WeatherLocation { ZipCode = "10001", UseGeolocationFirst = false };

                var weather = NewService().GetCurrentWeather(location);

                Assert.Equal(40.7506, location.Latitude);
                Assert.Equal(-73.9972, location.Longitude);
                Assert.Equal("41", weather.Temperature);
                Assert.Equal(DateTime.Today.Year, weather.Date.Year);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnObservationAtASingleDigitHourIsReadAsThisYearsDate()
        {
            // A copy of the Central Park station, far off, whose local time is now 9 in the morning.
            var now = DateTime.UtcNow;
            var station = _server.Store.Find("WeatherStation", "KNYC");
            station["ID"] = "PHNL";
            station["Latitude"] = 21.33;
            station["Longitude"] = -157.94;
            station["UtcOffsetHours"] = 9 - now.Hour;
            _server.Store.Upsert("WeatherStation", station);

            var weather = NewService().GetCurrentWeather(new WeatherLocation { Latitude = 21.33, Longitude = -157.94, UseGeolocationFirst = true });

            Assert.Equal((now.Year, now.Month, now.Day, 9), (weather.Date.Year, weather.Date.Month, weather.Date.Day, weather.Date.Hour));
        }

        [Fact]
        public void ForecastForZipCodeIsCurrentWeatherAndEveryOtherPeriodAfterTheNext()
        {
            var forecast = NewService().GetCurrentWeatherAndThreeDayForecast(new WeatherLocation { ZipCode = "10001", UseGeolocationFirst = false });

            Assert.Equal(new[] { "41", "47", "43", "40" }, forecast.Select(w => w.Temperature));
            Assert.Equal("Partly Cloudy", forecast[0].Conditions);
            Assert.All(forecast.Skip(1), w => Assert.Null(w.Conditions));
        }

        [Fact]
        public void CoordinatesAreUsedFirstWhenAskedAndAFarPointOrFailedLookupIsReported()
        {
            // Coordinates near Chicago reach the Chicago station, whatever the zip code says.
            var chicago = NewService().GetCurrentWeather(new WeatherLocation { ZipCode = "10001", Latitude = 41.88, Longitude = -87.62, UseGeolocationFirst = true });
            Assert.Equal("NW", chicago.WindDirection);
            Assert.Equal("wi-day-snow", chicago.Icon);

            // Anchorage is far from every seeded station, so the weather service has nothing for it.
            Assert.ThrowsAny<Exception>(() => NewService().GetCurrentWeather(new WeatherLocation { Latitude = 61.2181, Longitude = -149.9003, UseGeolocationFirst = true }));

            // Without a geocoding key the lookup is refused, which the client reports as a failure.
            Assert.ThrowsAny<Exception>(() => NewService(googleApiKey: "").GetCurrentWeather(new WeatherLocation { ZipCode = "10001" }));
            Assert.ThrowsAny<Exception>(() => NewService(googleApiKey: "").GetCurrentWeatherAndThreeDayForecast(new WeatherLocation { ZipCode = "10001" }));
        }
    }
}
