using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Managers;
using GarveRen.Screens.Dialogs;
using GarveRen.Screens.Dialogs.Weather;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxyPlot.Annotations;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The weather jobs from the start: a signed-in user with a licence date stored, the GPS at GARVEREN_GPS and a
    /// week's forecast for that position at the service; Weather from the menu, each element's detail, the safety
    /// index settings and the units, as the user sees them and as the profile keeps them.
    /// </summary>
    [Collection("Cloud service")]
    public class WeatherJobsTests : AppDriver
    {
        private const string Gps = "-33.92,18.42";
        private const string Green = "#FF43A047";
        private const string Amber = "#FFFB8C00";
        private const string Red = "#FFE53935";

        public WeatherJobsTests()
        {
            Environment.SetEnvironmentVariable("GARVEREN_GPS", Gps);
            Network.Online = true;
            DependencyService.Register<IConnectivityManager, Network>();
        }

        public override void Dispose()
        {
            DependencyService.Register<IConnectivityManager, ConnectivityManager>();
            base.Dispose();
        }

        #region Jobs

        [Fact]
        public void WeatherFromTheMenuShowsTheForecastForTheGpsPositionInTheColoursOfTheUsersLimits()
        {
            WriteForecast();
            SignIn(180);
            var weather = OpenWeather();

            // Flyability: today's 9:00 (14 km/h) between the default limits of 10 and 20 km/h, 12:00 (29 km/h) above.
            var days = Enumerable.Range(0, 7).Select(day => DateTimeHelper.DateTimeToDayOnly(DateTime.Today.AddDays(day))).ToList();
            Assert.Equal(Enumerable.Range(6, 13).Select(hour => hour.ToString()).Concat(days.Select(day => day.ToUpperInvariant())),
                Texts(weather.FindByName<StackLayout>("layoutFlyability")));
            Assert.Equal(new[] { Green, Green, Green, Amber, Green, Green, Red, Green }, Enumerable.Range(6, 8).Select(hour => Cell(weather, hour + "_0")));
            Assert.Equal(Green, Cell(weather, "12_1"));

            TapText(weather, "Current");
            Assert.Equal(new[] { "100%", "7 km/h", "Gusts of 9 km/h are 25% above the wind speed", "15°C", "5°C", "10% chance of precipitation", "16.1 km" },
                Texts(weather).SkipWhile(text => text != "Safety Index").Where((text, index) => index % 2 == 1).Take(7));

            TapText(weather, "Daily");
            var daily = Cells(weather.FindByName<ListView>("listViewDailyForecastGrid"));
            Assert.Equal(days, daily.Select(cell => cell.Text.Split(" | ")[0]));
            Assert.Equal("Clear | SAFE | WSW 250° | 7 - 9 km/h | 9°C - 21°C | 100%", daily[0].Text.Substring(days[0].Length + 3));
            Assert.Equal((Green, Red), (daily[0].Colour, daily[1].Colour));

            TapText(weather, "Hourly");
            var hours = Cells(weather.FindByName<ListView>("listViewHourlyForecastGrid"));
            Assert.Equal(13, hours.Count);
            Assert.Equal((Amber, Red), (hours[3].Colour, hours[6].Colour));

            // The forecast is kept on the device as the last known weather.
            var kept = JsonConvert.DeserializeObject<WeatherItem>(File.ReadAllText(Path.Combine(_folder, "device", "GarveRen", ClientConstants.LocalWeatherFileName)));
            Assert.Equal(15, kept.DataPoint.Temperature);
            Assert.Equal(7, kept.DailyForecast.Count);
        }

        [Theory]
        [InlineData("gps", "No GPS lock")]
        [InlineData("network", "No connectivity")]
        [InlineData("forecast", "Problem fetching weather")]
        public void WithoutGpsNetworkOrForecastTheDialogSaysWhyInsteadOfTheWeather(string missing, string status)
        {
            if (missing != "forecast")
            {
                WriteForecast();
                Environment.SetEnvironmentVariable("GARVEREN_GPS", null);
            }
            SignIn(180);
            if (missing == "network")
            {
                Network.Online = false;
                Until(() => !_app.IocContainer.NetworkManager.IsNetworkAvailable, true);
                Environment.SetEnvironmentVariable("GARVEREN_GPS", Gps);
            }

            TapText(Root.Master, "Weather");
            Until(() => Top() is WeatherDialog, true);
            var weather = (WeatherDialog)Top();
            Until(() => StatusText(weather) == status, true);

            Assert.True(weather.FindByName<Image>("progressImage").Parent is StackLayout statusRow && statusRow.IsVisible);
            Assert.Equal(Color.Default.ToHex(), Cell(weather, "12_0"));
            Assert.False(File.Exists(Path.Combine(_folder, "device", "GarveRen", ClientConstants.LocalWeatherFileName)));
        }

        [Fact]
        public void ExpiredLicenceGetsTheLicenceExpiredDialogInsteadOfTheWeather()
        {
            WriteForecast();
            SignIn(-30);
            Until(() => Top() is LicenseExpiredDialog, true);
            Click(Top(), "NOT NOW THANKS");
            Until(() => Top() == null, true);

            TapText(Root.Master, "Weather");

            Until(() => Top() is LicenseExpiredDialog, true);
            Assert.DoesNotContain(PopupNavigation.Instance.PopupStack, popup => popup is WeatherDialog);
        }

        [Fact]
        public void EachElementOpensWithItsGraphAndDailyRowsTheDayArrowsMoveAndAnHourDrillsDown()
        {
            WriteForecast();
            SignIn(180);
            var weather = OpenWeather();
            var tomorrow = DateTimeHelper.DateTimeToDayOnly(DateTime.Today.AddDays(1)) + " | ";
            var elements = new (string Row, Type Dialog, double[] DailyGraph, string TomorrowRow)[]
            {
                ("Safety Index", typeof(WeatherSafetyDialog), new double[] { 100, 0, 100 }, "Clear | UNSAFE - check wind | 0% | 0%"),
                ("Wind", typeof(WindDialog), new[] { 7.2, 28.8, 7.2 }, "WSW 250° | 29 - 36 km/h | 0%"),
                ("Wind Gust", typeof(WindGustDialog), new double[] { 25, 25, 25 }, "Differential: | 25% | 29 - 36 km/h | 80%"),
                ("Temperature", typeof(TemperatureDialog), new double[] { 21, 21, 21 }, "9°C - 21°C | 100%"),
                ("Dew Point", typeof(DewPointDialog), new double[] { 5, 5, 5 }, "5°C"),
                ("Precipitation", typeof(PrecipitationDialog), new double[] { 10, 10, 10 }, "Probability: | 10% chance of precipitation | 100%"),
                ("Visibility", typeof(VisibilityDialog), new[] { 16.1, 16.1, 16.1 }, "16.1 km | 100%"),
                ("UV Index", typeof(UvIndexDialog), new double[] { 4, 4, 4 }, "4 | 95%"),
                ("Humidity", typeof(HumidityDialog), new double[] { 55, 55, 55 }, "55%"),
                ("Cloud Cover", typeof(CloudCoverDialog), new double[] { 35, 35, 35 }, "35%"),
                ("Pressure", typeof(PressureDialog), new[] { 1016.2, 1016.2, 1016.2 }, "1016.2 hPa"),
                ("Ozone", typeof(OzoneDialog), new double[] { 310, 310, 310 }, "310 DU")
            };
            TapText(weather, "Current");
            foreach (var element in elements)
            {
                TapText(weather, element.Row);
                var dialog = Top();
                Assert.IsType(element.Dialog, dialog);
                Assert.Equal(element.DailyGraph, GraphValues(dialog).Take(3).Select(value => Math.Round(value, 1)));
                SafeAndRiskyBandsMeetAtOneLimit(dialog);
                TapView(Tabs(dialog)[1]);
                Assert.Equal(tomorrow + element.TomorrowRow, Cells(dialog.Descendants().OfType<ListView>().First(Shown))[1].Text);
                Close(dialog);
            }
            TapText(weather, "Sun");
            Assert.Contains("There is enough daylight to fly: 100%", Texts(Top()));
            Close(Top());

            // The wind's hourly graph, today and then tomorrow.
            TapText(weather, "Wind");
            var wind = (WindDialog)Top();
            TapView(Tabs(wind)[2]);
            Assert.Equal(new[] { 7.2, 7.2, 7.2, 14.4, 7.2, 7.2, 28.8 }, GraphValues(wind).Take(7).Select(value => Math.Round(value, 1)));
            TapView(wind.Descendants().OfType<WeatherNavigationBarContentView>().Single().Descendants().OfType<Image>().Last());
            Assert.Contains("TOMORROW", Texts(wind));
            Assert.All(GraphValues(wind).Take(13), value => Assert.Equal(7.2, value, 1));
            Close(wind);

            // An hour of today's list, and today's 9:00 of the flyability grid, each open a nested weather dialog.
            TapText(weather, "Hourly");
            var hours = weather.FindByName<ListView>("listViewHourlyForecastGrid");
            hours.NotifyRowTapped(6, null);
            _platform.Pump();
            Assert.IsType<WeatherDialog>(Top());
            Assert.NotSame(weather, Top());
            Assert.Contains("CURRENT CONDITIONS", Texts(Top()));
            Assert.Equal(new[] { "Safety Index", "0%", "Wind", "29 km/h" }, Texts(Top()).SkipWhile(text => text != "Safety Index").Take(4));
            Close(Top());
            TapText(weather, "Flyability");
            TapView(weather.FindByName<StackLayout>("layoutFlyability").Descendants().OfType<StackLayout>().Single(cell => cell.ClassId == "9_0"));
            Assert.Equal(new[] { "Safety Index", "95%", "Wind", "14 km/h" }, Texts(Top()).SkipWhile(text => text != "Safety Index").Take(4));
        }

        [Fact]
        public void SafetyIndexSettingsAreKeptOnTheProfileReachTheServiceAndRecolourTheForecast()
        {
            WriteForecast();
            SignIn(180);
            var weather = OpenWeather();

            // Wind limits of 15 and 30 km/h: today's 9:00 (14 km/h) is now safe, 12:00 (29 km/h) between the limits.
            var settings = OpenSettings(weather);
            TapText(settings, "WIND");
            var sliders = settings.FindByName<View>("controlWindSafetyIndex").Descendants().OfType<Slider>().ToList();
            Drag(sliders[0], 15);
            Drag(sliders[1], 30);
            Assert.Equal(new[] { "SAFE", "15 km/h", "MAX", "30 km/h" }, Texts(settings).Skip(Texts(settings).IndexOf("SAFE")));
            Close(settings);
            Assert.Equal((Green, Amber), (Cell(weather, "9_0"), Cell(weather, "12_0")));
            Assert.Equal((15, 30), (Profile().WeatherWindSpeedGreenLimitKmh, Profile().WeatherWindSpeedAmberLimitKmh));
            Until(() => (int?)ServiceProfile()["WeatherWindSpeedAmberLimitKmh"] == 30, true);

            // The wind ignored: nothing counts against any hour.
            settings = OpenSettings(weather);
            TapText(settings, "WIND");
            settings.FindByName<View>("controlWindSafetyIndex").Descendants().OfType<Switch>().Single().IsToggled = true;
            Close(settings);
            Assert.Equal((Green, Green), (Cell(weather, "9_0"), Cell(weather, "12_0")));
            Assert.True(Profile().IgnoreWeatherWindSpeedIndex);

            // Back to the defaults, once confirmed.
            settings = OpenSettings(weather);
            Button(settings, "DEFAULT").SendClicked();
            Assert.True(_platform.RunUntil(() => _platform.OpenAlerts.Count > 0, Wait));
            _platform.Answer(true);
            Settle();
            Close(settings);
            Assert.Equal((Amber, Red), (Cell(weather, "9_0"), Cell(weather, "12_0")));
            Assert.Equal((10, 20, false), (Profile().WeatherWindSpeedGreenLimitKmh, Profile().WeatherWindSpeedAmberLimitKmh, Profile().IgnoreWeatherWindSpeedIndex));
        }

        [Fact]
        public void UnitsChangeEveryFigureShownAndAreKeptOnTheProfile()
        {
            WriteForecast();
            SignIn(180);
            var weather = OpenWeather();

            TapText(weather, "Unit");
            Click(weather, "IMPERIAL");
            Assert.Equal((Color.DodgerBlue, Color.LightGray), (Button(weather, "IMPERIAL").BackgroundColor, Button(weather, "METRIC").BackgroundColor));
            TapText(weather, "Current");
            Assert.Equal(new[] { "4 mph", "Gusts of 6 mph are 25% above the wind speed", "59°F", "41°F", "10% chance of precipitation", "10 mi" },
                Texts(weather).SkipWhile(text => text != "Wind").Where((text, index) => index % 2 == 1).Take(6));

            // One unit at a time, each to the next in its cycle.
            TapText(weather, "Unit");
            foreach (var row in new[] { "Wind Speed", "Temperature", "Pressure", "Visibility", "Altitude" })
            {
                TapText(weather, row);
            }
            Assert.Equal(new[] { "Wind Speed", "kn", "Temperature", "K", "Pressure", "Torr", "Visibility", "km", "Altitude", "m" },
                Texts(weather.FindByName<StackLayout>("layoutUnits")));
            Assert.Equal((Color.LightGray, Color.LightGray), (Button(weather, "IMPERIAL").BackgroundColor, Button(weather, "METRIC").BackgroundColor));
            TapText(weather, "Current");
            Assert.Equal(new[] { "4 kn", "288K", "16.1 km", "762.21 Torr" }, new[] { 1, 5, 11, 21 }.Select(index => Texts(weather).SkipWhile(text => text != "Wind").ElementAt(index)));
            Close(weather);
            // A closed dialog's model is no longer updated every second.
            var closed = (WeatherDialogViewModel)weather.BindingContext;
            closed.BottomHeadingDescription = "";
            _platform.RunUntil(() => false, TimeSpan.FromSeconds(1.5));
            Assert.Equal("", closed.BottomHeadingDescription);
            var profile = Profile();
            Assert.Equal(new short?[] { 5, 3, 5, 7, 1 }, new[] { profile.SpeedUnit, profile.TemperatureUnit, profile.PressureUnit, profile.VisibilityUnit, profile.AltitudeUnit });

            // Weather again, refreshed by a swipe down: a new forecast, ten degrees warmer, comes in the user's units.
            weather = OpenWeather();
            WriteForecast(10);
            var pull = weather.Descendants().OfType<RefreshView>().Single();
            ((IElementController)pull).SetValueFromRenderer(RefreshView.IsRefreshingProperty, true);
            Until(() => !pull.IsRefreshing && StatusText(weather) == "Weather available", true);
            TapText(weather, "Daily");
            Assert.Contains(" | 4 - 5 kn | ", Cells(weather.FindByName<ListView>("listViewDailyForecastGrid"))[0].Text);
            TapText(weather, "Hourly");
            Assert.EndsWith(" | 4 - 5 kn | 298K | 100%", Cells(weather.FindByName<ListView>("listViewHourlyForecastGrid"))[0].Text);
        }

        [Theory]
        [InlineData("WeatherWindSpeedGreenLimitKmh", "WeatherWindSpeedAmberLimitKmh", 30, 20, 10, 20)]
        [InlineData("WeatherWindSpeedGreenLimitKmh", "WeatherWindSpeedAmberLimitKmh", 20, 20, 20, 20)]
        [InlineData("WeatherWindSpeedGreenLimitKmh", "WeatherWindSpeedAmberLimitKmh", 0, 0, 10, 20)]
        [InlineData("WeatherGustDifferentialGreenLimitPerc", "WeatherGustDifferentialAmberLimitPerc", 40, 30, 20, 30)]
        [InlineData("WeatherTemperatureMinimumCelsius", "WeatherTemperatureMaximumCelsius", 10, 5, -5, 50)]
        [InlineData("WeatherDewPointMinDifferentialCelsius", "WeatherDewPointSafeDifferentialCelsius", 3, 1, 2, 5)]
        [InlineData("WeatherPrecipitationProbabilityGreenLimitPerc", "WeatherPrecipitationProbabilityAmberLimitPerc", 90, 80, 70, 80)]
        [InlineData("WeatherVisibilityMinMetres", "WeatherVisibilitySafeMetres", 500, 400, 500, 1000)]
        [InlineData("OverallWeatherSafetyRedLimitPerc", "OverallWeatherSafetyGreenLimitPerc", 80, 60, 80, 100)]
        public void LimitPairsTheWrongWayRoundAreSetBackToTheDefaultsAtTheStart(string lower, string upper, int lowerValue, int upperValue, int expectedLower, int expectedUpper)
        {
            Start();
            var database = _app.IocContainer.DatabaseManager;
            Run(database.Initialise());
            var user = new LoginUser { Email = Email };
            typeof(LoginUser).GetProperty(lower).SetValue(user, lowerValue);
            typeof(LoginUser).GetProperty(upper).SetValue(user, upperValue);
            Run(_app.IocContainer.AlvoroMobileClient.InsertAsync(user));

            database.SetIsInitialised(false);
            Run(database.Initialise());

            var stored = StoredUser();
            Assert.Equal((expectedLower, expectedUpper), ((int)typeof(LoginUser).GetProperty(lower).GetValue(stored), (int)typeof(LoginUser).GetProperty(upper).GetValue(stored)));
        }

        #endregion

        #region Driving the app

        /// <summary>
        /// A week's forecast for the GPS position, made now: calm (7 km/h) but for today's 9:00 (14 km/h, between the
        /// default limits) and 12:00 (29 km/h, above them) and tomorrow's daily wind; a degree warmer each day.
        /// </summary>
        private void WriteForecast(int warmer = 0)
        {
            var today = DateTime.Today;
            Func<DateTime, double, object> point = (time, wind) => new
            {
                time = new DateTimeOffset(time), summary = "Clear", precipitationType = "None", precipitationProbability = 0.1,
                temperature = 15 + warmer + (time.Date - today).Days, apparentHighTemperature = 21, apparentLowTemperature = 9, dewPoint = 5, humidity = 0.55,
                pressure = 1016.2, windSpeed = wind, windGust = wind * 1.25, windBearing = 250, cloudCover = 0.35, uvIndex = 4, visibility = 16.1, ozone = 310,
                sunriseTime = new DateTimeOffset(time.Date.AddHours(6)), sunsetTime = new DateTimeOffset(time.Date.AddHours(20))
            };
            // Each day's sun rises at 6:00 and sets at 20:00; for the present, today's sun rises at midnight and sets just
            // before the next, so that it is day at any hour of a run but the day's last 20 minutes.
            var now = JObject.FromObject(point(DateTime.Now, 2));
            now["sunriseTime"] = new DateTimeOffset(today);
            now["sunsetTime"] = new DateTimeOffset(today.AddDays(1).AddTicks(-1));
            var forecast = new
            {
                dataPoint = now,
                dailyForecast = Enumerable.Range(0, 7).Select(day => point(today.AddDays(day), day == 1 ? 8 : 2)),
                weatherDayHours = Enumerable.Range(0, 7).Select(day => new
                {
                    date = today.AddDays(day),
                    hourlyDataPoints = Enumerable.Range(6, 13).Select(hour => point(today.AddDays(day).AddHours(hour), day > 0 ? 2 : hour == 9 ? 4 : hour == 12 ? 8 : 2))
                })
            };
            Directory.CreateDirectory(ServiceFile(""));
            File.WriteAllText(ServiceFile("weather.json"),
                JsonConvert.SerializeObject(new[] { new { Latitude = -33.92, Longitude = 18.42, RangeKilometres = 10, Forecast = forecast } }));
        }

        /// <summary>
        /// Signs up with the profile an earlier session left at the service (contact number, the licence date, metric
        /// units), signs in through Login and answers the first-run questions with no.
        /// </summary>
        private void SignIn(int licenceDaysLeft)
        {
            SignUp(licenceDaysLeft);
            ServiceRows("LoginUser", rows =>
            {
                rows[0]["SpeedUnit"] = 3;
                rows[0]["AltitudeUnit"] = 1;
                rows[0]["VisibilityUnit"] = 1;
                rows[0]["TemperatureUnit"] = 1;
                rows[0]["PressureUnit"] = 7;
            });
            SignIn();
        }

        /// <summary>
        /// Weather from the menu, once the forecast has arrived.
        /// </summary>
        private WeatherDialog OpenWeather()
        {
            TapText(Root.Master, "Weather");
            Until(() => Top() is WeatherDialog weather && StatusText(weather) == "Weather available", true);
            return (WeatherDialog)Top();
        }

        private static string StatusText(WeatherDialog weather) =>
            ((StackLayout)weather.FindByName<Image>("progressImage").Parent).Children.OfType<Label>().Single().Text;

        /// <summary>
        /// The colour of a flyability cell, named by its hour of the day and its day ("9_0": today's 9:00).
        /// </summary>
        private string Cell(WeatherDialog weather, string hourAndDay)
        {
            if (!Texts(weather).Contains("FLYABILITY OUTLOOK"))
            {
                TapText(weather, "Flyability");
            }
            return weather.FindByName<StackLayout>("layoutFlyability").Descendants().OfType<StackLayout>().Single(cell => cell.ClassId == hourAndDay).BackgroundColor.ToHex();
        }

        /// <summary>
        /// The rows of a list as its cells show them: their texts joined and their background colour.
        /// </summary>
        private static List<(string Text, string Colour)> Cells(ListView list) =>
            ((ITemplatedItemsView<Cell>)list).TemplatedItems.Cast<ViewCell>()
                .Select(cell => (string.Join(" | ", cell.View.Descendants().OfType<Label>().Select(label => label.Text)), cell.View.BackgroundColor.ToHex())).ToList();

        /// <summary>
        /// The bottom menu's buttons, left to right.
        /// </summary>
        private static List<StackLayout> Tabs(Page page) =>
            page.Descendants().OfType<StackLayout>().Where(tab => tab.Parent is Grid && tab.GestureRecognizers.Count > 0 && tab.Children.OfType<Label>().Count() == 2).ToList();

        /// <summary>
        /// Taps the label with the text, as the view that takes the tap around it receives it.
        /// </summary>
        private void TapText(Element root, string text)
        {
            Element view = root.Descendants().OfType<Label>().First(label => label.Text == text && Shown(label));
            while (!(view is View tappable && tappable.GestureRecognizers.Count > 0))
            {
                view = view.Parent;
            }
            TapView((View)view);
        }

        private void TapView(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                tap.SendTapped(view);
            }
            Settle();
        }

        private new void Click(Element root, string text)
        {
            Button(root, text).SendClicked();
            Settle();
        }

        private static Button Button(Element root, string text) => root.Descendants().OfType<Button>().Single(button => button.Text == text && Shown(button));

        /// <summary>
        /// Lets the slider go at the value, as the user's drag ends there.
        /// </summary>
        private void Drag(Slider slider, double value)
        {
            ((ISliderController)slider).SendDragStarted();
            slider.Value = value;
            ((ISliderController)slider).SendDragCompleted();
            Settle();
        }

        /// <summary>
        /// Runs what the tap started, until the local store is free again, as a user's next tap would find it.
        /// </summary>
        private void Settle()
        {
            _platform.Pump();
            Until(() => !_app.IocContainer.LockManager.IsLocked(), true);
        }

        /// <summary>
        /// The safety index settings, from the conditions page of the weather dialog.
        /// </summary>
        private WeatherSafetyIndexSettingsDialog OpenSettings(WeatherDialog weather)
        {
            TapText(weather, "Current");
            Click(weather, "SAFETY INDEX SETTINGS");
            return (WeatherSafetyIndexSettingsDialog)Top();
        }

        /// <summary>
        /// The values of the first series of the graph shown.
        /// </summary>
        private static IEnumerable<double> GraphValues(Page page)
        {
            var series = page.Descendants().OfType<PlotView>().First(Shown).Model.Series[0];
            return series is ColumnSeries columns ? columns.Items.Select(item => item.Value) : ((DataPointSeries)series).Points.Select(point => point.Y);
        }

        /// <summary>
        /// On the daily and the hourly graph, the SAFE band starts where the RISKY band ends, so no value lies in both.
        /// </summary>
        private static void SafeAndRiskyBandsMeetAtOneLimit(Page dialog)
        {
            var model = (BaseWeatherDialogViewModel)dialog.BindingContext;
            foreach (var graph in new[] { model.WindPlotModel8Day, model.WindPlotModelHourly })
            {
                var bands = graph.Annotations.OfType<RectangleAnnotation>().ToList();
                var safe = bands.FirstOrDefault(band => band.Text == "SAFE");
                var risky = bands.FirstOrDefault(band => band.Text == "RISKY");
                if (safe == null || risky == null)
                    continue;
                var riskyLow = Math.Min(risky.MinimumY, risky.MaximumY);
                var riskyHigh = Math.Max(risky.MinimumY, risky.MaximumY);
                // SAFE runs from its limit up to the axis top (above RISKY) or from the axis bottom up to it (below).
                if (safe.MaximumY > riskyHigh)
                    Assert.Equal(riskyHigh, safe.MinimumY);
                else
                    Assert.Equal(riskyLow, safe.MaximumY);
            }
        }

        /// <summary>
        /// The signed-in user as the device holds it.
        /// </summary>
        private LoginUser Profile() => _app.IocContainer.DatabaseManager.CurrentUser();

        private JObject ServiceProfile() => ServiceRows("LoginUser").Single();

        /// <summary>
        /// The back arrow of the dialog's title bar, which saves and closes it.
        /// </summary>
        private void Close(PopupPage dialog)
        {
            TapView(dialog.Descendants().OfType<TitleContentView>().First().Descendants().OfType<Image>().First());
            Until(() => !PopupNavigation.Instance.PopupStack.Contains(dialog), true);
        }

        /// <summary>
        /// The device's network, which a test can switch off.
        /// </summary>
        public class Network : IConnectivityManager
        {
            public static bool Online { get; set; }

            public bool IsOnline() => Online;
        }

        #endregion
    }
}
