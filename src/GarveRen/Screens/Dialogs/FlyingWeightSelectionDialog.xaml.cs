/*
 * Shows a popup where the user picks a flying weight, bound to a view model built from the given
 * title and starting weight. The OK, Cancel and back-button paths each close the popup before
 * raising Selected or Cancelled, so handlers run after the page has been removed. Dispose releases
 * the view model and clears the reference.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;

using Alvoro.ViewModels;
using Alvoro.Helpers;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyingWeightSelectionDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        private FlyingWeightSelectionDialogViewModel _model;


        public FlyingWeightSelectionDialog(string title, long flyingWeight)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            _model = new FlyingWeightSelectionDialogViewModel(title, flyingWeight);

            // The binding context is set after InitializeComponent so the XAML bindings resolve
            // against this view model.
            BindingContext = _model;
        }


        public delegate void CancelledEventHandler();
        public event CancelledEventHandler Cancelled;

        public delegate void SelectionEventHandler(long flyingWeight);
        public event SelectionEventHandler Selected;


        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }


        /// <summary>
        /// Returning true marks the back press as handled, so closing goes through CancelDialog and
        /// Cancelled is still raised.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            return true;
        }


        /// <summary>
        /// Returning false keeps the popup open when the user taps outside it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }


        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync(true);
            Cancelled?.Invoke();
        }


        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }


        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // The weight is read before the await, so the value passed to Selected is unaffected
            // if Dispose nulls _model while the popup closes.
            long flyingWeight = _model.FlyingWeight;

            await Navigation.PopPopupAsync(true);

            Selected?.Invoke(flyingWeight);
        }

    }
}
