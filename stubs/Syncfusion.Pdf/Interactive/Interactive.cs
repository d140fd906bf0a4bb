// Stand-in for Syncfusion.Pdf.Interactive's bookmarks and text web links, made as PdfSharpCore
// outlines and link annotations.
using System.Collections.Generic;
using PdfSharpCore.Pdf;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Interactive
{
    /// <summary>
    /// A place in the document.
    /// </summary>
    public class PdfDestination
    {
        /// <summary>
        /// The top of the page.
        /// </summary>
        public PdfDestination(PdfPage page)
        {
            Page = page;
        }

        /// <summary>
        /// The page.
        /// </summary>
        public PdfPage Page { get; }
    }

    /// <summary>
    /// An outline entry.
    /// </summary>
    public class PdfBookmark
    {
        internal PdfBookmark(string title)
        {
            Title = title;
        }

        /// <summary>
        /// The entry's text.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Where the entry leads.
        /// </summary>
        public PdfDestination Destination { get; set; }
    }

    /// <summary>
    /// The document's outline entries, saved in the order added.
    /// </summary>
    public class PdfBookmarkBase
    {
        internal List<PdfBookmark> Bookmarks { get; } = new List<PdfBookmark>();

        /// <summary>
        /// Adds an entry; it is saved once its Destination is set.
        /// </summary>
        public PdfBookmark Add(string title)
        {
            var bookmark = new PdfBookmark(title);
            Bookmarks.Add(bookmark);
            return bookmark;
        }
    }

    /// <summary>
    /// Text that opens a web address when clicked.
    /// </summary>
    public class PdfTextWebLink
    {
        /// <summary>
        /// The address opened.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The text shown.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The text's font.
        /// </summary>
        public PdfFont Font { get; set; }

        /// <summary>
        /// The text's colour.
        /// </summary>
        public PdfBrush Brush { get; set; }

        /// <summary>
        /// Draws the text with its top-left corner at the location and makes its area a link.
        /// </summary>
        public void DrawTextWebLink(PdfPage page, PointF location)
        {
            page.Graphics.DrawString(Text, Font, Brush, location.X, location.Y);
            var size = Font.MeasureString(Text);
            var area = page.Graphics.ToDefaultPage(new RectangleF(location.X, location.Y, size.Width, size.Height));
            page.Page.AddWebLink(new PdfRectangle(area), Url);
        }
    }
}
