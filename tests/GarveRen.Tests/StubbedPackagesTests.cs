/*
 * Each test drives real app code on the platform that AppDriver's StartPlatform brings up, and
 * _platform.RunUntil pumps that platform until a condition holds or the Wait limit runs out. The
 * GPS tests set or clear the GARVEREN_GPS environment variable between runs, so the same
 * GpsManager instance sees the device come and go without being rebuilt. The dialog test pushes
 * two popups and records, inside the event handlers, whether the top one is still on
 * PopupNavigation's stack. The logbook test stores records through the signed-in client, lets
 * PdfHelper write the PDF under _folder and reads it back with PdfSharpCore to count outline
 * entries and pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Managers;
using GarveRen.Screens.Dialogs;
using PdfSharpCore.Pdf.IO;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// App code running on the device, popup and PDF stand-ins: GpsManager polling the GPS named by GARVEREN_GPS, a
    /// dialog that closes itself through PopPopupAsync before it reports, and the printed logbook.
    /// </summary>
    [Collection("Cloud service")]
    public class StubbedPackagesTests : AppDriver
    {
        public StubbedPackagesTests()
        {
            // xUnit builds a new instance for every test method, so this runs before each test,
            // ahead of any GpsManager or popup the test creates.
            StartPlatform();
        }

        [Fact]
        public void GpsLostAndBackAfterAFixTogglesAvailabilityButKeepsTheFixForFiveMinutes()
        {
            // Three comma-separated fields: latitude, longitude and altitude, which surfaces as
            // Altitude 120 below.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", "-33.9249,18.4241,120");
            var gps = new GpsManager();
            // The lock is awaited before subscribing, so the counter sees only the loss and the
            // return, not the first fix.
            Assert.True(_platform.RunUntil(() => gps.HasLockOn, Wait));
            var availabilityChanges = 0;
            gps.GpsAvailabilityChanged += () => availabilityChanges++;

            Assert.True(gps.IsAvailable);
            // Each coordinate is shown with seven decimals, with latitude and longitude joined by
            // a comma.
            Assert.Equal("-33.9249000, 18.4241000", gps.LatitudeLongitudeText);
            Assert.Equal(120, gps.Altitude);

            // Clearing the variable takes the GPS away; availability must drop while the stored
            // fix is kept.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", null);
            Assert.True(_platform.RunUntil(() => !gps.IsAvailable, Wait));
            // A different position without an altitude field; it brings availability back but must
            // not replace the earlier fix.
            Environment.SetEnvironmentVariable("GARVEREN_GPS", "51.5,-0.12");
            Assert.True(_platform.RunUntil(() => gps.IsAvailable, Wait));

            // One event for losing the GPS and one for getting it back.
            Assert.Equal(2, availabilityChanges);
            // Still the first position, so the second reading did not overwrite the fix.
            Assert.Equal("-33.9249000, 18.4241000", gps.LatitudeLongitudeText);
        }

        [Fact]
        public void WithoutAFixEachTickTriesAgainUntilOneComes()
        {
            var gps = new GpsManager();
            var positionChanges = 0;
            gps.GpsPositionChanged += () => positionChanges++;

            // A condition that is never true just runs the platform for 1.5 seconds of polling
            // with no fix to find.
            _platform.RunUntil(() => false, TimeSpan.FromSeconds(1.5));
            Assert.False(gps.IsAvailable);
            Assert.False(gps.HasLockOn);

            Environment.SetEnvironmentVariable("GARVEREN_GPS", "51.5,-0.12");
            // The value set mid-run must be picked up by a later tick of the same manager.
            Assert.True(_platform.RunUntil(() => gps.HasLockOn, Wait));

            Assert.True(gps.IsAvailable);
            // Exactly one position event, so the ticks without a fix raised none.
            Assert.Equal(1, positionChanges);
            // Two fields only, each padded out to seven decimals.
            Assert.Equal("51.5000000, -0.1200000", gps.LatitudeLongitudeText);
        }

        [Theory]
        [InlineData(true, "True False True, open: False")]
        [InlineData(false, "Cancelled, open: False")]
        public void DialogLeavesThePopupStackBeforeItReports(bool ok, string reported)
        {
            // This one sits underneath and must still be open at the end.
            var below = new WingTypeSelectionDialog(true, true, true);
            // The three flags come back through Selected; here the second is false, which is why
            // the expected text reads True False True.
            var dialog = new WingTypeSelectionDialog(true, false, true);
            // Pushed first, so a correct pop removes only the dialog on top of it.
            PopupNavigation.Instance.PushAsync(below);
            PopupNavigation.Instance.PushAsync(dialog);
            string result = null;
            // Each handler records whether the dialog is still on the stack at the moment it
            // reports; the expected open: False means it was removed first.
            dialog.Selected += (fixedWing, rotaryWing, multiRotor) =>
                result = $"{fixedWing} {rotaryWing} {multiRotor}, open: {PopupNavigation.Instance.PopupStack.Contains(dialog)}";
            dialog.Cancelled += () => result = $"Cancelled, open: {PopupNavigation.Instance.PopupStack.Contains(dialog)}";

            if (ok)
            {
                // The first button found in the dialog's logical tree is taken as the confirming
                // one.
                Buttons(dialog).First().SendClicked();
            }
            else
            {
                // The back button must end in Cancelled rather than Selected.
                dialog.SendBackButtonPressed();
            }

            // The report can come after an awaited pop, so the platform is run until a handler has
            // set the result.
            Assert.True(_platform.RunUntil(() => result != null, Wait));
            Assert.Equal(reported, result);
            // Only the lower dialog is left, so exactly one popup was popped.
            Assert.Equal(new[] { below }, PopupNavigation.Instance.PopupStack);
        }

        [Theory]
        [InlineData(20, "Title Details1")]
        [InlineData(21, "Title Details1 Details2")]
        public void PrintedAircraftLogbookPutsTwentyFlightsOnEachDetailPage(int flights, string pages)
        {
            var ioc = StartSignedIn("JANE PILOT");
            var aircraft = new Aircraft { Description = "Cessna 150", OwnerId = Email };
            // Stored before the flights, which point to it through aircraft.Id.
            Run(ioc.AlvoroMobileClient.InsertAsync(aircraft));
            // One flight per day going back from now; 20 flights fill a single detail page and a
            // 21st spills onto a second.
            for (var i = 0; i < flights; i++)
            {
                Run(ioc.AlvoroMobileClient.InsertAsync(new AircraftFlight
                {
                    AircraftId = aircraft.Id, StartTime = DateTime.Now.AddDays(-i), OperationType = 1, LandingType = 3, HobbsMeter = 600, Location = "FIELD"
                }));
            }

            // Writes a file named logbook.pdf somewhere under _folder.
            new PdfHelper(ioc).GenerateAndDisplayLogbook(new EditAircraftViewModel(ioc, aircraft.Id));

            // Single() also fails if more than one logbook.pdf was written.
            var pdf = PdfReader.Open(Directory.GetFiles(_folder, "logbook.pdf", SearchOption.AllDirectories).Single(), PdfDocumentOpenMode.ReadOnly);
            // Each page has one outline entry: Title first, then Details1, Details2 and so on.
            Assert.Equal(pages, string.Join(" ", pdf.Outlines.Select(page => page.Title)));
            // The page count must match the outline count, so no page lacks an entry.
            Assert.Equal(pages.Split(' ').Length, pdf.PageCount);
        }

        /// <summary>
        /// The buttons under the element, in the order the page declares them.
        /// </summary>
        private static IEnumerable<Button> Buttons(Element element)
        {
            // Depth first: a child that is a Button comes before any buttons nested inside it, and
            // siblings keep the page's order.
            return ((IElementController)element).LogicalChildren
                .SelectMany(child => (child is Button button ? new[] { button } : Enumerable.Empty<Button>()).Concat(Buttons(child)));
        }
    }
}
