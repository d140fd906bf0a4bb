// Stand-in for Syncfusion.Pdf.Graphics' fonts (PdfFont, PdfStandardFont, PdfFontFamily,
// PdfFontStyle): PdfSharpCore fonts read from Debian's fonts-liberation, whose Liberation Sans has
// Helvetica's metrics.
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// The standard PDF font families.
    /// </summary>
    public enum PdfFontFamily
    {
        Helvetica
    }

    /// <summary>
    /// Font styles, combinable.
    /// </summary>
    [System.Flags]
    public enum PdfFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2
    }

    /// <summary>
    /// A font of a given size.
    /// </summary>
    public abstract class PdfFont
    {
        private static readonly XGraphics _measureContext;

        static PdfFont()
        {
            GlobalFontSettings.FontResolver = new LiberationFontResolver();
            _measureContext = XGraphics.CreateMeasureContext(new XSize(1000, 1000), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        internal PdfFont(string familyName, float size, PdfFontStyle style)
        {
            Font = new XFont(familyName, size, (XFontStyle)style);
        }

        internal XFont Font { get; }

        /// <summary>
        /// The size of the text in this font, on one line.
        /// </summary>
        public SizeF MeasureString(string text)
        {
            var size = _measureContext.MeasureString(text, Font);
            return new SizeF((float)size.Width, (float)size.Height);
        }
    }

    /// <summary>
    /// One of the standard PDF fonts.
    /// </summary>
    public class PdfStandardFont : PdfFont
    {
        /// <summary>
        /// Makes the font of the family at the size and style.
        /// </summary>
        public PdfStandardFont(PdfFontFamily fontFamily, float size, PdfFontStyle style)
            : base(fontFamily.ToString(), size, style)
        {
        }
    }

    /// <summary>
    /// Gives PdfSharpCore the Liberation Sans face matching any family and style asked for.
    /// </summary>
    internal class LiberationFontResolver : IFontResolver
    {
        private const string FontFolder = "/usr/share/fonts/truetype/liberation";

        public string DefaultFontName => "Liberation Sans";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            var face = isBold && isItalic ? "BoldItalic" : isBold ? "Bold" : isItalic ? "Italic" : "Regular";
            return new FontResolverInfo("LiberationSans-" + face);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
        }
    }
}
