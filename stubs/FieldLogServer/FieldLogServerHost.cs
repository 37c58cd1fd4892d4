// Stand-in for the servers the field-log app talks to: its sign-in server (Identity.cs), its cloud
// API (/api/...: user and API validation, app messages and updates, sync, weather, geotagging,
// purchase order numbers, expense image storage on Azurite, images, signatures and the app log)
// and the outside weather (MapClick.php) and geocoding services that CALBETOR.External.Weather
// calls. It works on what clients send and answers from its own store, which starts from
// seed-data.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using CALBETOR.External.Weather;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace FieldLogServer
{
    public static class FieldLogServerHost
    {
        /// <summary>
        /// The storage emulator's published development account.
        /// </summary>
        public const string DevStorageAccount = "devstoreaccount1";
        public const string DevStorageKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

        /// <summary>
        /// Starts the server on url (port 0 picks a free one; app.Urls tells which) with its store in
        /// dataDirectory.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url, string dataDirectory, params string[] settings)
        {
            var app = Create(new[] { "--urls", url, "--DataDirectory", dataDirectory }.Concat(settings).ToArray());
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Settings (command line --Name value, or environment): DataDirectory (default
        /// FieldLogServer in the temp folder), SeedFile, BlobEndpoint (default http://127.0.0.1:10000/devstoreaccount1),
        /// UpdateRequired and UpdateAvailable (default false).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var config = builder.Configuration;

            var store = new TableStore(
                Path.GetFullPath(config["DataDirectory"] ?? Path.Combine(Path.GetTempPath(), "FieldLogServer")),
                config["SeedFile"] ?? Path.Combine(AppContext.BaseDirectory, "seed-data.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            var identity = new Identity(store);
            var sync = new Sync(store);
            var blobEndpoint = (config["BlobEndpoint"] ?? $"http://127.0.0.1:10000/{DevStorageAccount}").TrimEnd('/');

            identity.Map(app);
            // The sign-in server's pages for a forgotten user name or password, opened from the app's login screen.
            app.MapGet("/Account/ForgotUsername", () => ReportPage("Forgot User Name", "<p>Ask your administrator for your user name.</p>"));
            app.MapGet("/Account/ForgotPassword", () => ReportPage("Forgot Password", "<p>Ask your administrator to reset your password.</p>"));
            // The environment's web address, which the Update Required screen's Website button opens.
            app.MapGet("/", () => ReportPage("Field Log", "<p>Get the latest version of the app from your administrator.</p>"));
            MapOutsideServices(app, store);

            // Every API call but the product check and the update checks needs a signed-in user.
            UserContext CurrentUser(HttpContext context) => context.Items["user"] as UserContext;
            app.Use(async (context, next) =>
            {
                var path = context.Request.Path;
                if (path.StartsWithSegments("/api") &&
                    !path.StartsWithSegments("/api/ValidateApi") && !path.StartsWithSegments("/api/AppPlatform"))
                {
                    var userId = identity.UserIdFromRequest(context.Request);
                    var user = userId == null ? null : UserContext.Load(store, userId.Value);
                    if (user == null)
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                    context.Items["user"] = user;
                }
                await next();
            });

            var api = app.MapGroup("/api");

            api.MapGet("/ValidateUser", () => Results.Ok());
            api.MapGet("/ValidateApi", () => Results.Text("FSIAPI:4", "text/plain"));
            api.MapGet("/AppMessage", (HttpContext context, int? appPlatformID) =>
            {
                var user = CurrentUser(context);
                var now = DateTime.UtcNow;
                var message = store.Rows("AppMessage").FirstOrDefault(m =>
                    (int?)m["AppPlatformID"] == appPlatformID &&
                    (m["ClientNo"] == null || m["ClientNo"].Type == JTokenType.Null || (string)m["ClientNo"] == user.ClientID) &&
                    Sync.ParseUtc((string)m["StartDateUTC"]) <= now && now <= Sync.ParseUtc((string)m["EndDateUTC"]));
                return Identity.Json(message ?? (JToken)JValue.CreateNull());
            });
            api.MapGet("/AppPlatform/{platform}/IsUpdateRequired", (string platform) => Identity.Json(string.Equals(config["UpdateRequired"], "true", StringComparison.OrdinalIgnoreCase)));
            api.MapGet("/AppPlatform/{platform}/IsUpdateAvailable", (string platform) => Identity.Json(string.Equals(config["UpdateAvailable"], "true", StringComparison.OrdinalIgnoreCase)));

            // Sync
            api.MapGet("/Sync/Services", (HttpContext context) =>
            {
                var user = CurrentUser(context);
                var response = new JObject { ["InvalidateCache"] = false };
                foreach (var table in new[] { "Clients", "Companies", "CompanyUsers", "Users", "UserRoles" })
                {
                    response[table] = sync.SyncTable(table, new JObject { ["LastSyncDate"] = null }, user, null);
                }
                return Identity.Json(response);
            });
            foreach (var route in new[] { "/Sync/Cloud", "/Sync/CloudMigration", "/Sync/Maintenance", "/Sync/MaintenanceMigration", "/Sync/CreatePreProcessedSQLLiteDB" })
            {
                api.MapPost(route, async Task<IResult> (HttpContext context) =>
                    Identity.Json(sync.SyncCollections((JObject)await ReadJson(context.Request), CurrentUser(context))));
            }
            api.MapPost("/Sync/TCApprovals", async Task<IResult> (HttpContext context) =>
            {
                var user = CurrentUser(context);
                var request = (JObject)await ReadJson(context.Request);
                // The filter is made after the pushed rows are stored, so it sees new approvals too.
                Func<string, JObject, bool> filter = null;
                var response = sync.SyncCollections(request, user, (table, row) => (filter ??= sync.ApprovalFilter(user))(table, row));
                return Identity.Json(response);
            });
            api.MapPost("/Sync/Timecards", async Task<IResult> (HttpContext context) =>
            {
                var user = CurrentUser(context);
                var collection = (JObject)await ReadJson(context.Request);
                return Identity.Json(sync.SyncTable("Timecard", collection, user, null, (table, row) => (string)row["UserNo"] == user.UserName));
            });
            // No database is prepared ahead here, so the app builds its own.
            api.MapGet("/Sync/GetPreGeneratedSQLLiteDB", () => Results.NotFound());
            api.MapPost("/SQLiteSync/PostLocalSQLiteDBToFoundation", async (HttpContext context, string platform) =>
            {
                var user = CurrentUser(context);
                var folder = Path.Combine(store.DataDirectory, "databases");
                Directory.CreateDirectory(folder);
                var file = Path.Combine(folder, $"{user.UserID}-{platform}-{DateTime.UtcNow:yyyyMMddHHmmssfff}.sqlite");
                using (var output = File.Create(file))
                {
                    await context.Request.Body.CopyToAsync(output);
                }
                return Identity.Json(true);
            });

            // Weather, through the weather client pointed at this server's own outside services.
            api.MapGet("/Weather/WeatherCurrent", (HttpRequest request, string googleApiKey, double? latitude, double? longitude, string zipCode, bool? useGeolocationFirst) =>
            {
                var service = WeatherServiceFor(request, googleApiKey);
                try
                {
                    var weather = service.GetCurrentWeather(new WeatherLocation { Latitude = latitude, Longitude = longitude, ZipCode = zipCode, UseGeolocationFirst = useGeolocationFirst ?? true });
                    return Identity.Json(WeatherRow(weather, ObservationDate(weather)));
                }
                catch (Exception ex)
                {
                    // No location, or the weather or geocoding service failed or had nothing for it.
                    return Results.Problem(ex.Message, statusCode: StatusCodes.Status502BadGateway);
                }
            });
            api.MapGet("/Weather/WeatherForecast", (HttpRequest request, string googleApiKey, double? latitude, double? longitude, string zipCode, bool? useGeolocationFirst) =>
            {
                var service = WeatherServiceFor(request, googleApiKey);
                try
                {
                    var list = service.GetCurrentWeatherAndThreeDayForecast(new WeatherLocation { Latitude = latitude, Longitude = longitude, ZipCode = zipCode, UseGeolocationFirst = useGeolocationFirst ?? true });
                    // The first entry is now; each forecast entry after it is the next day's daytime.
                    var today = list.Count > 0 ? ObservationDate(list[0]) ?? DateTime.UtcNow.Date : DateTime.UtcNow.Date;
                    return Identity.Json(new JArray(list.Select((w, i) => WeatherRow(w, i == 0 ? ObservationDate(w) : today.Date.AddDays(i)))));
                }
                catch (Exception ex)
                {
                    // No location, or the weather or geocoding service failed or had nothing for it.
                    return Results.Problem(ex.Message, statusCode: StatusCodes.Status502BadGateway);
                }
            });

            // Geotagging
            api.MapGet("/GeoTagging/PlacesAutocomplete", (string addressSearch, double? latitude, double? longitude) =>
            {
                var matches = store.Rows("Address")
                    .Where(a => string.IsNullOrWhiteSpace(addressSearch) || ((string)a["FormattedAddress"]).Contains(addressSearch.Trim(), StringComparison.OrdinalIgnoreCase))
                    .OrderBy(a => latitude == null || longitude == null ? 0 : Miles(latitude.Value, longitude.Value, (double)a["Latitude"], (double)a["Longitude"]))
                    .Select(a => (string)a["FormattedAddress"]);
                return Identity.Json(new JArray(matches));
            });
            api.MapGet("/GeoTagging/Address", (double latitude, double longitude) =>
            {
                var nearest = Nearest(store.Rows("Address"), latitude, longitude);
                return nearest == null ? Results.NotFound() : Identity.Json(nearest["FormattedAddress"]);
            });
            api.MapGet("/GeoTagging/LatLng", (string address) =>
            {
                var match = store.Rows("Address").FirstOrDefault(a => string.Equals(((string)a["FormattedAddress"]).Trim(), address?.Trim(), StringComparison.OrdinalIgnoreCase))
                         ?? store.Rows("Address").FirstOrDefault(a => !string.IsNullOrWhiteSpace(address) && ((string)a["FormattedAddress"]).Contains(address.Trim(), StringComparison.OrdinalIgnoreCase));
                return match == null
                    ? Results.NotFound()
                    : Identity.Json(new JObject { ["Lat"] = ((double)match["Latitude"]).ToString(CultureInfo.InvariantCulture), ["Lng"] = ((double)match["Longitude"]).ToString(CultureInfo.InvariantCulture) });
            });
            api.MapPost("/GeoTagging/Report", async Task<IResult> (HttpContext context) =>
                Identity.Json(GeotaggingReport(store, CurrentUser(context), (JObject)await ReadJson(context.Request))));

            // Purchase order numbers count up per job.
            api.MapGet("/PurchaseOrder/PONumber", (HttpContext context, string jobNo) =>
            {
                var counter = store.Find("PurchaseOrderNumber", jobNo?.Trim()) ?? new JObject { ["ID"] = jobNo?.Trim(), ["NextNumber"] = 1 };
                var number = (int)counter["NextNumber"];
                counter["NextNumber"] = number + 1;
                store.Upsert("PurchaseOrderNumber", counter);
                return Identity.Json(new JObject
                {
                    ["ID"] = Guid.NewGuid().ToString(),
                    ["FinalNextPurchaseOrderNumber"] = $"{jobNo?.Trim()}-{number:D3}",
                    ["LengthError"] = null,
                    ["PurchaseOrderNumberChanged"] = null
                });
            });

            // Expense images live in a container per client and company on the storage emulator.
            api.MapGet("/Expenses/GetSharedAccesSignature", async Task<IResult> (HttpContext context) =>
            {
                var user = CurrentUser(context);
                var container = new BlobContainerClient(new Uri($"{blobEndpoint}/{user.ClientRowID}-{user.CompanyNo}"), new StorageSharedKeyCredential(DevStorageAccount, DevStorageKey));
                await container.CreateIfNotExistsAsync();
                var sas = new BlobSasBuilder(BlobContainerSasPermissions.Read | BlobContainerSasPermissions.Add | BlobContainerSasPermissions.Create |
                                             BlobContainerSasPermissions.Write | BlobContainerSasPermissions.Delete | BlobContainerSasPermissions.List,
                                             DateTimeOffset.UtcNow.AddHours(1))
                {
                    BlobContainerName = container.Name
                }.ToSasQueryParameters(new StorageSharedKeyCredential(DevStorageAccount, DevStorageKey)).ToString();
                return Identity.Json(new JObject { ["SasUrl"] = $"{container.Uri}?{sas}", ["SasToken"] = "?" + sas });
            });
            api.MapPost("/Expenses/ResizeImageMessage", async Task<IResult> (HttpContext context) =>
            {
                // The app sends the message as a JSON string holding the message's own JSON.
                var body = await ReadJson(context.Request);
                var message = body.Type == JTokenType.String ? (JObject)TableStore.Parse((string)body) : (JObject)body;
                message["ID"] = Guid.NewGuid().ToString();
                message["UserName"] = CurrentUser(context).UserName;
                message["Received"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
                store.Upsert("ImageMessage", message);
                return Identity.Json((string)message["ID"]);
            });

            // Images
            api.MapPost("/Image/SaveImages", PushRows(store, "ImageDetail"));
            api.MapGet("/Image/GetImagesByUniqueIdn", (HttpContext context, string uniqueIdn) =>
                Identity.Json(new JArray(store.Rows("ImageDetail").Where(i => (string)i["JoinKeyValue"] == uniqueIdn && !UserContext.IsDeleted(i) && CurrentUser(context).InScope(i)))));
            // Images are stored as sent, so a thumbnail is the stored image itself.
            api.MapGet("/Image/GetImageThumbnailsByUniqueIdn", (HttpContext context, string uniqueIdn) =>
                Identity.Json(new JArray(store.Rows("ImageDetail").Where(i => (string)i["JoinKeyValue"] == uniqueIdn && !UserContext.IsDeleted(i) && CurrentUser(context).InScope(i)))));
            api.MapGet("/Image/GetImageById", (HttpContext context, string id, int? type) =>
            {
                var image = store.Find("ImageDetail", id);
                if (image == null || !CurrentUser(context).InScope(image) || string.IsNullOrEmpty((string)image["ImageBase64"]))
                {
                    return Results.NotFound();
                }
                var bytes = Convert.FromBase64String((string)image["ImageBase64"]);
                context.Response.Headers.ContentDisposition = $"attachment; filename=\"{(string)image["NameOf"] ?? id}\"; size={bytes.Length}";
                return Results.Bytes(bytes, MimeType((string)image["FileType"] ?? Path.GetExtension((string)image["NameOf"] ?? "")));
            });

            // Signatures
            api.MapGet("/Signatures/UnsignedTimecards", (HttpContext context, int? weeks) =>
                Identity.Json(UnsignedTimecards(store, CurrentUser(context), weeks ?? 1)));
            api.MapPost("/Signatures/SubmitSignatures", PushRows(store, "SignedTimecard"));

            // The app's own log
            api.MapPost("/Logger/PushLogData", PushRows(store, "LogData"));

            // Web reports, opened in the app's web view with the access token in the query.
            app.MapGet("/Reports/{report}", (string report, string access_token) =>
            {
                var userId = identity.UserIdFromToken(access_token);
                var user = userId == null ? null : UserContext.Load(store, userId.Value);
                if (user == null)
                {
                    return Results.StatusCode(StatusCodes.Status401Unauthorized);
                }
                switch (report)
                {
                    case "DailyLog":
                        return ReportPage("Daily Log",
                            ReportTable(store, user, false, _ => true, "Weather", "WeatherDate", "JobNo", "GeneralConditions", "Temperature", "WeatherNote") +
                            ReportTable(store, user, false, _ => true, "Note", "NoteDate", "JobNo", "Subject", "NoteText"));
                    case "SubmittedTime":
                        return ReportPage("Submitted Time",
                            ReportTable(store, user, true, _ => true, "Timecard", "TimecardDate", "JobNo", "PhaseNo", "CostCodeNo", "EarnTypeNo", "Hours"));
                    case "SubmittedPurchaseOrders":
                        return ReportPage("Submitted Purchase Orders",
                            ReportTable(store, user, true, _ => true, "PurchaseOrderHeader", "PurchaseOrderDate", "PurchaseOrderNumber", "JobNo", "VendorNo", "Amount"));
                    case "SubmittedExpense":
                        return ReportPage("Submitted Expenses",
                            ReportTable(store, user, true, r => (int?)r["TimecardType"] == 2, "Timecard", "TimecardDate", "JobNo", "ExpenseCategoryID", "TCDescription", "Amount"));
                    default:
                        return Results.NotFound();
                }
            });

            return app;
        }

        private static IResult ReportPage(string title, string body)
        {
            var html = "<!DOCTYPE html><html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>";
            return Results.Content(html, "text/html", Encoding.UTF8);
        }

        /// <summary>
        /// The user's rows of a table that pass the filter, oldest first, as an HTML table of the given
        /// columns: the submitted ones, which the device sends as deleted from its own list, or all but
        /// those the user deleted.
        /// </summary>
        private static string ReportTable(TableStore store, UserContext user, bool submitted, Func<JObject, bool> filter, string table, params string[] columns)
        {
            var rows = store.Rows(table)
                .Where(r => (string)r["UserNo"] == user.UserName && (submitted ? UserContext.IsSubmitted(r) : UserContext.IsKept(r)) && filter(r))
                .OrderBy(r => (string)r[columns[0]], StringComparer.Ordinal);
            var html = new StringBuilder("<table id=\"" + table + "\"><tr>");
            foreach (var column in columns)
            {
                html.Append("<th>").Append(column).Append("</th>");
            }
            html.Append("</tr>");
            foreach (var row in rows)
            {
                html.Append("<tr>");
                foreach (var column in columns)
                {
                    html.Append("<td>").Append(System.Net.WebUtility.HtmlEncode(row[column]?.ToString())).Append("</td>");
                }
                html.Append("</tr>");
            }
            return html.Append("</table>").ToString();
        }

        /// <summary>
        /// A route that stores the list of rows it is sent in a table and answers them back as
        /// synced.
        /// </summary>
        private static Delegate PushRows(TableStore store, string table)
        {
            return async Task<IResult> (HttpContext context) =>
            {
                var rows = ((JArray)await ReadJson(context.Request)).Children<JObject>().ToList();
                var now = Sync.FormatUtc(DateTime.UtcNow);
                foreach (var row in rows)
                {
                    row["IsSynced"] = true;
                    row["ModifiedOn"] = now;
                }
                store.Upsert(table, rows);
                return Identity.Json(new JArray(rows));
            };
        }

        private static async Task<JToken> ReadJson(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body, Encoding.UTF8))
            {
                return TableStore.Parse(await reader.ReadToEndAsync());
            }
        }

        private static WeatherService WeatherServiceFor(HttpRequest request, string googleApiKey)
        {
            var self = $"{request.Scheme}://{request.Host}{request.PathBase}";
            return new WeatherService(googleApiKey)
            {
                WeatherUrl = self + "/MapClick.php",
                GeocodingUrl = self + "/maps/api/geocode/json"
            };
        }

        /// <summary>
        /// The observation time read by the weather client carries no year; it is this year's.
        /// </summary>
        private static DateTime? ObservationDate(Weather weather)
        {
            if (weather.Date == DateTime.MinValue.Date && weather.Date.TimeOfDay == TimeSpan.Zero)
            {
                return null;
            }
            return new DateTime(DateTime.UtcNow.Year, weather.Date.Month, weather.Date.Day, weather.Date.Hour, weather.Date.Minute, 0);
        }

        /// <summary>
        /// A weather reading as the app's Weather row: whole numbers where the row has them.
        /// </summary>
        private static JObject WeatherRow(Weather weather, DateTime? date)
        {
            int? Number(string text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? (int)Math.Round(value) : (int?)null;
            return new JObject
            {
                ["WeatherDate"] = date?.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["WeatherTime"] = date?.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ["Temperature"] = Number(weather.Temperature),
                ["WindSpeed"] = Number(weather.WindSpeed),
                ["WindUnits"] = weather.WindSpeed == null ? null : "mph",
                ["WindDirection"] = weather.WindDirection,
                ["Direction"] = weather.WindDirection,
                ["Humidity"] = Number(weather.Humidity),
                ["GeneralConditions"] = weather.Conditions,
                ["Icon"] = weather.Icon
            };
        }

        /// <summary>
        /// The outside weather service (MapClick.php, JSON form) and geocoding service, answering
        /// from the nearest seeded weather station within <see cref="NearbyMiles"/> and the seeded zip codes.
        /// </summary>
        private static void MapOutsideServices(WebApplication app, TableStore store)
        {
            // Only lat and lon are read, and any other query values sent with the request are
            // ignored. An answer comes only from a seeded station within NearbyMiles, and anything
            // farther gets not found, whereas the National Weather Service's MapClick.php
            // forecasts for any point it covers.
            app.MapGet("/MapClick.php", (double lat, double lon) =>
            {
                var station = Nearest(store.Rows("WeatherStation"), lat, lon);
                if (station == null)
                {
                    return Results.NotFound();
                }
                var offset = TimeSpan.FromHours((double)station["UtcOffsetHours"]);
                var local = DateTime.SpecifyKind(DateTime.UtcNow + offset, DateTimeKind.Unspecified);
                var periods = ((JArray)station["Periods"]).Children<JObject>().ToList();
                var names = new List<string>();
                var starts = new List<string>();
                var day = local.Hour < 18;
                var periodStart = day ? local.Date.AddHours(6) : local.Date.AddHours(18);
                for (var i = 0; i < periods.Count; i++)
                {
                    names.Add(i == 0 ? (day ? "Today" : "Tonight")
                            : day ? periodStart.DayOfWeek.ToString()
                            : periodStart.Date == local.Date ? "Tonight" : periodStart.DayOfWeek + " Night");
                    starts.Add(new DateTimeOffset(periodStart, offset).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture));
                    periodStart = periodStart.AddHours(12);
                    day = !day;
                }
                var firstIsDay = local.Hour < 18;
                var observation = (JObject)station["Observation"];
                // operationalMode is always Production and iconLink is always empty, whereas the
                // National Weather Service's answer lists an icon link for each forecast period.
                // The periods and the current observation are the seeded station's fixed values,
                // not a live reading.
                return Identity.Json(new JObject
                {
                    ["operationalMode"] = "Production",
                    ["creationDate"] = new DateTimeOffset(local, offset).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture),
                    ["location"] = new JObject { ["latitude"] = station["Latitude"], ["longitude"] = station["Longitude"], ["areaDescription"] = station["Name"] },
                    ["time"] = new JObject
                    {
                        ["layoutKey"] = "k-p12h-n" + periods.Count + "-1",
                        ["startPeriodName"] = new JArray(names),
                        ["startValidTime"] = new JArray(starts),
                        ["tempLabel"] = new JArray(periods.Select((p, i) => (i % 2 == 0) == firstIsDay ? "High" : "Low"))
                    },
                    ["data"] = new JObject
                    {
                        ["temperature"] = new JArray(periods.Select(p => p["Temperature"])),
                        ["pop"] = new JArray(periods.Select(p => p["Pop"])),
                        ["weather"] = new JArray(periods.Select(p => p["Weather"])),
                        ["iconLink"] = new JArray(),
                        ["hazard"] = new JArray(),
                        ["hazardUrl"] = new JArray(),
                        ["text"] = new JArray(periods.Select(p => p["Text"]))
                    },
                    ["currentobservation"] = new JObject
                    {
                        ["id"] = station["ID"],
                        ["name"] = station["Name"],
                        ["latitude"] = station["Latitude"],
                        ["longitude"] = station["Longitude"],
                        ["Date"] = local.ToString("d MMM h:mm ", CultureInfo.InvariantCulture) + local.ToString("tt", CultureInfo.InvariantCulture).ToLowerInvariant() + " " + station["TimeZone"],
                        ["Temp"] = observation["Temp"],
                        ["Dewp"] = observation["Dewp"],
                        ["Relh"] = observation["Relh"],
                        ["Winds"] = observation["Winds"],
                        ["Windd"] = observation["Windd"],
                        ["Gust"] = observation["Gust"],
                        ["Weather"] = observation["Weather"],
                        ["Visibility"] = observation["Visibility"],
                        ["timezone"] = station["TimeZone"]
                    }
                });
            });

            app.MapGet("/maps/api/geocode/json", (string address, string key) =>
            {
                // Any key that is not blank is accepted here, whereas Google's Geocoding API
                // answers REQUEST_DENIED for an invalid key as well as a missing one.
                if (string.IsNullOrWhiteSpace(key))
                {
                    return Identity.Json(new JObject { ["status"] = "REQUEST_DENIED", ["results"] = new JArray() });
                }
                // An address is found only when, once trimmed, it equals a seeded zip code's ID;
                // any other address gives ZERO_RESULTS. Google's geocoder, by contrast, resolves
                // free-form addresses.
                var zip = store.Rows("ZipCode").FirstOrDefault(z => (string)z["ID"] == address?.Trim());
                if (zip == null)
                {
                    return Identity.Json(new JObject { ["status"] = "ZERO_RESULTS", ["results"] = new JArray() });
                }
                // The answer always holds exactly one result, located APPROXIMATE. It leaves out
                // fields that Google returns, such as address_components, place_id and types.
                return Identity.Json(new JObject
                {
                    ["status"] = "OK",
                    ["results"] = new JArray(new JObject
                    {
                        ["formatted_address"] = $"{zip["City"]}, {zip["State"]} {zip["ID"]}, USA",
                        ["geometry"] = new JObject
                        {
                            ["location"] = new JObject { ["lat"] = zip["Latitude"], ["lng"] = zip["Longitude"] },
                            ["location_type"] = "APPROXIMATE"
                        }
                    })
                });
            });
        }

        /// <summary>
        /// How far from a point a seeded weather station or address may be and still answer for it;
        /// farther, the services these stand in for cover nothing, and the endpoint answers not found.
        /// </summary>
        private const double NearbyMiles = 25;

        /// <summary>The seeded row nearest a point on the map within <see cref="NearbyMiles"/>, or null.</summary>
        private static JObject Nearest(List<JObject> rows, double lat, double lon)
        {
            if (Math.Abs(lat) > 90 || Math.Abs(lon) > 180)
            {
                return null;
            }
            return rows.Select(r => (Row: r, Miles: Miles(lat, lon, (double)r["Latitude"], (double)r["Longitude"])))
                .Where(r => r.Miles <= NearbyMiles).OrderBy(r => r.Miles).Select(r => r.Row).FirstOrDefault();
        }

        /// <summary>
        /// Great-circle distance in miles.
        /// </summary>
        private static double Miles(double lat1, double lon1, double lat2, double lon2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(lat2 - lat1) / 2), 2) +
                    Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Pow(Math.Sin(Radians(lon2 - lon1) / 2), 2);
            return 3958.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// Stored time cards of a job and its employees within the dates, with their clock-in and
        /// clock-out places and distances from the job's location.
        /// </summary>
        private static JArray GeotaggingReport(TableStore store, UserContext user, JObject filter)
        {
            var jobNo = ((string)filter["JobNo"])?.Trim();
            var employees = (filter["EmployeeNos"] as JArray)?.Select(e => ((string)e)?.Trim()).ToList() ?? new List<string>();
            var start = Sync.ParseUtc((string)filter["StartDate"])?.Date ?? DateTime.MinValue;
            var end = Sync.ParseUtc((string)filter["EndDate"])?.Date ?? DateTime.MaxValue.Date;
            var showInside = (bool?)filter["ShowPinsInsideJobArea"] ?? true;
            var showNoLocation = (bool?)filter["ShowPinsWithNoLocation"] ?? true;

            var jobLocation = store.Rows("JobLocation").FirstOrDefault(j => ((string)j["JobNo"])?.Trim() == jobNo && !UserContext.IsDeleted(j) && user.InScope(j));
            var locations = store.Rows("TimecardLocation").Where(l => !UserContext.IsDeleted(l)).ToList();
            var employeeRows = store.Rows("Employees").Where(user.InScope).ToList();
            var report = new JArray();

            foreach (var timecard in store.Rows("Timecard").Where(t => UserContext.IsKept(t) && user.InScope(t) && ((string)t["JobNo"])?.Trim() == jobNo))
            {
                var employeeNo = ((string)timecard["EmployeeNo"])?.Trim();
                var date = Sync.ParseUtc((string)timecard["TimecardDate"])?.Date;
                if ((employees.Any() && !employees.Contains(employeeNo)) || date == null || date < start || date > end)
                {
                    continue;
                }
                var location = locations.FirstOrDefault(l => string.Equals((string)l["TimecardRecordID"], (string)timecard["RecordID"], StringComparison.OrdinalIgnoreCase));
                double? Distance(string lat, string lng)
                {
                    if (jobLocation == null || !double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out var la) || !double.TryParse(lng, NumberStyles.Float, CultureInfo.InvariantCulture, out var lo) ||
                        !double.TryParse((string)jobLocation["JobLatitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var jla) || !double.TryParse((string)jobLocation["JobLongitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var jlo))
                    {
                        return null;
                    }
                    return Miles(la, lo, jla, jlo);
                }
                // The job's radius is in feet, as the app keeps it; distances are reported in miles.
                var radius = ((double?)jobLocation?["JobRadius"] ?? 0) / 5280;
                var clockIn = Distance((string)location?["ClockInLatitude"], (string)location?["ClockInLongitude"]);
                var clockOut = Distance((string)location?["ClockOutLatitude"], (string)location?["ClockOutLongitude"]);
                // Each end's result as the app reads it: distance calculated, or why not.
                string Flag(double? distance, JToken latitude) => distance != null ? "Calculated" : string.IsNullOrEmpty((string)latitude) ? "NoLocation" : "NotCalculated";
                var inOutside = clockIn != null && clockIn > radius;
                var outOutside = clockOut != null && clockOut > radius;
                if ((!showNoLocation && clockIn == null && clockOut == null) ||
                    (!showInside && (clockIn != null || clockOut != null) && !inOutside && !outOutside))
                {
                    continue;
                }
                var employee = employeeRows.FirstOrDefault(e => ((string)e["employee_no"])?.Trim() == employeeNo);
                report.Add(new JObject
                {
                    ["EmployeeNo"] = timecard["EmployeeNo"],
                    ["UserNo"] = timecard["UserNo"],
                    ["TimecardDate"] = timecard["TimecardDate"],
                    ["StartTime"] = timecard["StartTime"],
                    ["StopTime"] = timecard["StopTime"],
                    ["IsClockedIn"] = timecard["StartTime"]?.Type == JTokenType.String && timecard["StopTime"]?.Type != JTokenType.String,
                    ["ClockInLatitude"] = location?["ClockInLatitude"],
                    ["ClockInLongitude"] = location?["ClockInLongitude"],
                    ["ClockInDistanceFromJob"] = clockIn == null ? null : Math.Round(clockIn.Value, 2),
                    ["ClockInFlag"] = Flag(clockIn, location?["ClockInLatitude"]),
                    ["IsClockInOutsideRadius"] = inOutside,
                    ["ClockOutLatitude"] = location?["ClockOutLatitude"],
                    ["ClockOutLongitude"] = location?["ClockOutLongitude"],
                    ["ClockOutDistanceFromJob"] = clockOut == null ? null : Math.Round(clockOut.Value, 2),
                    ["ClockOutFlag"] = Flag(clockOut, location?["ClockOutLatitude"]),
                    ["IsClockOutOutsideRadius"] = outOutside,
                    ["employee_full_description"] = employee?["employee_full_description"]
                });
            }
            return report;
        }

        /// <summary>
        /// The user's employee's stored time cards of the last weeks that no submitted signature
        /// covers yet.
        /// </summary>
        private static JArray UnsignedTimecards(TableStore store, UserContext user, int weeks)
        {
            // A signature lists the time cards it covers, as a list or as that list's JSON text.
            var signedIds = new HashSet<string>(store.Rows("SignedTimecard")
                .SelectMany(s => (s["UnsignedTimecardData"] as JArray ??
                                  (string.IsNullOrWhiteSpace((string)s["UnsignedTimecardsSerializedString"]) ? new JArray() : TableStore.Parse((string)s["UnsignedTimecardsSerializedString"]) as JArray))
                                 ?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                .Select(u => (string)u["ID"]));
            var since = DateTime.UtcNow.Date.AddDays(-7 * weeks);
            var jobs = store.Rows("Jobs").Where(user.InScope).ToList();
            var phases = store.Rows("Phases").Where(user.InScope).ToList();
            var costCodes = store.Rows("CostCodes").Where(user.InScope).ToList();
            var employee = store.Rows("Employees").FirstOrDefault(e => user.InScope(e) && ((string)e["employee_no"])?.Trim() == user.EmployeeNo?.Trim());
            string Describe(List<JObject> rows, string key, string value) =>
                (string)rows.FirstOrDefault(r => ((string)r[key])?.Trim() == value?.Trim())?["description"];

            var result = new JArray();
            foreach (var timecard in store.Rows("Timecard").Where(t => !UserContext.IsDeleted(t) && user.InScope(t) &&
                                                                      ((string)t["EmployeeNo"])?.Trim() == user.EmployeeNo?.Trim() &&
                                                                      Sync.ParseUtc((string)t["TimecardDate"]) >= since &&
                                                                      !signedIds.Contains((string)t["ID"])))
            {
                result.Add(new JObject
                {
                    ["ID"] = timecard["ID"],
                    ["EmployeeNo"] = timecard["EmployeeNo"],
                    ["FirstName"] = employee?["first_name"],
                    ["LastName"] = employee?["last_name"],
                    ["Suffix"] = employee?["suffix"],
                    ["TimecardDate"] = timecard["TimecardDate"],
                    ["JobNo"] = timecard["JobNo"],
                    ["JobDescription"] = Describe(jobs, "job_no", (string)timecard["JobNo"]),
                    ["PhaseNo"] = timecard["PhaseNo"],
                    ["PhaseDescription"] = Describe(phases, "phase_no", (string)timecard["PhaseNo"]),
                    ["CostCodeNo"] = timecard["CostCodeNo"],
                    ["CostCodeDescription"] = Describe(costCodes, "cost_code_no", (string)timecard["CostCodeNo"]),
                    ["TimeIn"] = timecard["StartTime"],
                    ["TimeOut"] = timecard["StopTime"],
                    ["Hours"] = (decimal?)timecard["Hours"] ?? 0
                });
            }
            return result;
        }

        private static string MimeType(string extension)
        {
            switch (extension?.Trim('.').ToLowerInvariant())
            {
                case "png": return "image/png";
                case "gif": return "image/gif";
                case "pdf": return "application/pdf";
                case "jpg":
                case "jpeg": return "image/jpeg";
                default: return "application/octet-stream";
            }
        }
    }
}
