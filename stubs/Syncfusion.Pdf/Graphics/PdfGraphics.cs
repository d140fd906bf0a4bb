// Stand-in for Syncfusion.Pdf.Graphics' PdfGraphics: draws on a page through PdfSharpCore's
// XGraphics, from the top-left corner inside the page margins.
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// Draws text, lines, rectangles and images on a page.
    /// </summary>
    public class PdfGraphics
    {
        private readonly XGraphics _graphics;

        internal PdfGraphics(PdfSharpCore.Pdf.PdfPage page, float margin)
        {
            _graphics = XGraphics.FromPdfPage(page);
            _graphics.TranslateTransform(margin, margin);
        }

        /// <summary>
        /// Draws the text with its top-left corner at x, y.
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, float x, float y)
        {
            _graphics.DrawString(s, font.Font, brush.Brush, x, y, XStringFormats.TopLeft);
        }

        /// <summary>
        /// Draws the text in the rectangle, placed as the format says.
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            _graphics.DrawString(s, font.Font, brush.Brush, ToXRect(layoutRectangle), format.Format);
        }

        /// <summary>
        /// Draws a line between two points.
        /// </summary>
        public void DrawLine(PdfPen pen, float x1, float y1, float x2, float y2)
        {
            _graphics.DrawLine(pen.Pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// Fills the rectangle with the brush and outlines it with the pen.
        /// </summary>
        public void DrawRectangle(PdfPen pen, PdfBrush brush, RectangleF rectangle)
        {
            _graphics.DrawRectangle(pen.Pen, brush.Brush, ToXRect(rectangle));
        }

        /// <summary>
        /// Draws the image stretched over the given area.
        /// </summary>
        public void DrawImage(PdfBitmap image, float x, float y, float width, float height)
        {
            _graphics.DrawImage(image.Image, x, y, width, height);
        }

        internal XRect ToDefaultPage(RectangleF rectangle)
        {
            return _graphics.Transformer.WorldToDefaultPage(ToXRect(rectangle));
        }

        internal void Finish()
        {
            _graphics.Dispose();
        }

        private static XRect ToXRect(RectangleF rectangle)
        {
            return new XRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
