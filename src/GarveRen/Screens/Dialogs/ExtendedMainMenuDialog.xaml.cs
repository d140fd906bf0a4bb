/*
 * A popup menu that turns each button tap into a fixed string key. Every menu button first awaits
 * closing the popup, then raises Selected with its key, so subscribers run once the dialog is
 * gone. The back button and the cancel button instead close it and raise Cancelled.
 */
using System;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExtendedMainMenuDialog : PopupPage, IDisposable {
		public delegate void CancelledEventHandler();
		/// <summary>
		/// Subscribers should compare against the exact keys passed below, such as "releaseNotes"
		/// and "more2".
		/// </summary>
		public delegate void SelectionEventHandler(string selected);

		public event CancelledEventHandler Cancelled;
		public event SelectionEventHandler Selected;

		public ExtendedMainMenuDialog() {
			TelemetryHelper.TrackEvent(GetType().Name);
			InitializeComponent();
		}

		public void Dispose() {
		}

		protected override bool OnBackButtonPressed() {
			CancelDialog();
			// Returning true marks the back press as handled, so closing goes through CancelDialog
			// and Cancelled is raised.
			return true;
		}

		protected override bool OnBackgroundClicked() {
			// A background tap does not go through CancelDialog, so it never raises Cancelled.
			return false;
		}

		private async void CancelDialog() {
			// Cancelled fires only after the pop finishes.
			await Navigation.PopPopupAsync(true);
			Cancelled?.Invoke();
		}

		private async void About_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("about");
		}

		private async void Rating_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("rating");
		}

		private void Cancel_OnClicked(object sender, EventArgs e) {
			CancelDialog();
		}

		private async void More_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("more2");
		}

		private async void Profile_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("profile");
		}

		private async void Regulations_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("regulations");
		}

		private async void ReleaseNotes_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("releaseNotes");
		}

		private async void SignOut_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("signout");
		}

		private async void Synchronise_OnClicked(object sender, EventArgs e) {
			await Navigation.PopPopupAsync(true);
			Selected?.Invoke("synchronise");
		}
	}
}
