// Stands in for the app's own cloud service (its custom APIs and the table endpoints of offline sync), which can't be
// had. It runs in-process behind MobileServiceClient and keeps everything as files in the folder named by the setting
// GARVEREN_SERVICE_DIR (default: GarveRenService under the local application data):
//   users.json              the registered users (email, user name, salted password hash, token, sign-up details)
//   tables/<user id>/<Table>.json   each user's rows of each synced table
//   legality.json           airports and no-fly zones: a list of LegalLocationItem as the app reads them (ItemType 1 with
//                           AirportItem, whose RangeAllowedKilometres is the radius around it; ItemType 2 with NoFlyZoneItem:
//                           ZoneType 0 a circle of RangeAllowed metres around Position, ZoneType 1 the AreaPolygon)
//   weather.json            forecasts: a list of { Latitude, Longitude, RangeKilometres, Forecast } (Forecast as WeatherItem)
//   records.log             one JSON line per recorded call (Auth/Resend, Auth/HowToPay, Lf/S, Lf/F, Lf/C)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    internal sealed class CloudService
    {
        private static readonly object Gate = new object();
        private readonly string _folder;

        private CloudService(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
        }

        private string UsersFile => Path.Combine(_folder, "users.json");

        internal static CloudService Open()
        {
            var folder = Environment.GetEnvironmentVariable("GARVEREN_SERVICE_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GarveRenService");
            }
            return new CloudService(folder);
        }

        /// <summary>Answers a custom API call with JSON; a refused or unknown call throws.</summary>
        internal string Invoke(string api, string method, IDictionary<string, string> parameters)
        {
            if (api == "License/CheckVersion2")
            {
                throw new InvalidOperationException("License/CheckVersion2 refused: this service issues no licence.");
            }

            var p = parameters ?? new Dictionary<string, string>();
            lock (Gate)
            {
                switch (method.ToUpperInvariant() + " " + api)
                {
                    case "POST Auth":
                        return Answer(SignIn(p));
                    case "POST Auth/Resend":
                        return Answer(FindUser(p["email"]) == null ? "InvalidUser" : Record(api, p));
                    case "GET SignUp/NewUserB":
                        return Answer(SignUp(p));
                    case "GET System/Status":
                        return Status().ToString(Formatting.None);
                    case "GET Legality/IsLocationLegal":
                        return Legality(Coordinate(p["latitude"]), Coordinate(p["longitude"])).ToString(Formatting.None);
                    case "GET Weather/GetWeather":
                        return Weather(Coordinate(p["latitude"]), Coordinate(p["longitude"])).ToString(Formatting.None);
                    case "POST Auth/HowToPay":
                    case "GET Lf/S":
                    case "GET Lf/F":
                    case "GET Lf/C":
                        return Answer(Record(api, p));
                    default:
                        throw new InvalidOperationException($"404 Not Found: {method} {api}");
                }
            }
        }

        /// <summary>The rows of the table that belong to the user holding the token.</summary>
        internal List<JObject> Read(string token, string table)
        {
            lock (Gate)
            {
                return LoadRows(UserByToken(token), table);
            }
        }

        /// <summary>Applies one pushed operation (insert, update or delete) to the user's table.</summary>
        internal void Apply(string token, string table, string kind, JObject row)
        {
            lock (Gate)
            {
                var user = UserByToken(token);
                var rows = LoadRows(user, table);
                rows.RemoveAll(existing => (string)existing["Id"] == (string)row["Id"]);
                if (kind != "delete")
                {
                    rows.Add(row);
                }
                Save(TableFile(user, table), new JArray(rows));
            }
        }

        private string SignIn(IDictionary<string, string> p)
        {
            var user = FindUser(p["email"]);
            if (user == null)
            {
                return "InvalidUser";
            }
            return Hash(p["password"], (string)user["Salt"]) == (string)user["PasswordHash"] ? (string)user["Token"] : "InvalidPassword";
        }

        private string SignUp(IDictionary<string, string> p)
        {
            p.TryGetValue("email", out var email);
            p.TryGetValue("password", out var password);
            p.TryGetValue("username", out var userName);
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(userName))
            {
                return "[ERROR] An email address, a password and a user name are required.";
            }
            if (FindUser(email) != null)
            {
                return "UserAlreadyExists";
            }

            var salt = Guid.NewGuid().ToString("N");
            var token = Guid.NewGuid().ToString("N");
            var details = JObject.FromObject(p.Where(x => x.Key != "password").ToDictionary(x => x.Key, x => x.Value));
            var users = Load(UsersFile);
            var user = new JObject
            {
                ["Id"] = Guid.NewGuid().ToString("N"),
                ["Email"] = email.Trim().ToLowerInvariant(),
                ["UserName"] = userName,
                ["Salt"] = salt,
                ["PasswordHash"] = Hash(password, salt),
                ["Token"] = token,
                ["SignUp"] = details
            };
            users.Add(user);
            Save(UsersFile, users);

            // The account's profile row, holding what the sign-up sent (numbers and true/false); the app fills in the rest when it reads it.
            var profile = new JObject { ["Id"] = Guid.NewGuid().ToString(), ["Email"] = user["Email"], ["SignUpDate"] = DateTime.UtcNow };
            foreach (var (parameter, column) in new[] { ("signUpSource", "SignUpSource"), ("signUpOs", "SignUpOs"), ("signUpDevice", "SignUpDeviceType"), ("exposePrivateInformation", "ExposePrivateInformation") })
            {
                if (p.TryGetValue(parameter, out var value))
                {
                    profile[column] = JToken.Parse(value);
                }
            }
            Save(TableFile(user, "LoginUser"), new JArray(profile));
            return token;
        }

        private JArray Status()
        {
            var folders = Directory.Exists(Path.Combine(_folder, "tables")) ? Directory.GetDirectories(Path.Combine(_folder, "tables")) : new string[0];
            long Count(string table) => folders.Sum(folder => (long)Load(Path.Combine(folder, table + ".json")).Count);
            return new JArray(
                "[PilotCount]" + Load(UsersFile).Count,
                "[AircraftCount]" + Count("Aircraft"),
                "[AircraftFlightCount]" + Count("AircraftFlight"));
        }

        private JArray Legality(double latitude, double longitude)
        {
            var found = new JArray();
            foreach (var item in Load(Path.Combine(_folder, "legality.json")).Cast<JObject>())
            {
                var airport = item["AirportItem"] as JObject;
                var zone = item["NoFlyZoneItem"] as JObject;
                if ((int)item["ItemType"] == 1 && airport != null)
                {
                    var kilometres = DistanceKilometres(latitude, longitude, Coordinate((string)airport["Latitude"]), Coordinate((string)airport["Longitude"]));
                    if (kilometres > (double)airport["RangeAllowedKilometres"])
                    {
                        continue;
                    }
                    airport["RangeInKilometres"] = (int)Math.Round(kilometres);
                }
                else if ((int)item["ItemType"] == 2 && zone != null)
                {
                    var inside = (int)zone["ZoneType"] == 0
                        ? DistanceKilometres(latitude, longitude, Coordinate((string)zone["Position"]["Latitude"]), Coordinate((string)zone["Position"]["Longitude"])) * 1000 <= (double)zone["RangeAllowed"]
                        : InsidePolygon(latitude, longitude, zone["AreaPolygon"].Select(point => (Coordinate((string)point["Latitude"]), Coordinate((string)point["Longitude"]))).ToList());
                    if (!inside)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
                found.Add(item);
            }
            return found;
        }

        private JToken Weather(double latitude, double longitude)
        {
            var forecast = Load(Path.Combine(_folder, "weather.json")).FirstOrDefault(entry =>
                DistanceKilometres(latitude, longitude, (double)entry["Latitude"], (double)entry["Longitude"]) <= (double)entry["RangeKilometres"]);
            return forecast?["Forecast"] ?? throw new InvalidOperationException("404 Not Found: no forecast for this position.");
        }

        private string Record(string api, IDictionary<string, string> p)
        {
            var line = new JObject { ["Api"] = api, ["At"] = DateTime.UtcNow, ["Parameters"] = JObject.FromObject(p) };
            File.AppendAllText(Path.Combine(_folder, "records.log"), line.ToString(Formatting.None) + Environment.NewLine);
            return "OK";
        }

        private JObject FindUser(string email)
        {
            var key = (email ?? string.Empty).Trim().ToLowerInvariant();
            return Load(UsersFile).Cast<JObject>().FirstOrDefault(user => (string)user["Email"] == key);
        }

        private JObject UserByToken(string token)
        {
            return Load(UsersFile).Cast<JObject>().FirstOrDefault(user => token != null && (string)user["Token"] == token)
                ?? throw new UnauthorizedAccessException("401 Unauthorized: sign in first.");
        }

        private List<JObject> LoadRows(JObject user, string table)
        {
            return Load(TableFile(user, table)).Cast<JObject>().ToList();
        }

        private string TableFile(JObject user, string table)
        {
            return Path.Combine(_folder, "tables", (string)user["Id"], table + ".json");
        }

        private static JArray Load(string file)
        {
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        private static void Save(string file, JArray content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content.ToString(Formatting.Indented));
        }

        private static string Answer(string text)
        {
            return JsonConvert.SerializeObject(text);
        }

        private static string Hash(string password, string salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, System.Text.Encoding.UTF8.GetBytes(salt), 10000))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        // Coordinates arrive as text; a comma is read as the decimal mark, as the app itself does.
        private static double Coordinate(string text)
        {
            return double.Parse(text.Replace(",", ".").Trim(), CultureInfo.InvariantCulture);
        }

        // Great-circle distance (haversine) on a sphere of the earth's mean radius.
        private static double DistanceKilometres(double lat1, double lon1, double lat2, double lon2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(lat2 - lat1) / 2), 2)
                    + Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Pow(Math.Sin(Radians(lon2 - lon1) / 2), 2);
            return 6371.0 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        // Ray casting on latitude/longitude taken as plane coordinates (zones are small).
        private static bool InsidePolygon(double latitude, double longitude, List<(double Latitude, double Longitude)> polygon)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                if ((polygon[i].Latitude > latitude) != (polygon[j].Latitude > latitude)
                    && longitude < (polygon[j].Longitude - polygon[i].Longitude) * (latitude - polygon[i].Latitude) / (polygon[j].Latitude - polygon[i].Latitude) + polygon[i].Longitude)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
