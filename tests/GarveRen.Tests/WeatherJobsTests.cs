using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Alvoro.Constants;
using GarveRen.Host;
using GarveRen.Screens;
using GarveRen.Screens.Dialogs;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace GarveRen.Tests
{
    [Collection("Cloud service")]
    public class WeatherJobsTests : IDisposable
    {
        private const string Email = "pilot@example.com";
        private const string Password = "secret";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garveren-weather-" + Guid.NewGuid().ToString("N"));
        private readonly ITestOutputHelper _out;
        private HostPlatform _platform;

        public WeatherJobsTests(ITestOutputHelper output)
        {
            _out = output;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder, "device"));
            Environment.SetEnvironmentVariable("GARVEREN_SERVICE_DIR", Path.Combine(_folder, "service"));
            Environment.SetEnvironmentVariable("GARVEREN_GPS", "-33.92,18.42");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GARVEREN_GPS", null);
        }

        [Fact]
        public void Probe()
        {
            WriteForecast();
            var app = SignIn(DateTime.Now.AddDays(180));
            var root = (RootPage)app.MainPage;
            var menu = (MainMenu)root.Master;
            var weatherRow = menu.Descendants().OfType<Label>().First(l => l.Text == "Weather").Parent as View;
            foreach (var g in weatherRow.GestureRecognizers.OfType<TapGestureRecognizer>()) g.SendTapped(weatherRow);
            RunUntil(() => PopupNavigation.Instance.PopupStack.OfType<WeatherDialog>().Any(), 10);
            var dialog = PopupNavigation.Instance.PopupStack.OfType<WeatherDialog>().Single();
            _platform.RunUntil(() => false, TimeSpan.FromSeconds(4));
            foreach (var l in dialog.Descendants().OfType<Label>()) _out.WriteLine("L: " + l.Text + " " + l.IsVisible);
            foreach (var s in _platform.Shown) _out.WriteLine(s);
        }

        private void WriteForecast()
        {
            var today = DateTime.Today;
            Func<DateTime, object> point = t => new
            {
                time = new DateTimeOffset(t), summary = "Clear", icon = "clear-day", precipitationType = "None", precipitationProbability = 0.1,
                temperature = 18.5, apparentHighTemperature = 21.0, apparentLowTemperature = 9.0, dewPoint = 9.5, humidity = 0.55,
                pressure = 1016.2, windSpeed = 4.2, windGust = 6.1, windBearing = 250, cloudCover = 0.35, uvIndex = 4, visibility = 16.1, ozone = 310,
                sunriseTime = new DateTimeOffset(t.Date.AddHours(6)), sunsetTime = new DateTimeOffset(t.Date.AddHours(20))
            };
            var forecast = new
            {
                dataPoint = point(DateTime.Now),
                dailyForecast = Enumerable.Range(0, 7).Select(d => point(today.AddDays(d))).ToArray(),
                weatherDayHours = Enumerable.Range(0, 7).Select(d => new { date = today.AddDays(d), hourlyDataPoints = Enumerable.Range(6, 13).Select(h => point(today.AddDays(d).AddHours(h))).ToArray() }).ToArray()
            };
            Directory.CreateDirectory(Path.Combine(_folder, "service"));
            File.WriteAllText(Path.Combine(_folder, "service", "weather.json"), JsonConvert.SerializeObject(new[]
            {
                new { Latitude = -33.92, Longitude = 18.42, RangeKilometres = 10, Forecast = forecast }
            }));
        }

        private App SignIn(DateTime licenceExpiry)
        {
            _platform = HostPlatform.Start(TextWriter.Null);
            App.UserEmail = null;
            var app = _platform.StartApp();
            Await(new MobileServiceClient(ClientConstants.ServerUrl).InvokeApiAsync<string>("SignUp/NewUserB", HttpMethod.Get,
                new Dictionary<string, string> { { "email", Email }, { "password", Password }, { "username", "JANE PILOT" } }));
            var users = JArray.Parse(File.ReadAllText(Path.Combine(_folder, "service", "users.json")));
            var userId = (string)users.Single()["Id"];
            var tables = Path.Combine(_folder, "service", "tables", userId);
            Directory.CreateDirectory(tables);
            File.WriteAllText(Path.Combine(tables, "LoginUser.json"), new JArray(new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["Email"] = Email, ["Description"] = "021 555 0100", ["SubscriptionExpiresOn"] = licenceExpiry
            }).ToString());

            var login = (Login)app.MainPage;
            var entries = login.Descendants().OfType<Entry>().ToList();
            entries.Single(entry => !entry.IsPassword).Text = Email;
            entries.Single(entry => entry.IsPassword).Text = Password;
            login.FindByName<Button>("SignIn").SendClicked();
            RunUntil(() => app.MainPage is RootPage && app.IocContainer.DatabaseManager.CurrentUser() != null, 60);
            _platform.RunUntil(() => false, TimeSpan.FromSeconds(2));
            return app;
        }

        private void RunUntil(Func<bool> condition, int seconds)
        {
            Assert.True(_platform.RunUntil(() =>
            {
                while (_platform.OpenAlerts.Count > 0)
                {
                    _platform.Answer(false);
                }
                return condition();
            }, TimeSpan.FromSeconds(seconds)), string.Join(Environment.NewLine, _platform.Shown));
        }

        private T Await<T>(Task<T> task)
        {
            RunUntil(() => task.IsCompleted, 10);
            return task.GetAwaiter().GetResult();
        }
    }
}
