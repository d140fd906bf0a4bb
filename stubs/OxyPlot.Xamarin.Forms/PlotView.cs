// Stand-in for OxyPlot.Xamarin.Forms' PlotView: a plain view holding the plot model it is given;
// no platform renderer draws it here.
using Xamarin.Forms;

namespace OxyPlot.Xamarin.Forms
{
    /// <summary>
    /// A view showing a plot model.
    /// </summary>
    public class PlotView : View
    {
        /// <summary>
        /// Bindable property of <see cref="Model"/>.
        /// </summary>
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(PlotView));

        /// <summary>
        /// The plot shown.
        /// </summary>
        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }
    }
}
