/*
 * Shows a popup of battery charge analytics and binds it to a view model built from the title,
 * cycles and voltage bounds. The cancel button and the hardware back button both pop the popup and
 * then raise Cancelled. Dispose releases the view model.
 */
using System;
using System.Collections.ObjectModel;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatteryChargesAnalyticsDialog : PopupPage, IDisposable
	{
		public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;

		private BatteryChargesAnalyticsDialogViewModel _model = null;

		public BatteryChargesAnalyticsDialog(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage)
		{
			// Track usage
			TelemetryHelper.TrackEvent(GetType().Name);

			InitializeComponent();

			// Create our ViewModel
			_model = 
				new BatteryChargesAnalyticsDialogViewModel(
					title, batteryCycles, maxVoltage, minVoltage);

			BindingContext = _model;
		}

		public void Dispose()
		{
			if (_model != null)
			{
				_model?.Dispose();
				// Clearing the field makes later Dispose calls do nothing.
				_model = null;
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// Disable hardware back button
			CancelDialog();
			// Returning true marks the back press as handled, so the popup closes only through
			// CancelDialog.
			return true;
		}

		protected override bool OnBackgroundClicked()
		{
			// Returning false keeps the popup open when the background is tapped.
			return false;
		}

		private async void CancelDialog()
		{
			await Navigation.PopPopupAsync();

			// Subscribers are notified only after the popup has been removed.
			Cancelled?.Invoke();
		}

		private void Cancel_OnClicked(object sender, EventArgs e)
		{
			CancelDialog();
		}
	}
}
