// Stand-in for Syncfusion.Pdf.Graphics' colours, brushes, pens, string formats and bitmaps, each
// holding its PdfSharpCore counterpart.
using System.IO;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// A colour for PDF drawing.
    /// </summary>
    public struct PdfColor
    {
        /// <summary>
        /// The PDF colour of the colour.
        /// </summary>
        public PdfColor(Color color)
        {
            Color = XColor.FromArgb(color.R, color.G, color.B);
        }

        internal XColor Color { get; }
    }

    /// <summary>
    /// What shapes and text are filled with.
    /// </summary>
    public abstract class PdfBrush
    {
        internal abstract XBrush Brush { get; }
    }

    /// <summary>
    /// A one-colour fill.
    /// </summary>
    public class PdfSolidBrush : PdfBrush
    {
        /// <summary>
        /// Makes a fill of the colour.
        /// </summary>
        public PdfSolidBrush(PdfColor color)
        {
            Color = color;
        }

        /// <summary>
        /// The fill colour.
        /// </summary>
        public PdfColor Color { get; }

        internal override XBrush Brush => new XSolidBrush(Color.Color);
    }

    /// <summary>
    /// What lines are drawn with.
    /// </summary>
    public class PdfPen
    {
        /// <summary>
        /// Makes a pen of the colour and width in points.
        /// </summary>
        public PdfPen(PdfColor color, float width = 1f)
        {
            Color = color;
            Width = width;
        }

        /// <summary>
        /// The line colour.
        /// </summary>
        public PdfColor Color { get; }

        /// <summary>
        /// The line width in points.
        /// </summary>
        public float Width { get; }

        internal XPen Pen => new XPen(Color.Color, Width);
    }

    /// <summary>
    /// Ready-made one-point pens.
    /// </summary>
    public static class PdfPens
    {
        /// <summary>
        /// A black pen.
        /// </summary>
        public static PdfPen Black => new PdfPen(new PdfColor(Drawing.Color.Black));

        /// <summary>
        /// A white pen.
        /// </summary>
        public static PdfPen White => new PdfPen(new PdfColor(Drawing.Color.White));
    }

    /// <summary>
    /// Horizontal placing of text in its rectangle.
    /// </summary>
    public enum PdfTextAlignment
    {
        Left,
        Center
    }

    /// <summary>
    /// Vertical placing of text in its rectangle.
    /// </summary>
    public enum PdfVerticalAlignment
    {
        Top,
        Middle
    }

    /// <summary>
    /// How text is placed in its rectangle.
    /// </summary>
    public class PdfStringFormat
    {
        /// <summary>
        /// Horizontal placing.
        /// </summary>
        public PdfTextAlignment Alignment { get; set; }

        /// <summary>
        /// Vertical placing.
        /// </summary>
        public PdfVerticalAlignment LineAlignment { get; set; }

        // Left/Top and Center/Middle line up with PdfSharpCore's Near and Center.
        internal XStringFormat Format => new XStringFormat
        {
            Alignment = (XStringAlignment)Alignment,
            LineAlignment = (XLineAlignment)LineAlignment
        };
    }

    /// <summary>
    /// A raster image (JPEG, PNG...).
    /// </summary>
    public class PdfBitmap
    {
        /// <summary>
        /// Reads the image from the stream.
        /// </summary>
        public PdfBitmap(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            var bytes = data.ToArray();
            Image = XImage.FromStream(() => new MemoryStream(bytes));
        }

        internal XImage Image { get; }
    }
}
