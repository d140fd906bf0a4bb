// Stand-in for Xamarin.Forms.Maps' Map and MapType: a plain view holding its pins, map type and
// region; no platform renderer draws it here.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Kinds of map picture.
    /// </summary>
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    /// <summary>
    /// A map showing a region with pins.
    /// </summary>
    public class Map : View
    {
        /// <summary>
        /// Bindable property of <see cref="MapType"/>.
        /// </summary>
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        /// <summary>
        /// Bindable property of <see cref="IsShowingUser"/>.
        /// </summary>
        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        /// <summary>
        /// The map's picture.
        /// </summary>
        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        /// <summary>
        /// Whether the user's own position is marked.
        /// </summary>
        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        /// <summary>
        /// The pins shown.
        /// </summary>
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>
        /// The region shown, null until the map is moved.
        /// </summary>
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// Shows the given region.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
