/*
 * Describes one Syncfusion PDF grid column: its heading text, the name of the source property that
 * supplies its cell values, an optional width, and cell styles for the heading and the body. The
 * constructor fills any style left null with a default, white text on black for the heading and
 * black on white for the body, both centred horizontally and vertically.
 */
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;

namespace GarveRen.Helpers
{
    public class PdfGridColumnDesign
    {
        public string Heading { get; set; }

        public string SourceProperty { get; set; }

        /// <summary>
        /// Null means no width was given; the constructor stores it unchanged.
        /// </summary>
        public int? Width { get; set; }

        public PdfGridCellStyle HeadingStyle { get; set; }

        public PdfGridCellStyle ColumnStyle { get; set; }

        public PdfGridColumnDesign(string heading, string sourceProperty, int? width, PdfGridCellStyle headingStyle = null, PdfGridCellStyle columnStyle = null)
        {
            this.Heading = heading;
            this.SourceProperty = sourceProperty;
            this.Width = width;

            this.HeadingStyle = headingStyle;
            // Each default builds a new style and brush for this column, so editing one column's
            // default style leaves the others unchanged.
            if (this.HeadingStyle == null)
            {
                this.HeadingStyle = new PdfGridCellStyle();
                this.HeadingStyle.TextPen = PdfPens.White;
                this.HeadingStyle.BackgroundBrush = new PdfSolidBrush(new PdfColor(Color.Black));
                this.HeadingStyle.StringFormat = new PdfStringFormat { LineAlignment = PdfVerticalAlignment.Middle, Alignment = PdfTextAlignment.Center };
            }

            this.ColumnStyle = columnStyle;
            if (this.ColumnStyle == null)
            {
                this.ColumnStyle = new PdfGridCellStyle();
                this.ColumnStyle.TextPen = PdfPens.Black;
                this.ColumnStyle.BackgroundBrush = new PdfSolidBrush(new PdfColor(Color.White));
                this.ColumnStyle.StringFormat = new PdfStringFormat { LineAlignment = PdfVerticalAlignment.Middle, Alignment = PdfTextAlignment.Center };
            }
        }
    }
}
