using System;
using Rg.Plugins.Popup.Pages;

namespace GarveRen.Screens.Dialogs
{
	public partial class WeatherDialog : PopupPage, IDisposable
	{
	}
}
