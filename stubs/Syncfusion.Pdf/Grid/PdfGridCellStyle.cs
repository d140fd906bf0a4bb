// Stand-in for Syncfusion.Pdf.Grid's PdfGridCellStyle: how a grid cell is drawn.
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Grid
{
    /// <summary>
    /// The colours and text placing of a grid cell.
    /// </summary>
    public class PdfGridCellStyle
    {
        /// <summary>
        /// Colour of the cell's text.
        /// </summary>
        public PdfPen TextPen { get; set; }

        /// <summary>
        /// Fill of the cell.
        /// </summary>
        public PdfBrush BackgroundBrush { get; set; }

        /// <summary>
        /// Placing of the text in the cell.
        /// </summary>
        public PdfStringFormat StringFormat { get; set; }
    }
}
