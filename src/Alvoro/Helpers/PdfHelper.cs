/*
 * Builds a landscape PDF logbook from a view model and hands it to the file manager to save and
 * display. Both overloads follow the same path. First comes a cover page with the current user's
 * description, a title, an optional date range, a footer and a small summary grid. Then come
 * detail pages of at most twenty flights each, built by turning every flight into a
 * LogbookPrintModel row. Every service used is reached through the container passed to the
 * constructor, and the finished document is saved into a memory stream before it is closed.
 */
using Alvoro.ViewModels;
using GarveRen;
using GarveRen.Helpers;
using GarveRen.Models;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Alvoro.Helpers
{
    /// <summary>
    /// Holds no state beyond the container, and each call creates its own PdfGenerator, so separate
    /// calls never share a document.
    /// </summary>
    public class PdfHelper
    {
        /// <summary>
        /// Source of the current user, the embedded logo, the operation and landing type lists, and
        /// the file manager that receives the result.
        /// </summary>
        private readonly IIocContainer _iocContainer;

        public PdfHelper(IIocContainer iocContainer)
        {
            _iocContainer = iocContainer;
        }

        /// <summary>
        /// Builds the all-aircraft logbook. The summary takes the browse model's precomputed metric
        /// values as they are, and each detail row includes an Aircraft column.
        /// </summary>
        public void GenerateAndDisplayLogbook(LogbookBrowseViewModel model)
        {
            var generator = new PdfGenerator();
            var user = _iocContainer.DatabaseManager.CurrentUser();
            // Called before any drawing; the footer positions below are all offsets from PageWidth
            // and PageHeight, so they follow the page that Setup configures.
            generator.Setup("Title", PdfPageOrientation.Landscape);

            // Sizes in use: 36 for the title, 30 for the user name, 6 for the link text, 16 for
            // the date range and 8 for the footer captions.
            var label0Font = new PdfStandardFont(PdfFontFamily.Helvetica, 36, PdfFontStyle.Bold);
            var label1Font = new PdfStandardFont(PdfFontFamily.Helvetica, 30, PdfFontStyle.Bold);
            var label2Font = new PdfStandardFont(PdfFontFamily.Helvetica, 6, PdfFontStyle.Bold);
            var embeddedLinkFont = new PdfStandardFont(PdfFontFamily.Helvetica, 16, PdfFontStyle.Bold | PdfFontStyle.Italic);
            var smallFont = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold | PdfFontStyle.Italic);

            var drawBrush = new PdfSolidBrush(new PdfColor(Color.Black));

            // Cover lines are centred at fixed vertical offsets: the user name at 70, the title at
            // 120 and the optional date range at 200.
            generator.AddTextCentre(user.Description, 70f, label1Font, drawBrush, null);
            generator.AddTextCentre("LOGBOOK", 120.0f, label0Font, drawBrush, null);

            // The date range line is shown only when a date filter is active.
            if (model.DateFilterType != (short)Enumerations.FilterEnumerations.DateRangeFilter.AllTime)
            {
                var dateString = model.StartDate.ToString("yyyy-MM-dd") + " to " + model.StopDate.ToString("yyyy-MM-dd");
                generator.AddTextCentre(dateString, 200f, embeddedLinkFont, drawBrush, null);
            }

            var imageData = _iocContainer.PhotoSyncManager.LoadPictureFromEmbeddedResource("alvoroLogoSmall.jpg");
            // The logo is drawn in a 150 by 22 box that starts 160 in from the right edge, which
            // leaves a margin of 10, and 40 up from the bottom.
            generator.AddImage(imageData, generator.PageWidth - 160F, generator.PageHeight - 40F, 150F, 22F);


            // The caption sits 10 units above the logo's top edge, and the link text is placed 20
            // up from the bottom.
            generator.AddText("compiled with", generator.PageWidth - 100F, generator.PageHeight - 50F, smallFont, drawBrush, false, null);
            generator.AddWebLink("http://www.logbook.example", generator.PageWidth - 120F, generator.PageHeight - 20F, "www.logbook.example", label2Font, false, null);

            // The extra arguments 150 and 0 line the name up with the 0 to 150 span of the rule
            // drawn just below it.
            generator.AddTextCentreSpecial(user.Description, generator.PageHeight - 20F, smallFont, drawBrush, null, 150, 0);
            generator.DrawHorizontalLine(0.0f, 150.0f, generator.PageHeight - 22.0f, 1.0f, Color.Black, null);

            // The sortable "s" format gives local date and time with a T between them; swapping
            // the T for a space keeps the year-to-second order while reading naturally.
            var nowString = DateTime.Now.ToString("s");
            nowString = nowString.Replace('T', ' ');

            generator.AddTextCentre("Compiled On " + nowString, generator.PageHeight - 22.0f, smallFont, drawBrush, null);

            // The second argument names the property read from each row, so Description and Value
            // must match ValueObject's members; the first, header text, is null here.
            var columns = new List<PdfGridColumnDesign>
            {
                new PdfGridColumnDesign(null, "Description", 100, null, null),
                new PdfGridColumnDesign(null, "Value", 250, null, null)
            };

            // All values are strings: counts go through ToString, and the longest-flight row joins
            // duration and aircraft with " - ".
            var data = new Collection<ValueObject>
            {
                new ValueObject { Description = "Total Duration", Value = model.MetricsTotalDuration },
                new ValueObject { Description = "Total Flights", Value = model.MetricsTotalFlights.ToString() },
                new ValueObject { Description = "Average Duration", Value = model.MetricsAverageDuration },
                new ValueObject { Description = "Aircraft Flown", Value = model.MetricsAircraftFlown.ToString() },
                new ValueObject { Description = "Longest Flight", Value = model.LongestFlightDuration + " - " + model.LongestFlightAircraftDescription },
                new ValueObject { Description = "Most Flown", Value = model.MostFlownAircraftDescription },
                new ValueObject { Description = "Least Flown", Value = model.LeastFlownAircraftDescription }
            };

            generator.AddGrid<ValueObject>(200, 250, columns, data, 25, false);

            // The second argument maps each column to a LogbookPrintModel property; the widths add
            // up to 770 across the landscape page.
            var detailColumns = new List<PdfGridColumnDesign>
            {
                new PdfGridColumnDesign("Date", "StartTime", 50, null, null),
                new PdfGridColumnDesign("Duration", "Duration", 60, null, null),
                new PdfGridColumnDesign("Aircraft", "AircraftDescription", 130, null, null),
                new PdfGridColumnDesign("Operation", "Operation", 50, null, null),
                new PdfGridColumnDesign("Location", "Location", 150, null, null),
                new PdfGridColumnDesign("Weather", "Weather", 180, null, null),
                new PdfGridColumnDesign("Landing Type", "Landing", 150, null, null)
            };

            var tableData = new Collection<LogbookPrintModel>();

            // count stays one above the number of rows buffered in tableData; page numbers the
            // detail pages for their names.
            int count = 1;

            int page = 1;

            // Rows are flushed in batches of 20 because count reaches 21 after the twentieth row.
            // For example, 45 flights give Details1 and Details2 with 20 rows each, then Details3
            // with 5 from the flush after the loop.
            foreach (var aircraftFlight in model.MasterList)
            {
                var flightDate = aircraftFlight.StartTime.ToString("s");
                flightDate = flightDate.Replace('T', ' ');

                // Finds the display text by matching the flight's stored code against the values
                // of the operation type list; the matching key is the text shown.
                var kp = _iocContainer.OperationHelper.OperationTypes().FirstOrDefault(x => x.Value == aircraftFlight.OperationType);
                var operationText = kp.Key;
                // Keeps only the text before a hyphen and also drops the character just before it,
                // so "Solo - Training" becomes "Solo".
                var index = operationText.IndexOf('-');
                if (index != -1)
                {
                    operationText = operationText.Substring(0, index - 1);
                }

                kp = _iocContainer.FlightHelper.LandingTypes().FirstOrDefault(x => x.Value == aircraftFlight.LandingType);
                var landingText = kp.Key;

                // Flags are appended in a fixed order, so a landing with both set reads like
                // "Normal, Dead-Stick, Cross-Wind".
                if (aircraftFlight.WasDeadStickLanding)
                {
                    landingText += ", Dead-Stick";
                }

                if (aircraftFlight.WasCrossWindLanding)
                {
                    landingText += ", Cross-Wind";
                }


                // StartTime holds the formatted text built above, not the DateTime itself.
                tableData.Add(new LogbookPrintModel { StartTime = flightDate, Duration = aircraftFlight.HobbsMeterFormatted, AircraftDescription = aircraftFlight.AircraftDescription, Operation = operationText, Location = aircraftFlight.Location, Landing = landingText });
                count++;

                if (count > 20)
                {
                    count = 1;
                    // Each full batch gets its own page with the grid at 0, 0 and the final flag
                    // true, unlike the summary grid; the buffer is cleared only after AddGrid has
                    // been given it.
                    generator.AddPage("Details" + page);
                    generator.AddGrid<LogbookPrintModel>(0, 0, detailColumns, tableData, 25, true);
                    tableData.Clear();
                    page++;
                }
            }


            // Flushes the final partial batch; with an empty flight list no detail page is added.
            if (tableData.Count > 0)
            {
                generator.AddPage("Details" + page);
                generator.AddGrid<LogbookPrintModel>(0, 0, detailColumns, tableData, 25, true);
            }

            // Save has to come before Close(true), which releases the document; afterwards the
            // stream holds the complete PDF.
            var memoryStream = new MemoryStream();
            generator.Document.Save(memoryStream);
            generator.Document.Close(true);

            // Both overloads hand over the same file name and MIME type.
            _iocContainer.FileManager.SaveAndDisplayPdf("logbook.pdf", "application/pdf", memoryStream);
        }

        /// <summary>
        /// Single-aircraft variant. It adds the aircraft's description as a second title line,
        /// which moves LOGBOOK down to 170. It computes its summary from the model's durations and
        /// logbook count, and its rows have no Aircraft column.
        /// </summary>
        public void GenerateAndDisplayLogbook(EditAircraftViewModel model)
        {
            var generator = new PdfGenerator();
            var user = _iocContainer.DatabaseManager.CurrentUser();
            generator.Setup("Title", PdfPageOrientation.Landscape);

            var label0Font = new PdfStandardFont(PdfFontFamily.Helvetica, 36, PdfFontStyle.Bold);
            var label1Font = new PdfStandardFont(PdfFontFamily.Helvetica, 30, PdfFontStyle.Bold);
            var label2Font = new PdfStandardFont(PdfFontFamily.Helvetica, 6, PdfFontStyle.Bold);
            var embeddedLinkFont = new PdfStandardFont(PdfFontFamily.Helvetica, 16, PdfFontStyle.Bold | PdfFontStyle.Italic);
            var smallFont = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Bold | PdfFontStyle.Italic);

            var drawBrush = new PdfSolidBrush(new PdfColor(Color.Black));

            generator.AddTextCentre(user.Description, 70f, label1Font, drawBrush, null);
            generator.AddTextCentre(model.Model.Description, 120f, label1Font, drawBrush, null);

            generator.AddTextCentre("LOGBOOK", 170f, label0Font, drawBrush, null);

            // Same as the all-flights version; the line is drawn at 200, just below "LOGBOOK" at
            // 170.
            if (model.FilterType != (short)Enumerations.FilterEnumerations.DateRangeFilter.AllTime)
            {
                var dateString = model.StartDate.ToString("yyyy-MM-dd") + " to " + model.StopDate.ToString("yyyy-MM-dd");
                generator.AddTextCentre(dateString, 200f, embeddedLinkFont, drawBrush, null);
            }

            var imageData = _iocContainer.PhotoSyncManager.LoadPictureFromEmbeddedResource("alvoroLogoSmall.jpg");
            generator.AddImage(imageData, generator.PageWidth - 160F, generator.PageHeight - 40F, 150F, 22F);


            generator.AddText("compiled with", generator.PageWidth - 100F, generator.PageHeight - 50F, smallFont, drawBrush, false, null);
            generator.AddWebLink("http://www.logbook.example", generator.PageWidth - 120F, generator.PageHeight - 20F, "www.logbook.example", label2Font, false, null);

            generator.AddTextCentreSpecial(user.Description, generator.PageHeight - 20F, smallFont, drawBrush, null, 150, 0);
            generator.DrawHorizontalLine(0.0f, 150.0f, generator.PageHeight - 22.0f, 1.0f, Color.Black, null);

            var nowString = DateTime.Now.ToString("s");
            nowString = nowString.Replace('T', ' ');

            generator.AddTextCentre("Compiled On " + nowString, generator.PageHeight - 22.0f, smallFont, drawBrush, null);

            var columns = new List<PdfGridColumnDesign>
            {
                new PdfGridColumnDesign(null, "Description", 100, null, null),
                new PdfGridColumnDesign(null, "Value", 250, null, null)
            };

            var data = new Collection<ValueObject>
            {
                new ValueObject { Description = "Total Duration", Value = DurationHelper.DurationToString(model.TotalDuration) },
                new ValueObject { Description = "Total Flights", Value = "" + model.AircraftLogbook.Count },
                new ValueObject { Description = "Average Duration", Value = DurationHelper.DurationToString(model.AverageDuration) }
            };

            generator.AddGrid<ValueObject>(200, 250, columns, data, 25, false);

            // Same columns as the all-aircraft report minus Aircraft; the widths add up to 640.
            var detailColumns = new List<PdfGridColumnDesign>
            {
                new PdfGridColumnDesign("Date", "StartTime", 50, null, null),
                new PdfGridColumnDesign("Duration", "Duration", 60, null, null),
                new PdfGridColumnDesign("Operation", "Operation", 50, null, null),
                new PdfGridColumnDesign("Location", "Location", 150, null, null),
                new PdfGridColumnDesign("Weather", "Weather", 180, null, null),
                new PdfGridColumnDesign("Landing Type", "Landing", 150, null, null)
            };

            var tableData = new Collection<LogbookPrintModel>();

            int count = 1;

            int page = 1;

            // Uses the same batching as the all-aircraft loop: 20 rows per detail page, with any
            // remainder flushed after the loop.
            foreach (var aircraftFlight in model.AircraftLogbook)
            {
                var flightDate = aircraftFlight.StartTime.ToString("s");
                flightDate = flightDate.Replace('T', ' ');

                var kp = _iocContainer.OperationHelper.OperationTypes().FirstOrDefault(x => x.Value == aircraftFlight.OperationType);
                var operationText = kp.Key;
                var index = operationText.IndexOf('-');
                if (index != -1)
                {
                    operationText = operationText.Substring(0, index - 1);
                }

                kp = _iocContainer.FlightHelper.LandingTypes().FirstOrDefault(x => x.Value == aircraftFlight.LandingType);
                var landingText = kp.Key;

                if (aircraftFlight.WasDeadStickLanding)
                {
                    landingText += ", Dead-Stick";
                }

                if (aircraftFlight.WasCrossWindLanding)
                {
                    landingText += ", Cross-Wind";
                }


                // AircraftDescription is left unset because this report has no Aircraft column.
                tableData.Add(new LogbookPrintModel { StartTime = flightDate, Duration = aircraftFlight.HobbsMeterFormatted, Operation = operationText, Location = aircraftFlight.Location, Landing = landingText });
                count++;

                if (count > 20)
                {
                    count = 1;
                    generator.AddPage("Details" + page);
                    generator.AddGrid<LogbookPrintModel>(0, 0, detailColumns, tableData, 25, true);
                    tableData.Clear();
                    page++;
                }
            }


            if (tableData.Count > 0)
            {
                generator.AddPage("Details" + page);
                generator.AddGrid<LogbookPrintModel>(0, 0, detailColumns, tableData, 25, true);
            }

            // Same save-then-close order as the all-aircraft report.
            var memoryStream = new MemoryStream();
            generator.Document.Save(memoryStream);
            generator.Document.Close(true);

            _iocContainer.FileManager.SaveAndDisplayPdf("logbook.pdf", "application/pdf", memoryStream);
        }        
    }
}
