/*
 * A popup page lets the user set two filters, for users with photos and for aircraft with photos,
 * held in a view model that starts from the values passed in. The toggle buttons flip the view
 * model's flags. OK reads both flags, closes the popup, then raises Selected with them. The back
 * button and Cancel close it and raise Cancelled.
 */
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoFilterDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {

        public delegate void CancelledEventHandler();

        public event CancelledEventHandler Cancelled;
        public delegate void SelectionEventHandler(bool onlyUsersWithPhotos, bool onlyAircraftWithPhoto);

        public event SelectionEventHandler Selected;

        private PhotoFilterDialogViewModel _model;

        public PhotoFilterDialog(IIocContainer iocContainer, bool onlyUsersWithPhotos, bool onlyAircraftWithPhoto)
        {
            Alvoro.Helpers.TelemetryHelper.TrackEvent(this.GetType().Name);
            InitializeComponent();

            _model = new PhotoFilterDialogViewModel(iocContainer, onlyUsersWithPhotos, onlyAircraftWithPhoto);
            BindingContext = _model;
        }

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        /// <summary>
        /// Returning true stops the platform's default back handling, so closing goes through
        /// CancelDialog instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            return true;
        }

        /// <summary>
        /// Cancelled is raised only after the popup has been removed; callers cannot await this
        /// async void method.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        /// <summary>
        /// Returning false keeps the popup open when the user taps outside it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        async void OK_OnClicked(object sender, EventArgs e)
        {
            // Both flags are read before the awaited pop, so Selected reports the values that were
            // set when OK was pressed.
            bool onlyUsersWithPhotos = _model.OnlyUsersWithPhotos;
            bool onlyAircraftWithPhotos = _model.OnlyAircraftWithPhotos;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(onlyUsersWithPhotos, onlyAircraftWithPhotos);
        }

        void OnlyAircraftWithPhotos_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleOnlyAircraftWithPhotos();
        }

        void OnlyUsersWithPhotos_OnClicked(object sender, EventArgs e)
        {
            _model.ToggleOnlyUsersWithPhotos();
        }
    }
}
