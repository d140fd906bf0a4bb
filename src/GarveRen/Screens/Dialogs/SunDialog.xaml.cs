/*
 * Shows a popup with the sun safety index for one weather item, with its view model built from the
 * item and location of the weather dialog's view model. The constructor subscribes to events from
 * the title and safety-index controls, and Dispose unsubscribes those same handlers and disposes
 * the help dialog and the model. The back button and the left arrow both close through
 * CloseDialog, which saves user settings before popping the page. Only one layout is shown at a
 * time inside layoutMaster.
 */
using Alvoro.ViewModels;
using GarveRen.Screens.Dialogs.Weather;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SunDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        private readonly IIocContainer _iocContainer;
        private readonly SunDialogViewModel _model;
        private WeatherDialog _weatherDialog;
        /// <summary>
        /// Kept so a toggle of the ignore switch recalculates the same item instance that was
        /// handed to the view model.
        /// </summary>
        private readonly DataObjects.WeatherItemExtended _weatherItem;
        /// <summary>
        /// Replaced on each help click; only the most recent instance is disposed.
        /// </summary>
        private WeatherSafetyIndexHelpDialog _weatherSafetyIndexHelpDialog;

        /// <summary>
        /// InitializeComponent must run before the event subscriptions, because the controls it
        /// creates are null until then.
        /// </summary>
        public SunDialog(IIocContainer iocContainer, WeatherDialogViewModel weatherDialogViewModel)
        {
            Alvoro.Helpers.TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();

            _iocContainer = iocContainer;
            _weatherItem = weatherDialogViewModel.WeatherItem;
            _model = new SunDialogViewModel(_iocContainer, weatherDialogViewModel.WeatherItem, weatherDialogViewModel.Location);
            BindingContext = _model;

            controlSunSafetyIndex.IgnoreSunIndexToggled += IgnoreSunIndexToggled;
            controlSunSafetyIndex.SunHelpClicked += SunHelpClicked;
            controlTitleView.LeftArrowClicked += LeftArrowClicked;
            controlTitleView.ShareClicked += ShareClicked;

            SetCurrentLayout(layoutSafetyIndex);
        }

        /// <summary>
        /// Unhooks exactly the four handlers added in the constructor so the controls no longer
        /// reference this page.
        /// </summary>
        public void Dispose()
        {
            controlTitleView.LeftArrowClicked -= LeftArrowClicked;
            controlTitleView.ShareClicked -= ShareClicked;

            controlSunSafetyIndex.IgnoreSunIndexToggled -= IgnoreSunIndexToggled;
            controlSunSafetyIndex.SunHelpClicked -= SunHelpClicked;

            _weatherSafetyIndexHelpDialog?.Dispose();
            _weatherSafetyIndexHelpDialog = null;

            _weatherDialog?.Dispose();
            _weatherDialog = null;

            _model.Dispose();
        }

        /// <summary>
        /// Returning true stops the platform from closing the popup, so CloseDialog can save
        /// settings first and then pop the page itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseDialog();

            // Prevent dialog from being closed
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Prevent dialog from being closed
            return false;
        }

        /// <summary>
        /// Awaiting the save before the pop keeps the popup on screen until the settings are
        /// stored.
        /// </summary>
        private async void CloseDialog()
        {
            await _model.SaveUserSettingsIfNecessary();
            await Navigation.PopPopupAsync();
        }

        private void RemoveMasterLayoutChildren()
        {
            // Remove children from master layout
            while (layoutMaster.Children.Count > 0)
                layoutMaster.Children.RemoveAt(0);
        }

        /// <summary>
        /// Clears layoutMaster first, so it holds just the given layout afterwards.
        /// </summary>
        private void SetCurrentLayout(StackLayout layout)
        {
            RemoveMasterLayoutChildren();
            layoutMaster.Children.Add(layout);
        }

        private void SunHelpClicked()
        {
            // A new help dialog is built on every click with the sun-specific title and texts.
            _weatherSafetyIndexHelpDialog = new WeatherSafetyIndexHelpDialog(
                _iocContainer, 
                "SUN SAFETY INDEX",
                "Ensuring there is enough day-light before flying is an important safety consideration, since it is generally against the regulations to fly at night, before sunrise or after sunset.",
                "The sun safety index is based on if there is enough day-light left to fly or not, expressed as a %. If there is less than 10 minutes left before sunset, results in an index of 0%. If there is less than 20 minutes left before sunset, results in an index of 95%. If there is enough day-light left to fly, results in an index of 100%."
            );

            // The push is posted to the main thread because the navigation stack is a UI object.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_weatherSafetyIndexHelpDialog);
            });
        }

        private void IgnoreSunIndexToggled()
        {
            Alvoro.Helpers.WeatherHelper.Recalculate(_weatherItem);
        }

        private void LeftArrowClicked()
        {
            CloseDialog();
        }
        private void ShareClicked()
        {
            // Shares a screenshot through the container's share manager.
            _iocContainer.ShareManager.ShareScreenShot();
        }
    }
}
