// Stand-in for Syncfusion.Drawing (Color, PointF, SizeF, RectangleF), the value types the PDF
// stand-in draws with.
namespace Syncfusion.Drawing
{
    /// <summary>
    /// An RGB colour.
    /// </summary>
    public struct Color
    {
        private Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Black.
        /// </summary>
        public static Color Black => new Color(0, 0, 0);

        /// <summary>
        /// White.
        /// </summary>
        public static Color White => new Color(255, 255, 255);

        /// <summary>
        /// Red part, 0 to 255.
        /// </summary>
        public byte R { get; }

        /// <summary>
        /// Green part, 0 to 255.
        /// </summary>
        public byte G { get; }

        /// <summary>
        /// Blue part, 0 to 255.
        /// </summary>
        public byte B { get; }
    }

    /// <summary>
    /// A point in points.
    /// </summary>
    public struct PointF
    {
        /// <summary>
        /// Makes a point.
        /// </summary>
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Distance from the left.
        /// </summary>
        public float X { get; }

        /// <summary>
        /// Distance from the top.
        /// </summary>
        public float Y { get; }
    }

    /// <summary>
    /// A size in points.
    /// </summary>
    public struct SizeF
    {
        /// <summary>
        /// Makes a size.
        /// </summary>
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The width.
        /// </summary>
        public float Width { get; }

        /// <summary>
        /// The height.
        /// </summary>
        public float Height { get; }
    }

    /// <summary>
    /// A rectangle in points, from its top-left corner.
    /// </summary>
    public struct RectangleF
    {
        /// <summary>
        /// Makes a rectangle.
        /// </summary>
        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Left edge.
        /// </summary>
        public float X { get; }

        /// <summary>
        /// Top edge.
        /// </summary>
        public float Y { get; }

        /// <summary>
        /// The width.
        /// </summary>
        public float Width { get; }

        /// <summary>
        /// The height.
        /// </summary>
        public float Height { get; }
    }
}
