// Stand-in for Syncfusion.Pdf's document, page settings and pages, kept as a PdfSharpCore document.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharpCore;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;

namespace Syncfusion.Pdf
{
    /// <summary>
    /// Which way up a page is.
    /// </summary>
    public enum PdfPageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// Page margins in points.
    /// </summary>
    public class PdfMargins
    {
        /// <summary>
        /// The margin on every side.
        /// </summary>
        public float All { get; set; } = 40f;
    }

    /// <summary>
    /// Settings of the pages added from now on: A4, in the given orientation and margins.
    /// </summary>
    public class PdfPageSettings
    {
        /// <summary>
        /// Which way up the pages are.
        /// </summary>
        public PdfPageOrientation Orientation { get; set; }

        /// <summary>
        /// The pages' margins.
        /// </summary>
        public PdfMargins Margins { get; } = new PdfMargins();
    }

    /// <summary>
    /// A page; its graphics draw inside the margins, from the top-left corner.
    /// </summary>
    public class PdfPage
    {
        private readonly float _margin;

        internal PdfPage(PdfSharpCore.Pdf.PdfPage page, float margin)
        {
            _margin = margin;
            Page = page;
            Graphics = new PdfGraphics(page, margin);
        }

        internal PdfSharpCore.Pdf.PdfPage Page { get; }

        /// <summary>
        /// Draws on the page.
        /// </summary>
        public PdfGraphics Graphics { get; }

        /// <summary>
        /// The size inside the margins.
        /// </summary>
        public SizeF GetClientSize()
        {
            return new SizeF((float)Page.Width.Point - 2 * _margin, (float)Page.Height.Point - 2 * _margin);
        }
    }

    /// <summary>
    /// The pages of a document.
    /// </summary>
    public class PdfPageCollection
    {
        private readonly PdfDocument _document;

        internal PdfPageCollection(PdfDocument document)
        {
            _document = document;
        }

        internal List<PdfPage> Pages { get; } = new List<PdfPage>();

        /// <summary>
        /// Adds a page with the document's page settings.
        /// </summary>
        public PdfPage Add()
        {
            var page = _document.Document.AddPage();
            page.Size = PageSize.A4;
            page.Orientation = _document.PageSettings.Orientation == PdfPageOrientation.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
            var added = new PdfPage(page, _document.PageSettings.Margins.All);
            Pages.Add(added);
            return added;
        }
    }

    /// <summary>
    /// A PDF document.
    /// </summary>
    public class PdfDocument
    {
        /// <summary>
        /// Makes an empty document.
        /// </summary>
        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        internal PdfSharpCore.Pdf.PdfDocument Document { get; } = new PdfSharpCore.Pdf.PdfDocument();

        /// <summary>
        /// Settings of the pages added from now on.
        /// </summary>
        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        /// <summary>
        /// The document's pages.
        /// </summary>
        public PdfPageCollection Pages { get; }

        /// <summary>
        /// The document's outline.
        /// </summary>
        public PdfBookmarkBase Bookmarks { get; } = new PdfBookmarkBase();

        /// <summary>
        /// Writes the document as PDF to the stream, leaving the stream open.
        /// </summary>
        public void Save(Stream stream)
        {
            foreach (var page in Pages.Pages)
            {
                page.Graphics.Finish();
            }
            foreach (var bookmark in Bookmarks.Bookmarks.Where(b => b.Destination != null))
            {
                Document.Outlines.Add(bookmark.Title, bookmark.Destination.Page.Page);
            }
            Document.Save(stream, false);
        }

        /// <summary>
        /// Releases the document.
        /// </summary>
        public void Close(bool completely)
        {
            Document.Dispose();
        }
    }
}
