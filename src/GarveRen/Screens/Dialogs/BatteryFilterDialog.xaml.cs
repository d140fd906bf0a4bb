/*
 * Popup dialog for choosing which battery categories to show. Each toggle button flips one boolean
 * on a view model that also serves as the XAML binding context. Done reads all seven flags, closes
 * the popup and then raises Selected with them. The back button and Cancel close the popup and
 * raise Cancelled, while taps outside it are ignored. Dispose releases the view model and clears
 * the reference.
 */
using Alvoro.Helpers;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatteryFilterDialog: IDisposable
    {
        /// <summary>
        /// The parameter order matches the order in which OK_OnClicked reads the view model flags.
        /// </summary>
        public delegate void SelectionEventHandler(bool active, bool retired, bool nicad, bool NiMH, bool lipo, bool life, bool graphene);
        public delegate void CancelledEventHandler();

        public event SelectionEventHandler Selected;
        public event CancelledEventHandler Cancelled;

        /// <summary>
        /// Created in the constructor and used as BindingContext, and null after Dispose.
        /// </summary>
        BatteryFilterDialogViewModel _model;

        public BatteryFilterDialog(IIocContainer iocContainer)
        {
            TelemetryHelper.TrackEvent(GetType().Name);
            InitializeComponent();
            _model = new BatteryFilterDialogViewModel(iocContainer);
            BindingContext = _model;
        }

        public void Dispose()
        {
            _model?.Dispose();
            _model = null;
        }

        #region Back button pressed

        /// <summary>
        /// Returning true marks the press as handled, so CancelDialog alone closes the popup and
        /// raises Cancelled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            return true;
        }

        #endregion

        #region Background clicked

        protected override bool OnBackgroundClicked()
        {
            //Keep popup open by returning false
            return false;
        }

        #endregion

        #region Cancel dialog

        /// <summary>
        /// Cancelled is raised only after the popup has been removed, so subscribers see the dialog
        /// already closed.
        /// </summary>
        private async void CancelDialog()
        {
            await Navigation.PopPopupAsync();
            Cancelled?.Invoke();
        }

        #endregion

        #region Toggle active

        /// <summary>
        /// Only flips the flag, and nothing reaches subscribers until Done is tapped.
        /// </summary>
        private void Active_OnClicked(object sender, EventArgs e)
        {
            _model.Active = !_model.Active;
        }

        #endregion

        #region Cancel button clicked

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        #endregion

        #region Done

        private async void OK_OnClicked(object sender, EventArgs e)
        {
            // The flags are copied before awaiting the pop, so subscribers get the values as they
            // were when Done was tapped.
            bool active = _model.Active;
            bool retired = _model.Retired;
            bool nicad = _model.Nicad;
            bool NiMH = _model.NiMH;
            bool lipo = _model.Lipo;
            bool life = _model.Life;
            bool graphene = _model.Graphene;
            await Navigation.PopPopupAsync();
            Selected?.Invoke(active, retired, nicad, NiMH, lipo, life, graphene);
        }

        #endregion

        #region Toggle retired

        private void Retired_OnClicked(object sender, EventArgs e)
        {
            _model.Retired = !_model.Retired;
        }

        #endregion

        #region Toggle nicad

        private void Nicad_OnClicked(object sender, EventArgs e)
        {
            _model.Nicad = !_model.Nicad;
        }

        #endregion

        #region Toggle NiMH

        private void NiMH_OnClicked(object sender, EventArgs e)
        {
            _model.NiMH = !_model.NiMH;
        }

        #endregion

        #region Toggle Lipo

        private void Lipo_OnClicked(object sender, EventArgs e)
        {
            _model.Lipo = !_model.Lipo;
        }

        #endregion

        #region Toggle Life

        private void Life_OnClicked(object sender, EventArgs e)
        {
            _model.Life = !_model.Life;
        }

        #endregion

        #region Toggle Graphene

        private void Graphene_OnClicked(object sender, EventArgs e)
        {
            _model.Graphene = !_model.Graphene;
        }

        #endregion
    }
}
