/*
 * Turns four button clicks into four parameterless events, one for each pairing of daily or hourly
 * forecast with a graph or grid view, so the view that owns this menu decides what each choice
 * does.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs.Weather
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class WeatherItemMinimalBottomMenuContentView : ContentView
  {
    /// <summary>
    /// Inside this class the name hides System.EventHandler, so all four events pass no sender or
    /// arguments to subscribers.
    /// </summary>
    public delegate void EventHandler();
    public event EventHandler DailyForecastGraphTapped;
    public event EventHandler DailyForecastGridTapped;
    public event EventHandler HourlyForecastGraphTapped;
    public event EventHandler HourlyForecastGridTapped;

    public WeatherItemMinimalBottomMenuContentView()
    {
      this.InitializeComponent();
    }

    void DailyForecastGraph_OnClicked(object sender, System.EventArgs e)
    {
      // The null-conditional call means a click with no subscriber does nothing; each handler
      // below discards its sender and arguments the same way.
      DailyForecastGraphTapped?.Invoke();
    }

    void DailyForecastGrid_OnClicked(object sender, System.EventArgs e)
    {
      DailyForecastGridTapped?.Invoke();
    }

    void HourlyForecastGraph_OnClicked(object sender, System.EventArgs e)
    {
      HourlyForecastGraphTapped?.Invoke();
    }

    void HourlyForecastGrid_OnClicked(object sender, System.EventArgs e)
    {
      HourlyForecastGridTapped?.Invoke();
    }
  }
}
