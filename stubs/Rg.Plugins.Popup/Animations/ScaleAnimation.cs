// Stand-in for Rg.Plugins.Popup's ScaleAnimation: holds the animation settings the dialogs set;
// with no platform renderer here, popups appear at once.
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Scales and moves a popup in and out.
    /// </summary>
    public class ScaleAnimation
    {
        /// <summary>
        /// Where the popup comes in from.
        /// </summary>
        public MoveAnimationOptions PositionIn { get; set; }

        /// <summary>
        /// Where the popup goes out to.
        /// </summary>
        public MoveAnimationOptions PositionOut { get; set; }

        /// <summary>
        /// Scale the popup starts from.
        /// </summary>
        public double ScaleIn { get; set; }

        /// <summary>
        /// Scale the popup ends at.
        /// </summary>
        public double ScaleOut { get; set; }

        /// <summary>
        /// Length of the appearing animation in milliseconds.
        /// </summary>
        public uint DurationIn { get; set; }

        /// <summary>
        /// Length of the disappearing animation in milliseconds.
        /// </summary>
        public uint DurationOut { get; set; }

        /// <summary>
        /// Easing of the appearing animation.
        /// </summary>
        public Easing EasingIn { get; set; }

        /// <summary>
        /// Easing of the disappearing animation.
        /// </summary>
        public Easing EasingOut { get; set; }

        /// <summary>
        /// Whether the background fades with the popup.
        /// </summary>
        public bool HasBackgroundAnimation { get; set; }
    }
}
