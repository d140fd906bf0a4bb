using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;
using Syncfusion.Pdf.Interactive;

namespace GarveRen.Helpers
{
    /// <summary>
    /// Builds a PDF page by page: text, images, lines, web links and grids, placed in points from
    /// the top-left corner inside the page margins. Drawing goes to the current page unless a page
    /// is given.
    /// </summary>
    public class PdfGenerator
    {
        private const float _pageMargin = 30f;
        private const float _gridFontSize = 8f;

        private PdfPage _page;

        /// <summary>
        /// The document being built; valid after Setup.
        /// </summary>
        public PdfDocument Document { get; private set; }

        /// <summary>
        /// Width of the current page inside its margins.
        /// </summary>
        public float PageWidth => _page.GetClientSize().Width;

        /// <summary>
        /// Height of the current page inside its margins.
        /// </summary>
        public float PageHeight => _page.GetClientSize().Height;

        /// <summary>
        /// Starts a new A4 document in the orientation, with a first page named title.
        /// </summary>
        public void Setup(string title, PdfPageOrientation orientation)
        {
            Document = new PdfDocument();
            Document.PageSettings.Orientation = orientation;
            Document.PageSettings.Margins.All = _pageMargin;
            AddPage(title);
        }

        /// <summary>
        /// Adds a page, which becomes the current one, with an outline entry of the name.
        /// </summary>
        public void AddPage(string name)
        {
            _page = Document.Pages.Add();
            Document.Bookmarks.Add(name).Destination = new PdfDestination(_page);
        }

        /// <summary>
        /// Draws the text with its top-left corner at x, y, or its top-right corner there when
        /// alignRight is set.
        /// </summary>
        public void AddText(string text, float x, float y, PdfFont font, PdfBrush brush, bool alignRight, PdfPage page = null)
        {
            if (alignRight)
            {
                x -= font.MeasureString(text).Width;
            }
            (page ?? _page).Graphics.DrawString(text, font, brush, x, y);
        }

        /// <summary>
        /// Draws the text centred across the page at y.
        /// </summary>
        public void AddTextCentre(string text, float y, PdfFont font, PdfBrush brush, PdfPage page = null)
        {
            AddTextCentreSpecial(text, y, font, brush, page, PageWidth, 0);
        }

        /// <summary>
        /// Draws the text centred in the band of the width starting offset points from the left.
        /// </summary>
        public void AddTextCentreSpecial(string text, float y, PdfFont font, PdfBrush brush, PdfPage page, float width, float offset)
        {
            AddText(text, offset + (width - font.MeasureString(text).Width) / 2, y, font, brush, false, page);
        }

        /// <summary>
        /// Draws the text in black at x, y (its top-right corner when alignRight is set) as a link
        /// opening the url.
        /// </summary>
        public void AddWebLink(string url, float x, float y, string text, PdfFont font, bool alignRight, PdfPage page = null)
        {
            if (alignRight)
            {
                x -= font.MeasureString(text).Width;
            }
            var link = new PdfTextWebLink { Url = url, Text = text, Font = font, Brush = new PdfSolidBrush(new PdfColor(Color.Black)) };
            link.DrawTextWebLink(page ?? _page, new PointF(x, y));
        }

        /// <summary>
        /// Draws the image (JPEG or PNG bytes) stretched over the area. No bytes, as
        /// PhotoSyncManager gives for a picture it could not load, draw nothing.
        /// </summary>
        public void AddImage(byte[] image, float x, float y, float width, float height)
        {
            if (image.Length == 0)
            {
                return;
            }
            _page.Graphics.DrawImage(new PdfBitmap(new MemoryStream(image)), x, y, width, height);
        }

        /// <summary>
        /// Draws a line of the thickness and colour from x1 to x2 at y.
        /// </summary>
        public void DrawHorizontalLine(float x1, float x2, float y, float thickness, Color color, PdfPage page = null)
        {
            (page ?? _page).Graphics.DrawLine(new PdfPen(new PdfColor(color), thickness), x1, y, x2, y);
        }

        /// <summary>
        /// Draws a grid with its top-left corner at x, y: a heading row when showHeader is set,
        /// then one row per item, each rowHeight high. A cell shows the item's property named by
        /// the column's SourceProperty, blank when the item has no such property or it is null.
        /// Columns without a width share what is left of the page width.
        /// </summary>
        public void AddGrid<T>(float x, float y, List<PdfGridColumnDesign> columns, Collection<T> rows, float rowHeight, bool showHeader)
        {
            var font = new PdfStandardFont(PdfFontFamily.Helvetica, _gridFontSize, PdfFontStyle.Regular);
            var columnsWithoutWidth = columns.Count(c => c.Width == null);
            var sharedWidth = columnsWithoutWidth == 0 ? 0 : (PageWidth - x - columns.Sum(c => c.Width ?? 0)) / columnsWithoutWidth;

            if (showHeader)
            {
                AddGridRow(x, y, rowHeight, font, columns, sharedWidth, c => c.Heading, c => c.HeadingStyle);
                y += rowHeight;
            }

            foreach (var row in rows)
            {
                AddGridRow(x, y, rowHeight, font, columns, sharedWidth,
                    c => typeof(T).GetProperty(c.SourceProperty)?.GetValue(row)?.ToString(), c => c.ColumnStyle);
                y += rowHeight;
            }
        }

        private void AddGridRow(float x, float y, float height, PdfFont font, List<PdfGridColumnDesign> columns, float sharedWidth,
            Func<PdfGridColumnDesign, string> text, Func<PdfGridColumnDesign, PdfGridCellStyle> style)
        {
            foreach (var column in columns)
            {
                var cellStyle = style(column);
                var cell = new RectangleF(x, y, column.Width ?? sharedWidth, height);
                _page.Graphics.DrawRectangle(PdfPens.Black, cellStyle.BackgroundBrush, cell);
                _page.Graphics.DrawString(text(column) ?? "", font, new PdfSolidBrush(cellStyle.TextPen.Color), cell, cellStyle.StringFormat);
                x += cell.Width;
            }
        }
    }
}
