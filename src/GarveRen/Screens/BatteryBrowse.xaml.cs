/*
 * Lists batteries and opens the battery edit screen for adding or changing one, with a fixed
 * "Batteries" title. When the page appears, it counts the non-retired batteries of every type. If
 * the count is zero, it opens a blank edit screen once per page instance. Otherwise it honours the
 * automatic-insert flag held by the view model. The filter popup reports back through the Selected
 * and Cancelled events. Both handlers detach and dispose the dialog, and Selected then stores the
 * filter in the profile before applying it.
 */
using System;
using System.Linq;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using Xamarin.Forms;

namespace GarveRen.Screens
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class BatteryBrowse : ContentPage, IDisposable
    {
        /// <summary>
        /// This field is non-null only between Filter_OnClicked and the dialog's Selected or
        /// Cancelled handler, or Dispose.
        /// </summary>
        private Dialogs.BatteryFilterDialog _batteryFilterDialog;

        private readonly IIocContainer _iocContainer;

        private BatteryBrowseViewModel _model;

        /// <summary>
        /// Keeps the empty-list insert to a single attempt per page instance.
        /// </summary>
        private bool _alreadyTriedToAutomaticallyInsertBattery = false;

        public BatteryBrowse(IIocContainer iocContainer, bool automaticallyInsert = false)
        {
            TelemetryHelper.TrackEvent(this.GetType().Name);
            this.InitializeComponent();
            this._iocContainer = iocContainer;

            this._model = new BatteryBrowseViewModel(this._iocContainer, automaticallyInsert);
            this.BindingContext = this._model;

            this.Title = "Batteries";
        }

        public void Dispose()
        {
            this.DisposeBatteryFilterDialog();

            this._model?.Dispose();
            this._model = null;
        }

        protected override void OnAppearing()
        {
            // Unlike the aircraft list, this count does not depend on the app source or on battery
            // chemistry.
            int count = this._iocContainer.DatabaseManager.Fetch_BatteryList().Count(x => !x.IsRetired);
            if (count == 0)
            {
                if (!this._alreadyTriedToAutomaticallyInsertBattery)
                {
                    this._alreadyTriedToAutomaticallyInsertBattery = true;
                    // This path returns without changing the view model's AutomaticallyInsert
                    // flag.
                    this.AddBattery();
                    return;
                }
            }

            // When set, the flag opens one blank edit screen and is then cleared, so it acts once.
            if (!this._model.AutomaticallyInsert)
            {
                return;
            }

            this.AddBattery();
            this._model.AutomaticallyInsert = false;
        }

        private void DisposeBatteryFilterDialog()
        {
            if (this._batteryFilterDialog == null)
            {
                return;
            }

            // Handlers are removed before disposal so that this dialog instance no longer calls
            // into the page.
            this._batteryFilterDialog.Selected -= BatteryFilterSelectedFromDialog;
            this._batteryFilterDialog.Cancelled -= BatteryFilterCancelledFromDialog;
            this._batteryFilterDialog?.Dispose();
            this._batteryFilterDialog = null;
        }

        protected void Battery_Tapped(object sender, ItemTappedEventArgs e)
        {
            if (this._model.IsBusy)
            {
                return;
            }

            if (e.Item is global::Alvoro.Models.Battery item)
            {
                Navigation.PushAsync(new EditBattery(this._iocContainer, item.Id));
            }
        }

        private void Add_OnClicked(object sender, EventArgs e)
        {
            this.AddBattery();
        }

        private void AddBattery()
        {
            if (this._model.IsBusy)
            {
                return;
            }

            // The empty Id marks a new battery, unlike Battery_Tapped, which passes the tapped
            // battery's Id.
            Navigation.PushAsync(new EditBattery(this._iocContainer, ""));
        }

        private void BatteryFilterCancelledFromDialog()
        {
            this.DisposeBatteryFilterDialog();
        }

        private async void BatteryFilterSelectedFromDialog(bool active, bool retired, bool nicad, bool NiMH, bool lipo, bool life, bool graphene)
        {
            // Disposing first leaves the field null before the await below yields.
            this.DisposeBatteryFilterDialog();

            // The save finishes before SetFilter updates the list. Because the handler is async
            // void, a failure here does not reach any caller.
            await this._model.SaveCurrentFilterToUserProfile(active, retired, nicad, NiMH, lipo, life, graphene);
            this._model.SetFilter(active, retired, nicad, NiMH, lipo, life, graphene);
        }

        private void Filter_OnClicked(object sender, EventArgs e)
        {
            // Each click replaces the field with a fresh dialog, and the dialog is pushed on the
            // main thread.
            this._batteryFilterDialog = new Dialogs.BatteryFilterDialog(_iocContainer);
            this._batteryFilterDialog.Selected += BatteryFilterSelectedFromDialog;
            this._batteryFilterDialog.Cancelled += BatteryFilterCancelledFromDialog;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await this.Navigation.PushPopupAsync(this._batteryFilterDialog);
            });
        }
    }
}
