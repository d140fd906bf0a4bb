using System;
using Xamarin.Forms;

namespace GarveRen
{
    /// <summary>
    /// Slider that also reports when the user lets go of the thumb, so the safety index settings
    /// are recalculated once per drag instead of on every ValueChanged.
    /// </summary>
    public class ExtendedSlider : Slider
    {
        public ExtendedSlider()
        {
            DragCompleted += OnDragCompleted;
        }

        /// <summary>
        /// Raised once the user lifts the finger off the slider (the end of a drag).
        /// </summary>
        public event EventHandler TouchUpInside;

        private void OnDragCompleted(object sender, EventArgs e)
        {
            TouchUpInside?.Invoke(this, EventArgs.Empty);
        }
    }
}
