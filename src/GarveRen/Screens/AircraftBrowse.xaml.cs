/*
 * Lists the user's aircraft and opens the edit screen for adding or changing one. The constructor
 * binds an AircraftBrowseViewModel built with the automatic-insert flag, and it sets the title
 * from the app context manager. Each time the page appears, it counts the non-retired aircraft
 * that match the running app. If there are none, it opens a blank edit screen once per page
 * instance. The filter popup reports back through the Selected and Cancelled events. Both handlers
 * detach and dispose the dialog, and Selected then stores the choice in the user profile and
 * applies it to the view model.
 */
using System;
using System.Linq;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;


namespace GarveRen.Screens
{
    public partial class AircraftBrowse : ContentPage, IDisposable
    {
        /// <summary>
        /// This field is set only while a filter popup is pending, and null means there is none.
        /// DisposeAircraftFilterDialog relies on that to do nothing when no popup is pending.
        /// </summary>
        private Dialogs.AircraftFilterDialog _aircraftFilterDialog;

        private readonly IIocContainer _iocContainer;

        private AircraftBrowseViewModel _model;

        /// <summary>
        /// Limits the empty-list insert to one attempt per page instance, so coming back from the
        /// edit screen with still no aircraft does not reopen it.
        /// </summary>
        private bool _alreadyTriedToAutomaticallyInsertAircraft = false;

        public AircraftBrowse(IIocContainer iocContainer, bool automaticallyInsert = false)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();

            this._iocContainer = iocContainer;

            this._model = new AircraftBrowseViewModel(this._iocContainer, automaticallyInsert);
            this.BindingContext = this._model;

            IAppContextManager mgr = DependencyService.Get<IAppContextManager>();
            Title = mgr.AircraftPluralText();
        }

        public void Dispose()
        {
            this.DisposeAircraftFilterDialog();

            this._model?.Dispose();
            // Nulling the field makes a repeated Dispose call skip the view model through the ?.
            // above.
            this._model = null;
        }


        protected override void OnAppearing()
        {
            int count = 0;
            // The count depends on the app source. The pilot app counts fixed-wing aircraft only,
            // the chopper app counts rotary-wing only, and any other source counts every
            // non-retired aircraft. For example, in the pilot app, one active helicopter plus two
            // retired planes gives a count of 0.
            if (_iocContainer.AppContextManager.AppSource() == (int)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcPilotApp)
            {
                count = _iocContainer.DatabaseManager.FetchAircraftList().Count(x => !x.IsRetired && x.WingType == (int)Alvoro.Common.Enumerations.AircraftEnumerations.WingType.FixedWing);
            }
            else if (_iocContainer.AppContextManager.AppSource() == (int)Alvoro.Common.Enumerations.UserEnumerations.SourceType.RcChopperApp)
            {
                count = _iocContainer.DatabaseManager.FetchAircraftList().Count(x => !x.IsRetired && x.WingType == (int)Alvoro.Common.Enumerations.AircraftEnumerations.WingType.RotaryWing);
            }
            else
            {
                count = _iocContainer.DatabaseManager.FetchAircraftList().Count(x => !x.IsRetired);
            } 
            
            if (count == 0)
            {
                if (!this._alreadyTriedToAutomaticallyInsertAircraft)
                {
                    this._alreadyTriedToAutomaticallyInsertAircraft = true;
                    this.AddAircraft();
                    // This insert also answers a requested one, so the AutomaticallyInsert path
                    // below pushes no second edit screen, now or when the page appears again.
                    this._model.AutomaticallyInsert = false;
                    return;
                }
            }

            // The flag comes from the constructor through the view model. It is cleared after its
            // single use so that later appearances do not add again.
            if (!this._model.AutomaticallyInsert)
            {
                return;
            }

            this.AddAircraft();
            this._model.AutomaticallyInsert = false;
        }

        private void DisposeAircraftFilterDialog()
        {
            if (this._aircraftFilterDialog == null)
            {
                return;
            }

            // Handlers are detached before Dispose so that a later event from this dialog instance
            // no longer reaches the page.
            this._aircraftFilterDialog.Selected -= AircraftFilterSelectedFromDialog;
            this._aircraftFilterDialog.Cancelled -= AircraftFilterCancelledFromDialog;
            this._aircraftFilterDialog?.Dispose();
            this._aircraftFilterDialog = null;
        }

        protected void Aircraft_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while the view model reports busy.
            if (this._model.IsBusy)
            {
                return;
            }

            if (e.Item is global::Alvoro.Models.Aircraft item)
            {
                Navigation.PushAsync(new EditAircraft(this._iocContainer, item.Id));
            }
        }

        private void Add_OnClicked(object sender, EventArgs e)
        {
            this.AddAircraft();
        }

        private void AddAircraft()
        {
            if (this._model.IsBusy)
            {
                return;
            }

            // The empty Id is what separates adding from Aircraft_Tapped, which passes the tapped
            // aircraft's Id.
            Navigation.PushAsync(new EditAircraft(this._iocContainer, ""));
        }

        private void AircraftFilterCancelledFromDialog()
        {
            this.DisposeAircraftFilterDialog();
        }

        private async void AircraftFilterSelectedFromDialog(bool active, bool retired, bool fixedWing, bool rotaryWing, bool multiRotor)
        {
            // The dialog is released before the await, so the page holds no reference to it while
            // the profile save runs.
            this.DisposeAircraftFilterDialog();

            // The choice is stored before SetFilter refilters the list. Because the method is
            // async void, an exception thrown here is not returned to any caller.
            await this._model.SaveCurrentFilterToUserProfile(active, retired, fixedWing, rotaryWing, multiRotor);

            _model.SetFilter(active, retired, fixedWing, rotaryWing, multiRotor);
        }

        private void Filter_OnClicked(object sender, EventArgs e)
        {
            // Each click builds a new dialog and overwrites the field. The push runs on the main
            // thread through BeginInvokeOnMainThread.
            this._aircraftFilterDialog = new Dialogs.AircraftFilterDialog(this._iocContainer);
            this._aircraftFilterDialog.Selected += AircraftFilterSelectedFromDialog;
            this._aircraftFilterDialog.Cancelled += AircraftFilterCancelledFromDialog;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await this.Navigation.PushPopupAsync(this._aircraftFilterDialog);
            });
        }
    }
}
