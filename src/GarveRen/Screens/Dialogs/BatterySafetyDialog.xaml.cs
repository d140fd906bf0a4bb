/*
 * Shows a popup that lists battery safety guidance. The constructor logs a telemetry event, builds
 * the view and wraps the ten inputs in a view model used as the binding context. It then fills
 * nine stack layouts with one label per string from the model's lists. The back button or the
 * Cancel button pops the popup and then raises Cancelled.
 */
using System;
using System.Collections.Generic;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatterySafetyDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
	{
		#region Fields
		private BatterySafetyDialogViewModel _model;
		#endregion

		#region Constructors
		public BatterySafetyDialog(string description, List<string> informationList, List<string> generalDoList, List<string> generalDontList, List<string> chargingDoList,
			List<string> chargingDontList, List<string> dischargingDoList, List<string> dischargingDontList, List<string> disposalDoList, List<string> disposalDontList)
		{
			TelemetryHelper.TrackEvent(GetType().Name);
			// Must run before SetupLists, because it creates the named stack layouts that
			// SetupLists fills.
			InitializeComponent();

			_model = new BatterySafetyDialogViewModel(description, informationList, generalDoList, generalDontList, chargingDoList,
										    chargingDontList, dischargingDoList, dischargingDontList, disposalDoList, disposalDontList);
			BindingContext = _model;
			// Reads the model's lists, so it has to come after the model is created.
			SetupLists();
		}
		#endregion

		#region Methods and Events

		public delegate void CancelledEventHandler();

		public event CancelledEventHandler Cancelled;

		public void Dispose()
		{
			_model?.Dispose();
			// Clearing the field makes a second Dispose call do nothing.
			_model = null;
		}

		protected override bool OnBackButtonPressed()
		{
			CancelDialog();
			// Returning true marks the back press as handled, so the popup is closed only through
			// CancelDialog.
			return true;
		}

		protected override bool OnBackgroundClicked()
		{
			// Returning false keeps the popup open when the area outside it is tapped.
			return false;
		}

		private void AddListToStackLayout(StackLayout stackLayout, List<string> list)
		{
			// Each list must be non-null; an empty list adds no labels to its layout.
			foreach (var item in list)
			{
				Label label = new Label
				{
					Text = item,
					Style = (Style)Application.Current.Resources["labelStandardLeftRightMargin10"]
				};
				stackLayout.Children.Add(label);
			}
		}

		private async void CancelDialog()
		{
			// Close the popup and cancel the dialog.
			await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);
			// Handlers run only after the pop has finished, and the call is skipped when nothing
			// has subscribed.
			Cancelled?.Invoke();
		}

		private void SetupLists()
		{
			AddListToStackLayout(InformationStackLayout, _model.InformationList);
			AddListToStackLayout(GeneralDoStackLayout, _model.GeneralDoList);
			AddListToStackLayout(GeneralDontStackLayout, _model.GeneralDontList);
			AddListToStackLayout(ChargingDoStackLayout, _model.ChargingDoList);
			AddListToStackLayout(ChargingDontStackLayout, _model.ChargingDontList);
			AddListToStackLayout(DischargingDoStackLayout, _model.DischargingDoList);
			AddListToStackLayout(DischargingDontStackLayout, _model.DischargingDontList);
			AddListToStackLayout(DisposalDoStackLayout, _model.DisposalDoList);
			AddListToStackLayout(DisposalDontStackLayout, _model.DisposalDontList);
		}

		/// <summary>
		/// Works the same way as CancelDialog.
		/// </summary>
		private async void Cancel_OnClicked(object sender, EventArgs e)
		{
			// Close the popup and cancel the dialog.
			await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);
			Cancelled?.Invoke();
		}
		#endregion
	}
}
