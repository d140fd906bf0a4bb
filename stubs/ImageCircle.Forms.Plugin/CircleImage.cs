// Stand-in for ImageCircle.Forms.Plugin's CircleImage: an Image holding its border settings; no
// platform renderer clips it to a circle here.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    /// <summary>
    /// An image shown in a circle.
    /// </summary>
    public class CircleImage : Image
    {
        /// <summary>
        /// Bindable property of <see cref="BorderColor"/>.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.White);

        /// <summary>
        /// Bindable property of <see cref="BorderThickness"/>.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(float), typeof(CircleImage), 0f);

        /// <summary>
        /// Colour of the circle's border.
        /// </summary>
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <summary>
        /// Width of the circle's border.
        /// </summary>
        public float BorderThickness
        {
            get { return (float)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
    }
}
