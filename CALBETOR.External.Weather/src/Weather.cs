/*
 * Fetches current weather and a short forecast for a location from the weather service at
 * WeatherUrl, first turning a ZIP code into coordinates through the geocoding service when needed.
 * Each public call runs CheckLocationObject, which may make a geocoding request and write the
 * coordinates back into the caller's WeatherLocation. It then builds a MapClick URL, downloads the
 * JSON synchronously and deserializes it into WeatherReturnObject.
 * CreateWeatherObjectFromWeatherReturnObject maps the current observation to a Weather, turning
 * the date text, wind degrees and condition text into a DateTime, a compass point and an icon
 * name. Errors from the location check, the download or deserialization reach the caller, while
 * failed date, wind and coordinate parses fall back to defaults.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using System.Globalization;
using System.Collections.Generic;

namespace CALBETOR.External.Weather
{
#region GoogleClasses
/// <summary>
/// Geometry of one geocoding result, of which only location is read when coordinates are taken from
/// a ZIP code lookup.
/// </summary>
public class GoogleGeometry
{
	public GoogleLocation location { get; set; }
	public string location_type { get; set; }
	public GoogleViewport viewport { get; set; }
}

public class GoogleLocation
{
    /// <summary>
    /// Kept as text and parsed with the invariant culture in ConvertZipCodeToGeoLocation, so a
    /// value that does not parse becomes 0 there rather than failing deserialization.
    /// </summary>
    public string lat { get; set; }
    public string lng { get; set; }
}

/// <summary>
/// One geocoding match, and only the first element of GoogleResponse.results is ever consulted.
/// </summary>
public class GoogleResults
{
    public GoogleGeometry geometry { get; set; }
}

public class GoogleResponse
{
    /// <summary>
    /// Deserialized but not checked anywhere in this class, so a failed lookup shows up only as an
    /// empty or missing results array.
    /// </summary>
    public string status { get; set; }
    public GoogleResults[] results { get; set; }
}

public class GoogleTypes
{
    public string street_address { get; set; }
}

public class GoogleViewport
{
    public GoogleLocation northeast { get; set; }
    public GoogleLocation southwest { get; set; }
}
#endregion

#region WeatherClasses
/// <summary>
/// Per-period forecast values from the weather service, each list indexed by forecast period in
/// step with Time.startPeriodName.
/// </summary>
public class Data
{
	/// <summary>
	/// Read by index in the forecast loop, so it must have an entry at every even index from 2 to 6
	/// that startPeriodName reaches, or the call throws an ArgumentOutOfRangeException.
	/// </summary>
	public List<string> temperature { get; set; }
	public List<string> pop { get; set; }
	public List<string> weather { get; set; }
	public List<string> iconLink { get; set; }
	public List<object> hazard { get; set; }
	public List<object> hazardUrl { get; set; }
	public List<string> text { get; set; }
}

/// <summary>
/// Latest observation from the weather service; every value arrives as text.
/// </summary>
public class Currentobservation
{
	public string Date { get; set; }
	public string Temp { get; set; }
	public string Winds { get; set; }
	public string Windd { get; set; }
	public string Relh { get; set; }
	public string Weather { get; set; }
}

/// <summary>
/// The weather service's JSON answer (FcstType=json).
/// </summary>
public class WeatherReturnObject
{
	/// <summary>
	/// Read for the current conditions, while time and data supply the forecast periods.
	/// </summary>
	public Currentobservation currentobservation { get; set; }
	public Time time { get; set; }
	public Data data { get; set; }
}

/// <summary>
/// Current conditions or one forecast period, as handed to callers.
/// </summary>
public class Weather
{
	/// <summary>
	/// Left at DateTime.MinValue when the observation date cannot be parsed, and at the default
	/// DateTime for forecast entries, which set only Temperature.
	/// </summary>
	public DateTime Date { get; set; }
	/// <summary>
	/// Copied straight from the service text with no conversion, so units and format are whatever
	/// the service sends.
	/// </summary>
	public string Temperature { get; set; }
	public string WindSpeed { get; set; }
	/// <summary>
	/// A compass point such as "SSW", an empty string for degrees outside 0 to 360, or null when
	/// the service value is not an integer.
	/// </summary>
	public string WindDirection { get; set; }
	public string Humidity { get; set; }
	public string Conditions { get; set; }
	/// <summary>
	/// Icon class name picked from the lowercased condition text, with "wi-refresh" for any
	/// condition not in the lookup table.
	/// </summary>
	public string Icon { get; set; }
}

/// <summary>
/// Forecast period labels and start times, whose indices line up with the lists in Data.
/// </summary>
public class Time
{
	public string layoutKey { get; set; }
	/// <summary>
	/// Its Count bounds the forecast loop in GetCurrentWeatherAndThreeDayForecastWithLocation.
	/// </summary>
	public List<string> startPeriodName { get; set; }
	public List<DateTime> startValidTime { get; set; }
	public List<string> tempLabel { get; set; }
}

/// <summary>
/// Where to fetch weather for: either a ZIP code, or a latitude and longitude pair that must both
/// be non-null to count. When the ZIP code is used, CheckLocationObject overwrites Latitude and
/// Longitude on this same instance with the geocoded values.
/// </summary>
public class WeatherLocation
{
    public string ZipCode { get; set; }
    public double? Longitude { get; set; }
    public double? Latitude { get; set; }
    /// <summary>
    /// Set to true to use longitude and latitude first
    /// 
    /// Set to false to convert zipcode to longitude and latitude values first
    /// </summary>
    public bool UseGeolocationFirst { get; set; }
}

/// <summary>
/// Entry point for callers; each call makes one weather request, plus one geocoding request first
/// when the location has to be resolved from a ZIP code.
/// </summary>
public class WeatherService
{
    /// <summary>
    /// Appended as the key parameter of every geocoding request URL.
    /// </summary>
    private string GoogleApiKey { get; set; }

    /// <summary>
    /// Address of the weather service's MapClick.php and of the geocoding service.
    /// </summary>
    public string WeatherUrl { get; set; } = @"http://forecast.weather.gov/MapClick.php";
    public string GeocodingUrl { get; set; } = "https://maps.googleapis.com/maps/api/geocode/json";

    /// <summary>
    /// The key is only read when a ZIP code has to be converted, so a caller that always supplies
    /// coordinates with UseGeolocationFirst set never sends it.
    /// </summary>
    public WeatherService(string googleApiKey)
    {
        GoogleApiKey = googleApiKey;
    }

    /// <summary>
    /// Returns only the current observation, mapped by CreateWeatherObjectFromWeatherReturnObject.
    /// </summary>
    public Weather GetCurrentWeather(WeatherLocation weatherLocation)
    {
        return GetCurrentWeatherWithLocation(weatherLocation);
    }

    /// <summary>
    /// Element 0 is the current observation, followed by up to three temperature-only entries taken
    /// from forecast periods 2, 4 and 6.
    /// </summary>
    public List<Weather> GetCurrentWeatherAndThreeDayForecast(WeatherLocation weatherLocation)
    {
        return GetCurrentWeatherAndThreeDayForecastWithLocation(weatherLocation);
    }

    private Weather GetCurrentWeatherWithLocation(WeatherLocation weatherLocation)
    {
        // Replaced by the mapped result on success, since any failure rethrows instead of
        // returning this empty object.
        Weather returnObject = new Weather();

        // Any failure here reaches the caller, including a missing location, a network error, bad
        // JSON or a date string shorter than four characters.
        try
        {
            // May make a geocoding request and mutate the caller's WeatherLocation before the
            // weather request is sent.
            weatherLocation = CheckLocationObject(weatherLocation);

            // Latitude and longitude are appended in the invariant culture's number formatting.
            // The HTTP endpoint is queried with FcstType=json.
            var url = WeatherUrl + "?lat=" + weatherLocation.Latitude?.ToString(CultureInfo.InvariantCulture) + "&lon=" + weatherLocation.Longitude?.ToString(CultureInfo.InvariantCulture) + "&FcstType=json";

            // A failed download or JSON parse throws here, and a null response makes the mapping
            // step throw.
            WeatherReturnObject weatherResponse = JsonConvert.DeserializeObject<WeatherReturnObject>(DownloadFromURL(url));

            returnObject = CreateWeatherObjectFromWeatherReturnObject(weatherResponse, weatherLocation);

        }
        catch(Exception)
        {
            throw;
        }

        return returnObject;
    }

    /// <summary>
    /// Builds the same request as the single-observation path and then adds forecast temperatures
    /// from the same response, so both methods cost one weather request each.
    /// </summary>
    private List<Weather> GetCurrentWeatherAndThreeDayForecastWithLocation(WeatherLocation weatherLocation)
    {
        List<Weather> returnObject = new List<Weather>();

        // As on the single-observation path, any failure reaches the caller.
        try
        {
            weatherLocation = CheckLocationObject(weatherLocation);

            var url = WeatherUrl + "?lat=" + weatherLocation.Latitude?.ToString(CultureInfo.InvariantCulture) + "&lon=" + weatherLocation.Longitude?.ToString(CultureInfo.InvariantCulture) + "&FcstType=json";

            WeatherReturnObject weatherResponse = JsonConvert.DeserializeObject<WeatherReturnObject>(DownloadFromURL(url));

            // Current conditions always come first in the list, ahead of any forecast entries.
            returnObject.Add(CreateWeatherObjectFromWeatherReturnObject(weatherResponse, weatherLocation));

            // Walks every period label, but only indices 2, 4 and 6 add an entry. With 13 periods
            // the list ends with 4 items (current plus three), with 5 periods it ends with 3 items
            // (current plus 2 and 4), and with 2 or fewer periods it holds only the current
            // observation.
            for (int periodIndex = 0; periodIndex < weatherResponse.time.startPeriodName.Count; periodIndex++)
            {
                switch (periodIndex)
                {
                    // Every second period from index 2 onward supplies one forecast temperature,
                    // read from data.temperature at the same index.
                    case 2:
                    case 4:
                    case 6:
                        {
                            // Forecast entries carry only Temperature, with Date, wind, humidity,
                            // conditions and icon left unset.
                            returnObject.Add(new Weather()
                            {
                                Temperature = weatherResponse.data.temperature[periodIndex]
                            });

                            continue;
                        }
                    default: break;
                }

                if (periodIndex == 6)
                    break;
            }

        }
        catch (Exception)
        {
            throw;
        }

        return returnObject;
    }

    /// <summary>
    /// Synchronous GET that returns the response body as a string, and a non-success HTTP status
    /// surfaces as a WebException from DownloadString.
    /// </summary>
    private string DownloadFromURL(string url)
    {
        // A new WebClient is made for each request, so the user-agent header below is set on every
        // call.
        WebClient myWebClient = new WebClient();

        // Required or weather.gov blocks your IP address
        myWebClient.Headers.Add("user-agent", "Example Forecast Client");

        return myWebClient.DownloadString(url);
    }

    /// <summary>
    /// Maps the service's current observation into a Weather. It throws if currentobservation or
    /// its Date is null, because Date is read without a null check.
    /// </summary>
    private Weather CreateWeatherObjectFromWeatherReturnObject(WeatherReturnObject weatherReturnObject, WeatherLocation weatherLocation)
    {
        Weather weather = new Weather();

        // Sentinel for an unparsed date, kept when TryParseExact fails below.
        weather.Date = DateTime.MinValue;

        // Drops the last four characters of the observation date before parsing, for example a
        // trailing zone token such as " EST". The service writes English month names and am/pm and
        // the hour without a leading zero, such as "17 Dec 9:53 am". With no year in the format,
        // the parsed date falls in the current year. If parsing fails, Date stays DateTime.MinValue.
        if (DateTime.TryParseExact(weatherReturnObject.currentobservation.Date.Substring(0, weatherReturnObject.currentobservation.Date.Length - 4), "d MMM h:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out DateTime returnDate))
        {
            weather.Date = returnDate;
        }

        weather.Temperature = weatherReturnObject.currentobservation.Temp;

        weather.WindSpeed = weatherReturnObject.currentobservation.Winds;

        // A non-numeric direction such as an empty string leaves WindDirection null rather than
        // empty.
        if (int.TryParse(weatherReturnObject.currentobservation.Windd, out int windDegrees))
        {
            weather.WindDirection = ConvertWindDegreesToDirection(windDegrees);
        }

        // Humidity and Conditions are copied as text, and Conditions also drives the icon lookup
        // below.
        weather.Humidity = weatherReturnObject.currentobservation.Relh;

        weather.Conditions = weatherReturnObject.currentobservation.Weather;

        // The icon comes from the raw condition text, so observation time and location play no
        // part in choosing it.
        weather.Icon = CurrentWeatherIconLookup(weather.Conditions, weatherLocation);

        return weather;
    }

    /// <summary>
    /// Maps whole degrees to one of 16 compass points, each covering 22.5 degrees centred on its
    /// heading. For example, 200 falls between 191.25 and 213.75, giving "SSW", and 349 and 11 both
    /// give "N".
    /// </summary>
    private string ConvertWindDegreesToDirection(int windDegrees)
    {
        string windDirection = "";

        // Negative values and values above 360 skip every branch and return the empty string.
        if (windDegrees >= 0 && windDegrees <= 360)
        {
            // North wraps around zero, so both 0 and 360 map to "N". Because the input is an
            // integer, it can never land exactly on a fractional boundary, and the else-if order
            // only settles ties in principle.
            if (windDegrees >= 348.75 && windDegrees <= 360 || windDegrees >= 0 && windDegrees <= 11.25)
                windDirection = "N";
            else if (windDegrees >= 11.25 && windDegrees <= 33.75)
                windDirection = "NNE";
            else if (windDegrees >= 33.75 && windDegrees <= 56.25)
                windDirection = "NE";
            else if (windDegrees >= 56.25 && windDegrees <= 78.75)
                windDirection = "ENE";
            else if (windDegrees >= 78.75 && windDegrees <= 101.25)
                windDirection = "E";
            else if (windDegrees >= 101.25 && windDegrees <= 123.75)
                windDirection = "ESE";
            else if (windDegrees >= 123.75 && windDegrees <= 146.25)
                windDirection = "SE";
            else if (windDegrees >= 146.25 && windDegrees <= 168.75)
                windDirection = "SSE";
            else if (windDegrees >= 168.75 && windDegrees <= 191.25)
                windDirection = "S";
            else if (windDegrees >= 191.25 && windDegrees <= 213.75)
                windDirection = "SSW";
            else if (windDegrees >= 213.75 && windDegrees <= 236.25)
                windDirection = "SW";
            else if (windDegrees >= 236.25 && windDegrees <= 258.75)
                windDirection = "WSW";
            else if (windDegrees >= 258.75 && windDegrees <= 281.25)
                windDirection = "W";
            else if (windDegrees >= 281.25 && windDegrees <= 303.75)
                windDirection = "WNW";
            else if (windDegrees >= 303.75 && windDegrees <= 326.25)
                windDirection = "NW";
            else if (windDegrees >= 326.25 && windDegrees <= 348.75)
                windDirection = "NNW";
        }

        return windDirection;
    }

    /// <summary>
    /// Decides which location fields to use. With UseGeolocationFirst set, a full coordinate pair
    /// wins and the ZIP code is the fallback, and otherwise a non-blank ZIP code wins and
    /// coordinates are the fallback. A pair with only one of Latitude or Longitude set counts as
    /// absent.
    /// </summary>
    private WeatherLocation CheckLocationObject(WeatherLocation weatherLocation)
    {
        if (weatherLocation.UseGeolocationFirst)
        {
            if (weatherLocation.Latitude != null && weatherLocation.Longitude != null)
            {
                return weatherLocation;
            }
            else if (!string.IsNullOrWhiteSpace(weatherLocation.ZipCode))
            {
                // Geocoding writes into the same instance it returns, so the caller's object ends
                // up holding the looked-up coordinates.
                return ConvertZipCodeToGeoLocation(weatherLocation);
            }
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(weatherLocation.ZipCode))
            {
                return ConvertZipCodeToGeoLocation(weatherLocation);
            }
            else if (weatherLocation.Latitude != null && weatherLocation.Longitude != null)
            {
                return weatherLocation;
            }
        }

        // Reached when no usable coordinate pair and no non-blank ZIP code exist. A null
        // weatherLocation throws a NullReferenceException earlier, at the first property read.
        throw new ArgumentNullException("Please provide either a longitude and latitude or zipcode to get weather information.");
    }

    /// <summary>
    /// Resolves the ZIP code through the geocoding service and stores the result in the passed
    /// object's Latitude and Longitude. Either value becomes 0 when its text does not parse as a
    /// number.
    /// </summary>
    private WeatherLocation ConvertZipCodeToGeoLocation(WeatherLocation weatherLocation)
    {
        double longitude = 0;
        double latitude = 0;

        // The ZIP code and key go into the query string as given.
        string googleUrl = GeocodingUrl + "?address=" + weatherLocation.ZipCode + "&key=" + GoogleApiKey;
        GoogleResponse userGeoLocation = JsonConvert.DeserializeObject<GoogleResponse>(DownloadFromURL(googleUrl));

        // Takes only the first geocoding result. An empty or missing results array throws, and the
        // public methods pass that exception on.
        weatherLocation.Longitude = double.TryParse(userGeoLocation.results[0].geometry.location.lng, NumberStyles.Float, CultureInfo.InvariantCulture, out longitude) ? longitude : 0;
        // Parsed with the invariant culture, so a decimal point is read the same whatever the
        // machine's locale.
        weatherLocation.Latitude = double.TryParse(userGeoLocation.results[0].geometry.location.lat, NumberStyles.Float, CultureInfo.InvariantCulture, out latitude) ? latitude : 0;

        return weatherLocation;
    }

    /// <summary>
    /// Normalizes the service's condition text before the exact-match lookup, so "Light Snow" with
    /// stray spaces becomes "light snow" and matches its case label. A null condition stays null
    /// and falls to the default icon.
    /// </summary>
    private string CurrentWeatherIconLookup(string weatherCondition, WeatherLocation weatherLocation)
    {
        weatherCondition = weatherCondition?.Trim()?.ToLower();  // added to fix light snow

        return GetWeatherIcon(weatherCondition);
    }

    /// <summary>
    /// Exact string match of normalized condition text to an icon class name, so a condition is
    /// only recognized if its full lowercase wording appears as a case label. Labels carrying a
    /// trailing space can never match, because the input is trimmed first.
    /// </summary>
    private string GetWeatherIcon(string weatherCondition)
    {
        string icon = "";

        switch (weatherCondition)
        {
            // Where a day form of an icon exists it is always chosen, since no time of day reaches
            // this method.
            case "overcast":
                icon = "wi-cloudy";
                break;
            case "overcast and breezy":
            case "mostly cloudy and windy":
            case "overcast and windy":
                icon = "wi-cloudy-windy";
                break;
            case "mostly cloudy":
            case "partly cloudy":
                icon = "wi-day-cloudy";
                break;
            case "mostly cloudy and breezy":
            case "partly cloudy and breezy":
            case "a few clouds and windy":
            case "partly cloudy and windy":
                icon = "wi-day-cloudy-windy";
                break;
            case "mostly cloudy with haze":
            case "partly cloudy with haze":
                icon = "wi-day-fog";
                break;
            case "fair with haze":
            case "clear with haze":
            case "haze":
                icon = "wi-day-haze";
                break;
            case "light rain and breezy":
                icon = "wi-day-rain-wind";
                break;
            case "light snow":
            case "light snow showers":
            case "light showers snow":
            case "light snow fog/mist":
            case "light snow showers fog/mist":
            case "light showers snow fog/mist":
            case "light snow showers fog":
                icon = "wi-day-snow";
                break;
            case "thunderstorm ice pellets":
            case "thunderstorm small hail/snow pellets":
            case "thunderstorm rain small hail/snow pellets":
            case "light thunderstorm rain small hail/snow pellets":
            case "heavy thunderstorm rain small hail/snow pellets":
            case "thunderstorm snow":
            case "light thunderstorm snow":
            case "heavy thunderstorm snow":
                icon = "wi-day-snow-thunderstorm";
                break;
            case "fair":
            case "clear":
            case "fair and breezy":
            case "clear and breezy":
            case "a few clouds":
            case "a few clouds with haze":
            case "a few clouds and breezy":
                icon = "wi-day-sunny";
                break;
            case "thunderstorm":
            case "thunderstorm rain":
            case "thunderstorm in vicinity":
            case "thunderstorm in vicinity fog":
            case "thunderstorm in vicinity haze":
                icon = "wi-day-thunderstorm";
                break;
            case "breezy":
            case "fair and windy":
                icon = "wi-day-windy";
                break;
            case "dust":
            case "low drifting dust":
            case "blowing dust":
            case "sand":
            case "blowing sand":
            case "low drifting sand":
            case "dust/sand whirls":
            case "dust/sand whirls in vicinity":
            case "dust storm":
            case "heavy dust storm":
            case "dust storm in vicinity":
            case "sand storm":
            case "heavy sand storm":
            case "sand storm in vicinity":
                icon = "wi-dust";
                break;
            // "overcast with haze" maps to fog here, while the partly and mostly cloudy haze
            // variants above map to "wi-day-fog".
            case "overcast with haze":
            case "fog/mist":
            case "fog":
            case "freezing fog":
            case "shallow fog":
            case "partial fog":
            case "patches of fog":
            case "fog in vicinity":
            case "freezing fog in vicinity":
            case "shallow fog in vicinity":
            case "partial fog in vicinity":
            case "patches of fog in vicinity":
            case "light freezing fog":
            case "heavy freezing fog":
                icon = "wi-fog";
                break;
            case "hail":
            case "small hail/snow pellets":
            case "light small hail/snow pellets":
            case "heavy small hail/snow pellets":
            case "showers hail":
            case "hail showers":
                icon = "wi-hail";
                break;
            case "heavy freezing drizzle rain":
            case "heavy rain freezing drizzle":
            case "rain":
            case "heavy rain":
            case "rain fog/mist":
            case "heavy rain fog/mist":
            case "rain fog":
            case "heavy rain fog":
                icon = "wi-rain";
                break;
            case "freezing rain snow":
            case "light freezing rain snow":
            case "heavy freezing rain snow":
            case "freezing drizzle snow":
            case "light freezing drizzle snow":
            case "heavy freezing drizzle snow":
            case "snow freezing rain":
            case "light snow freezing rain":
            case "heavy snow freezing rain":
            case "snow freezing drizzle":
            case "light snow freezing drizzle":
            case "heavy snow freezing drizzle":
            case "rain snow":
            case "light rain snow":
            case "heavy rain snow":
            case "snow rain":
            case "light snow rain":
            case "heavy snow rain":
                icon = "wi-rain-mix";
                break;
            case "heavy drizzle snow":
            case "rain showers":
            case "light rain showers":
            case "heavy rain showers":
            case "rain showers in vicinity":
            case "light showers rain":
            case "heavy showers rain":
            case "showers rain":
            case "showers rain in vicinity":
            case "rain showers fog/mist":
            case "light rain showers fog/mist":
            case "heavy rain showers fog/mist":
            case "rain showers in vicinity fog/mist":
            case "light showers rain fog/mist":
            case "heavy showers rain fog/mist":
            case "showers rain fog/mist":
            case "showers rain in vicinity fog/mist":
            case "showers in vicinity":
            case "showers in vicinity fog/mist":
            case "showers in vicinity fog":
            case "showers in vicinity haze":
            case "light freezing rain rain":
            case "light rain freezing rain":
            case "freezing drizzle rain":
            case "light freezing drizzle rain":
            case "rain freezing drizzle":
            case "light rain freezing drizzle":
            case "light rain":
            case "drizzle":
            case "light drizzle":
            case "heavy drizzle":
            case "light rain fog/mist":
            case "drizzle fog/mist":
            case "light drizzle fog/mist":
            case "heavy drizzle fog/mist":
            case "light rain fog":
            case "drizzle fog":
            case "light drizzle fog":
            case "heavy drizzle fog":
            case "lt rain":
                icon = "wi-showers";
                break;
            case "freezing rain":
            case "freezing drizzle":
            case "light freezing rain":
            case "light freezing drizzle":
            case "heavy freezing rain":
            case "heavy freezing drizzle":
            case "freezing rain in vicinity":
            case "freezing drizzle in vicinity":
            case "ice pellets":
            case "light ice pellets":
            case "heavy ice pellets":
            case "ice pellets in vicinity":
            case "showers ice pellets":
            case "rain ice pellets":
            case "light rain ice pellets":
            case "heavy rain ice pellets":
            case "drizzle ice pellets":
            case "light drizzle ice pellets":
            case "heavy drizzle ice pellets":
            case "ice pellets rain":
            case "light ice pellets rain":
            case "heavy ice pellets rain":
            case "ice pellets drizzle":
            case "light ice pellets drizzle":
            case "heavy ice pellets drizzle":
            case "heavy showers snow fog":
            case "freezing rain rain":
            case "heavy freezing rain rain":
            case "rain freezing rain":
            case "heavy rain freezing rain":
                icon = "wi-sleet";
                break;
            case "smoke":
                icon = "wi-smoke";
                break;
            case "drizzle snow":
            case "light drizzle snow":
            case "snow drizzle":
            case "light snow drizzle":
            case "snow":
            case "heavy snow":
            case "snow showers":
            case "heavy snow showers":
            case "showers snow":
            case "heavy showers snow":
            case "snow fog/mist":
            case "heavy snow fog/mist":
            case "snow showers fog/mist":
            case "heavy snow showers fog/mist":
            case "showers snow fog/mist":
            case "heavy showers snow fog/mist":
            case "snow fog":
            case "light snow fog":
            case "heavy snow fog":
            case "snow showers fog":
            case "heavy snow showers fog":
            case "showers snow fog":
            case "light showers snow fog":
            case "showers in vicinity snow":
            case "snow showers in vicinity":
            case "snow showers in vicinity fog/mist":
            case "snow showers in vicinity fog":
            case "snow grains":
            case "light snow grains":
            case "heavy snow grains":
                icon = "wi-snow";
                break;
            case "ice crystals":
                icon = "wi-snowflake-cold";
                break;
            case "low drifting snow":
            case "blowing snow":
            case "snow low drifting snow":
            case "snow blowing snow":
            case "light snow low drifting snow":
            case "light snow blowing snow":
            case "light snow blowing snow fog/mist":
            case "heavy snow low drifting snow":
            case "heavy snow blowing snow":
            case "heavy blowing snow":
            case "blowing snow in vicinity":
                icon = "wi-snow-wind";
                break;
            case "light thunderstorm rain":
            case "light thunderstorm rain fog/mist ":
            case "thunderstorm showers in vicinity":
            case "light thunderstorm rain haze":
            case "light thunderstorm rain fog":
            case "thunderstorm light rain":
            case "thunderstorm light rain fog/mist":
            case "thunderstorm in vicinity fog/mist":
            case "thunderstorm light rain haze":
            case "thunderstorm light rain fog":
            case "light thunderstorm rain hail":
            case "light thunderstorm rain hail fog/mist":
            case "light thunderstorm rain hail ":
            case "light thunderstorm rain hail fog":
            case "thunderstorm light rain hail":
            case "thunderstorm light rain hail fog/mist":
            case "thunderstorm light rain hail haze":
            case "thunderstorm light rain hail fog":
                icon = "wi-storm-showers";
                break;
            case "windy":
                icon = "wi-strong-wind";
                break;
            case "heavy thunderstorm rain":
            case "thunderstorm rain fog/mist":
            case "heavy thunderstorm rain fog and windy":
            case "heavy thunderstorm rain fog/mist":
            case "heavy thunderstorm rain haze":
            case "thunderstorm fog":
            case "heavy thunderstorm rain fog":
            case "thunderstorm heavy rain":
            case "thunderstorm heavy rain fog/mist":
            case "thunderstorm haze in vicinity":
            case "thunderstorm heavy rain haze":
            case "thunderstorm heavy rain fog":
            case "thunderstorm hail":
            case "heavy thunderstorm rain hail":
            case "thunderstorm rain hail fog/mist":
            case "heavy thunderstorm rain hail fog/hail":
            case "thunderstorm showers in vicinity hail":
            case "heavy thunderstorm rain hail haze":
            case "thunderstorm hail fog":
            case "heavy thunderstorm rain hail fog":
            case "thunderstorm heavy rain hail":
            case "thunderstorm heavy rain hail fog/mist":
            case "thunderstorm in vicinity hail":
            case "thunderstorm in vicinity hail haze":
            case "thunderstorm haze in vicinity hail":
            case "thunderstorm heavy rain hail haze":
            case "thunderstorm heavy rain hail fog":
                icon = "wi-thunderstorm";
                break;
            case "funnel cloud":
            case "funnel cloud in vicinity":
            case "tornado/water spout":
                icon = "wi-tornado";
                break;
            // Any unlisted condition, an empty string or null ends here, so callers get
            // "wi-refresh" rather than an empty icon.
            default:
                icon = "wi-refresh";
                break;
        }

        return icon;
    }
}
#endregion
}
