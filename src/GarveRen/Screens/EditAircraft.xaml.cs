/*
 * A tabbed Xamarin.Forms page for creating or editing one aircraft record, bound to an
 * EditAircraftViewModel that holds the record and does validation, saving, photo capture and
 * logbook filtering. Tapping a field opens a popup dialog. The dialog is kept in a field with its
 * Selected and Cancelled events wired up, and either event unsubscribes and disposes it before any
 * chosen value is passed to the view model. For an existing record the constructor adds overflow
 * toolbar items (fly, print, retire or recommission, share); for a new record it drops the page
 * child at index 1 instead. Dispose tears down any dialogs still held and then the view model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvoro.Core;
using Alvoro.Enumerations;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Screens.Dialogs;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace GarveRen.Screens
{
    public partial class EditAircraft : TabbedPage, IDisposable
    {
        /// <summary>
        /// Each dialog field is null unless its popup has been opened. The matching tap handler
        /// sets it, and the matching Dispose helper sets it back to null, so a null field means
        /// that dialog is not held.
        /// </summary>
        private ListDialog _applicationListDialog;
        private DateRangeDialog _dateRangeDialog;
        private ListDialog _engineTypeListDialog;
        private FlyingWeightSelectionDialog _flyingWeightSelectionDialog;

        private readonly IIocContainer _iocContainer;
        private LiveFlightDialog _liveFlightDialog;
        private ManufacturerModelSelectionDialog _manufacturerModelSelectionDialog;
        private EditAircraftViewModel _model;
        private ListDialog _operationTypeListDialog;
        private RegistrationSelectionDialog _registrationSelectionDialog;
        private ListDialog _wingTypeSelectionListDialog;

        /// <summary>
        /// Only loads the XAML layout, leaving _iocContainer and _model unset.
        /// </summary>
        public EditAircraft()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A null or empty recordId is treated as a new record; anything else is an existing one
        /// that gets the toolbar menu.
        /// </summary>
        public EditAircraft(IIocContainer iocContainer, string recordId)
        {
            TelemetryHelper.TrackEvent(GetType().Name);

            InitializeComponent();
            _iocContainer = iocContainer;
            // The view model is built before BindingContext is set, so the XAML bindings resolve
            // against it. It must also exist before SetupMenu, which reads _model.Model.IsRetired.
            _model = new EditAircraftViewModel(_iocContainer, recordId);
            BindingContext = _model;

            // A new record has no history yet, so the child at index 1 is removed and no toolbar
            // items are added.
            if (string.IsNullOrEmpty(recordId))
            {
                Children.RemoveAt(1);
            }
            else
            {
                SetupMenu();
            }

            // The page title comes from the app context's singular aircraft word rather than a
            // fixed string.
            Title = _iocContainer.AppContextManager.AircraftSingularText();
        }

        /// <summary>
        /// Each helper returns early when its field is null, and _model is nulled after disposal,
        /// so a second Dispose call does nothing further.
        /// </summary>
        public void Dispose()
        {
            DisposeApplicationListDialog();
            DisposeEngineTypeListDialog();
            DisposeOperationTypeListDialog();
            DisposeWingTypeSelectionListDialog();
            DisposeLogbookFilterDialog();
            DisposeLiveFlightDialog();
            DisposeManufacturerModelSelectionDialog();
            DisposeRegistrationSelectionDialog();
            DisposeFlyingWeightSelectionDialog();

            _model?.Dispose();
            _model = null;
        }

        /// <summary>
        /// Handlers are detached before Dispose so the dialog no longer holds delegates pointing at
        /// this page. Nulling the field lets the next tap build a fresh dialog.
        /// </summary>
        private void DisposeApplicationListDialog()
        {
            if (_applicationListDialog == null)
            {
                return;
            }
            _applicationListDialog.Selected -= ApplicationListDialogSelected;
            _applicationListDialog.Cancelled -= ApplicationListDialogCancelled;
            _applicationListDialog.Dispose();
            _applicationListDialog = null;
        }

        /// <summary>
        /// Same teardown order as the application dialog: unsubscribe both events, dispose, then
        /// clear the field.
        /// </summary>
        private void DisposeEngineTypeListDialog()
        {
            if (_engineTypeListDialog == null)
            {
                return;
            }
            _engineTypeListDialog.Selected -= EngineTypeListDialogSelected;
            _engineTypeListDialog.Cancelled -= EngineTypeListDialogCancelled;
            _engineTypeListDialog.Dispose();
            _engineTypeListDialog = null;
        }

        /// <summary>
        /// Unsubscribes both events so the weight handlers cannot run after this point.
        /// </summary>
        private void DisposeFlyingWeightSelectionDialog()
        {
            if (_flyingWeightSelectionDialog == null)
            {
                return;
            }
            _flyingWeightSelectionDialog.Selected -= FlyingWeightSelectionDialogSelected;
            _flyingWeightSelectionDialog.Cancelled -= FlyingWeightSelectionDialogCancelled;
            _flyingWeightSelectionDialog.Dispose();
            _flyingWeightSelectionDialog = null;
        }

        /// <summary>
        /// The live flight dialog only has Cancelled subscribed, so only that handler is removed.
        /// </summary>
        private void DisposeLiveFlightDialog()
        {
            if (_liveFlightDialog == null)
            {
                return;
            }
            _liveFlightDialog.Cancelled -= LiveFlightDialogCancelled;
            _liveFlightDialog.Dispose();
            _liveFlightDialog = null;
        }

        /// <summary>
        /// Despite its name, this tears down _dateRangeDialog, the logbook date filter opened by
        /// Filter_OnClicked.
        /// </summary>
        private void DisposeLogbookFilterDialog()
        {
            if (_dateRangeDialog == null)
            {
                return;
            }
            _dateRangeDialog.Selected -= DateRangeDialogSelected;
            _dateRangeDialog.Cancelled -= DateRangeDialogCancelled;
            _dateRangeDialog.Dispose();
            _dateRangeDialog = null;
        }

        /// <summary>
        /// Clears the manufacturer and model popup the same way as the list dialogs.
        /// </summary>
        private void DisposeManufacturerModelSelectionDialog()
        {
            if (_manufacturerModelSelectionDialog == null)
            {
                return;
            }
            _manufacturerModelSelectionDialog.Selected -= ManufacturerModelSelectionDialogSelected;
            _manufacturerModelSelectionDialog.Cancelled -= ManufacturerModelSelectionDialogCancelled;
            _manufacturerModelSelectionDialog.Dispose();
            _manufacturerModelSelectionDialog = null;
        }

        /// <summary>
        /// Clears the operation type list dialog built in Operation_OnClicked.
        /// </summary>
        private void DisposeOperationTypeListDialog()
        {
            if (_operationTypeListDialog == null)
            {
                return;
            }
            _operationTypeListDialog.Selected -= OperationTypeListDialogSelected;
            _operationTypeListDialog.Cancelled -= OperationTypeListDialogCancelled;
            _operationTypeListDialog.Dispose();
            _operationTypeListDialog = null;
        }

        /// <summary>
        /// Clears the registration dialog built in Registration_OnClicked.
        /// </summary>
        private void DisposeRegistrationSelectionDialog()
        {
            if (_registrationSelectionDialog == null)
            {
                return;
            }
            _registrationSelectionDialog.Selected -= RegistrationSelectionDialogSelected;
            _registrationSelectionDialog.Cancelled -= RegistrationSelectionDialogCancelled;
            _registrationSelectionDialog.Dispose();
            _registrationSelectionDialog = null;
        }

        /// <summary>
        /// Clears the wing type list dialog built in WingType_OnClicked.
        /// </summary>
        private void DisposeWingTypeSelectionListDialog()
        {
            if (_wingTypeSelectionListDialog == null)
            {
                return;
            }
            _wingTypeSelectionListDialog.Selected -= WingTypeSelectionListDialogSelected;
            _wingTypeSelectionListDialog.Cancelled -= WingTypeSelectionListDialogCancelled;
            _wingTypeSelectionListDialog.Dispose();
            _wingTypeSelectionListDialog = null;
        }

        #region ButtonActions
        /// <summary>
        /// Cancelling only tears the dialog down; the stored flying weight is left unchanged.
        /// </summary>
        private void FlyingWeightSelectionDialogCancelled()
        {
            DisposeFlyingWeightSelectionDialog();
        }

        /// <summary>
        /// The dialog is disposed first and the value applied afterwards, so its events are already
        /// detached when the model changes.
        /// </summary>
        private void FlyingWeightSelectionDialogSelected(long flyingWeight)
        {
            DisposeFlyingWeightSelectionDialog();
            _model.SetFlyingWeight(flyingWeight);
        }

        /// <summary>
        /// Runs as an async void toolbar command. If the busy check returns false, it stops without
        /// opening the dialog.
        /// </summary>
        private async void FlyNow()
        {
            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, _model.CheckBusy())) return;

            // The dialog gets the container and this aircraft's RecordId. The popup push is
            // marshalled to the main thread.
            _liveFlightDialog = new LiveFlightDialog(_iocContainer, _model.RecordId);
            _liveFlightDialog.Cancelled += LiveFlightDialogCancelled;
            Device.BeginInvokeOnMainThread(async () =>
            {
                //push the popup onto the UI stack
                await Navigation.PushPopupAsync(_liveFlightDialog);
            });
        }

        /// <summary>
        /// GetPhotoAsync returns an error message. Null or empty means the photo step succeeded;
        /// any other text is shown in an alert.
        /// </summary>
        private async Task GetPhoto(PhotoEnumerations.PhotoSource photoSource)
        {
            var result = await _model.GetPhotoAsync(photoSource);
            if (!string.IsNullOrEmpty(result))
            {
                await DisplayAlert("Error", result, "OK");
            }
        }

        /// <summary>
        /// An empty logbook gives a "Nothing to print" toast and no PDF. Otherwise PdfHelper builds
        /// the logbook from the whole view model.
        /// </summary>
        private void Print()
        {
            if (_model.AircraftLogbook.Count == 0)
            {
                _iocContainer.ToastManager.ShortAlert("Nothing to print");
                return;
            }

            var pdfHelper = new PdfHelper(_iocContainer);
            pdfHelper.GenerateAndDisplayLogbook(_model);
        }

        /// <summary>
        /// Asks for confirmation worded for the current state, flips IsRetired, saves, and closes
        /// the page. Answering No at either prompt returns before anything changes.
        /// </summary>
        private async void RetireRecommission()
        {
            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, _model.CheckBusy())) return;

            if (_model.Model.IsRetired)
            {
                // Lower-cased for mid-sentence use, except in the GarveRen app, which keeps the text
                // as returned.
                var aircraftText = _iocContainer.AppContextManager.AircraftSingularText().ToLowerInvariant();
                // The GarveRen app source keeps the text as returned instead of the lower-cased
                // form.
                if (_iocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.GarveRenApp)
                {
                    aircraftText = _iocContainer.AppContextManager.AircraftSingularText();
                }

                var confirmationText = "Are you sure you would like to re-commission this " + aircraftText + "?";
                var dialogResult =
                    await DisplayAlert("Confirmation",
                        confirmationText,
                        "Yes",
                        "No");

                if (!dialogResult)
                {
                    return;
                }
            }
            else
            {
                // Builds the same mid-sentence aircraft word as the re-commission branch.
                var aircraftText = _iocContainer.AppContextManager.AircraftSingularText().ToLowerInvariant();
                if (_iocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.GarveRenApp)
                {
                    aircraftText = _iocContainer.AppContextManager.AircraftSingularText();
                }

                // With the singular text "Aircraft" in a non-GarveRen app, this reads "Are you
                // sure you would like to retire this aircraft? (All the aircraft data and history
                // will be preserved)".
                var confirmationText = "Are you sure you would like to retire this " + aircraftText +
                                       "? (All the " + aircraftText + " data and history will be preserved)";
                var dialogResult =
                    await DisplayAlert("Confirmation",
                        confirmationText,
                        "Yes",
                        "No");

                if (!dialogResult)
                {
                    return;
                }
            }

            // The pre-flip value picks the toast. If it was false the aircraft has just been
            // retired; if it was true it has been re-commissioned.
            var originalValue = _model.Model.IsRetired;
            _model.Model.IsRetired = !_model.Model.IsRetired; //flip my bool

            // If the save result is not valid, its text is shown and the page stays open.
            var result = await _model.Save();
            if (!result.IsValid())
            {
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
                return;
            }

            // The page is popped before the toast so the message appears over the previous screen.
            await Navigation.PopAsync();

            if (!originalValue)
            {
                _iocContainer.ToastManager.ShortAlert(_iocContainer.AppContextManager.AircraftSingularText() +
                                                      " was retired");
            }
            else
            {
                _iocContainer.ToastManager.ShortAlert(_iocContainer.AppContextManager.AircraftSingularText() +
                                                      " was re-commissioned");
            }
        }

        //**Helpers
        private void SetupMenu()
        {
            // All items are Secondary, so they appear in the overflow menu. Each Command wraps one
            // of this class's methods.
            var fly = new ToolbarItem
            {
                Text = "Fly Now!",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(FlyNow)
            };

            var print = new ToolbarItem
            {
                Text = "Print",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(Print)
            };

            var retire = new ToolbarItem
            {
                Text = "Retire",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(RetireRecommission)
            };

            // For a retired aircraft the same item reads "Recommission" and has no icon. Its
            // command is the same RetireRecommission, which branches on IsRetired.
            if (_model.Model.IsRetired)
            {
                retire.Text = "Recommission";
                retire.Icon = null;
            }

            if (!_model.Model.IsRetired) //a retired aircraft cannot be flown from here
            {
                // The same fly ToolbarItem instance is added to both the details page and the
                // logbook tab.
                DetailsPage.ToolbarItems.Add(fly);
                LogbookTab.ToolbarItems.Add(fly);
            }

            var share = new ToolbarItem
            {
                Text = "Share",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(Share)
            };

            // Retire and Share appear only on the details page, and Print only on the logbook tab.
            DetailsPage.ToolbarItems.Add(retire);
            DetailsPage.ToolbarItems.Add(share);

            LogbookTab.ToolbarItems.Add(print);
        }

        /// <summary>
        /// Shares a screenshot through the container's ShareManager; the toolbar item and
        /// Sharing_OnClicked both route here.
        /// </summary>
        private void Share()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }
        #endregion

        #region TapActions
        /// <summary>
        /// The view model's Cancel is awaited before the page is popped.
        /// </summary>
        protected async void Cancel_OnClicked(object sender, EventArgs e)
        {
            await _model.Cancel();
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Tapped items that are not an AircraftFlight are ignored. Otherwise the flight editor
        /// opens with the flight's Id and its AircraftId.
        /// </summary>
        protected async void Logbook_Tapped(object sender, ItemTappedEventArgs e)
        {
            var aircraftFlight = e.Item as AircraftFlight;
            if (aircraftFlight != null)
            {
                await Navigation.PushAsync(new EditAircraftFlight(_iocContainer, aircraftFlight.Id, aircraftFlight.AircraftId));
            }
        }

        protected void Sharing_OnClicked(object sender, EventArgs e)
        {
            Share();
        }

        private async void AddFlight_OnClicked(object sender, EventArgs e)
        {
            // Opens the new-flight page with an empty string and this aircraft's RecordId.
            await Navigation.PushAsync(new NewAircraftFlight(_iocContainer, "", _model.RecordId));
        }

        /// <summary>
        /// The accept button is "Camera", so true means camera and false means gallery.
        /// </summary>
        private async void AircraftPhoto_OnClicked(object sender, EventArgs e)
        {
            var dialogResult = await DisplayAlert("Photo Source",
                "Camera or gallery?",
                "Camera",
                "Gallery");

            // Waits half a second after the alert closes before starting the photo request.
            await Task.Delay(500);
            if (dialogResult) //camera
            {
                await GetPhoto(PhotoEnumerations.PhotoSource.Camera);
            }
            else
            {
                await GetPhoto(PhotoEnumerations.PhotoSource.Gallery);
            }
        }

        /// <summary>
        /// The list shows only the keys of AircraftHelper.ApplicationTypes. The chosen key string
        /// goes to SetApplication.
        /// </summary>
        private void Application_OnClicked(object sender, EventArgs e)
        {
            _applicationListDialog = new ListDialog("SELECT APPLICATION",
                AircraftHelper.ApplicationTypes.Select(selection => selection.Key).ToList(), true);
            _applicationListDialog.Selected += ApplicationListDialogSelected;
            _applicationListDialog.Cancelled += ApplicationListDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_applicationListDialog);
            });
        }

        /// <summary>
        /// Cancelling only tears down the dialog.
        /// </summary>
        private void ApplicationListDialogCancelled()
        {
            DisposeApplicationListDialog();
        }

        /// <summary>
        /// The dialog is disposed before SetApplication runs.
        /// </summary>
        private void ApplicationListDialogSelected(string selection)
        {
            DisposeApplicationListDialog();
            _model.SetApplication(selection);
        }

        /// <summary>
        /// Cancelling leaves the current logbook filter unchanged.
        /// </summary>
        private void DateRangeDialogCancelled()
        {
            DisposeLogbookFilterDialog();
        }

        /// <summary>
        /// The selection type and both dates are passed straight to SetFilter.
        /// </summary>
        private void DateRangeDialogSelected(short selectionType, DateTime startDate, DateTime stopDate)
        {
            DisposeLogbookFilterDialog();
            _model.SetFilter(selectionType, startDate, stopDate);
        }

        /// <summary>
        /// Lists the keys of AircraftHelper.EngineTypes. Unlike operation types, these come from a
        /// static helper.
        /// </summary>
        private void EngineType_OnClicked(object sender, EventArgs e)
        {
            _engineTypeListDialog = new ListDialog("SELECT ENGINE TYPE",
                AircraftHelper.EngineTypes.Select(selection => selection.Key).ToList(), true);
            _engineTypeListDialog.Selected += EngineTypeListDialogSelected;
            _engineTypeListDialog.Cancelled += EngineTypeListDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_engineTypeListDialog);
            });
        }

        private void EngineTypeListDialogCancelled()
        {
            DisposeEngineTypeListDialog();
        }

        /// <summary>
        /// The dialog is disposed before SetEngineType receives the chosen key.
        /// </summary>
        private void EngineTypeListDialogSelected(string selection)
        {
            DisposeEngineTypeListDialog();
            _model.SetEngineType(selection);
        }

        /// <summary>
        /// Respects the busy check like FlyNow. The dialog is seeded with the model's current
        /// StartDate and StopDate.
        /// </summary>
        private async void Filter_OnClicked(object sender, EventArgs e)
        {
            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, _model.CheckBusy())) return;

            _dateRangeDialog = new DateRangeDialog(_model.StartDate, _model.StopDate, false);
            _dateRangeDialog.Selected += DateRangeDialogSelected;
            _dateRangeDialog.Cancelled += DateRangeDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_dateRangeDialog);
            });
        }

        /// <summary>
        /// The popup title falls back to "AIRCRAFT" when Description is null or empty; a
        /// description of "Trainer" gives the title "Trainer". The current FlyingWeight is passed
        /// in as the starting value.
        /// </summary>
        private void FlyingWeight_OnClicked(object sender, EventArgs e)
        {
            var title = "AIRCRAFT";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                title = _model.Model.Description;
            }
            _flyingWeightSelectionDialog = new FlyingWeightSelectionDialog(title, _model.Model.FlyingWeight);
            _flyingWeightSelectionDialog.Selected += FlyingWeightSelectionDialogSelected;
            _flyingWeightSelectionDialog.Cancelled += FlyingWeightSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_flyingWeightSelectionDialog);
            });
        }

        /// <summary>
        /// The only event the live flight dialog reports here is Cancelled, which disposes it.
        /// </summary>
        private void LiveFlightDialogCancelled()
        {
            DisposeLiveFlightDialog();
        }

        /// <summary>
        /// Uses the same title fallback as the weight dialog and pre-fills the current manufacturer
        /// and model.
        /// </summary>
        private void Manufacturer_OnClicked(object sender, EventArgs e)
        {
            var title = "AIRCRAFT";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                title = _model.Model.Description;
            }
            _manufacturerModelSelectionDialog = new ManufacturerModelSelectionDialog(title,
                _model.Model.Manufacturer,
                _model.Model.Model);
            _manufacturerModelSelectionDialog.Selected += ManufacturerModelSelectionDialogSelected;
            _manufacturerModelSelectionDialog.Cancelled += ManufacturerModelSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_manufacturerModelSelectionDialog);
            });
        }

        /// <summary>
        /// Cancelling leaves the manufacturer and model as they were.
        /// </summary>
        private void ManufacturerModelSelectionDialogCancelled()
        {
            DisposeManufacturerModelSelectionDialog();
        }

        /// <summary>
        /// Both values are applied together in one SetManufacturerAndModel call after the dialog is
        /// gone.
        /// </summary>
        private void ManufacturerModelSelectionDialogSelected(string manufacturer, string model)
        {
            DisposeManufacturerModelSelectionDialog();
            _model.SetManufacturerAndModel(manufacturer, model);
        }

        /// <summary>
        /// Operation types come from the container's OperationHelper instance rather than the
        /// static AircraftHelper. Only their keys are listed.
        /// </summary>
        private void Operation_OnClicked(object sender, EventArgs e)
        {
            _operationTypeListDialog = new ListDialog("SELECT TYPE OF OPERATION",
                _iocContainer.OperationHelper.OperationTypes().Select(selection => selection.Key).ToList(), true);
            _operationTypeListDialog.Selected += OperationTypeListDialogSelected;
            _operationTypeListDialog.Cancelled += OperationTypeListDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_operationTypeListDialog);
            });
        }

        private void OperationTypeListDialogCancelled()
        {
            DisposeOperationTypeListDialog();
        }

        /// <summary>
        /// The dialog is disposed before SetOperation receives the chosen key.
        /// </summary>
        private void OperationTypeListDialogSelected(string selection)
        {
            DisposeOperationTypeListDialog();
            _model.SetOperation(selection);
        }

        /// <summary>
        /// Pre-fills the airframe serial number, registration number and unique identifier, with
        /// the same "AIRCRAFT" title fallback.
        /// </summary>
        private void Registration_OnClicked(object sender, EventArgs e)
        {
            var title = "AIRCRAFT";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                title = _model.Model.Description;
            }
            _registrationSelectionDialog = new RegistrationSelectionDialog(title,
                _model.Model.AirframeSerialNumber,
                _model.Model.RegistrationNumber,
                _model.Model.UniqueIdentifier);
            _registrationSelectionDialog.Selected += RegistrationSelectionDialogSelected;
            _registrationSelectionDialog.Cancelled += RegistrationSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_registrationSelectionDialog);
            });
        }

        private void RegistrationSelectionDialogCancelled()
        {
            DisposeRegistrationSelectionDialog();
        }

        /// <summary>
        /// All three identifiers are applied in one SetRegistration call after the dialog is
        /// disposed.
        /// </summary>
        private void RegistrationSelectionDialogSelected(string airframeSerialNumber, string registrationNumber,
            string uniqueIdentifier)
        {
            DisposeRegistrationSelectionDialog();
            _model.SetRegistration(airframeSerialNumber, registrationNumber, uniqueIdentifier);
        }

        /// <summary>
        /// The view model fills the Notification with any problems. If any are found, their
        /// combined text is shown and false is returned.
        /// </summary>
        private async Task<bool> Validate()
        {
            var validationResult = new Notification();
            await _model.Validate(validationResult);
            if (validationResult.IsValid())
            {
                return true;
            }
            await DisplayAlert("Error", validationResult.ToString(), "OK");
            return false;
        }

        /// <summary>
        /// Runs validation, then an optional photo prompt, then the save, then an optional rating
        /// prompt, and finally closes the page. An earlier step that stops returns before any later
        /// one runs.
        /// </summary>
        private async void Save_OnClicked(object sender, EventArgs e)
        {
            if (!await Validate()) return;

            // With no PhotoGuid the user is offered a photo first. Saying Yes runs the photo flow
            // and returns without saving, so Save must be tapped again; saying No falls through to
            // the save.
            if (string.IsNullOrEmpty(_model.Model.PhotoGuid))
            {
                // The aircraft word is lower-cased for use mid-sentence, except in the GarveRen app,
                // which keeps its own casing.
                var aircraftText = _iocContainer.AppContextManager.AircraftSingularText().ToLowerInvariant();
                if (_iocContainer.AppContextManager.AppSource() == (short)Alvoro.Common.Enumerations.UserEnumerations.SourceType.GarveRenApp)
                {
                    aircraftText = _iocContainer.AppContextManager.AircraftSingularText();
                }

                var confirmationText = "You have not set a photo for this " + aircraftText +
                                       " - would you like to set one now?";
                var dialogResult =
                    await DisplayAlert("Confirmation",
                        confirmationText,
                        "Yes",
                        "No");

                if (dialogResult)
                {
                    dialogResult = await DisplayAlert("Photo Source", "Camera or gallery?", "Camera", "Gallery");
                    // The same half-second pause as in AircraftPhoto_OnClicked comes before the
                    // photo request.
                    await Task.Delay(500);
                    if (dialogResult) //camera
                    {
                        await GetPhoto(PhotoEnumerations.PhotoSource.Camera);
                    }
                    else
                    {
                        await GetPhoto(PhotoEnumerations.PhotoSource.Gallery);
                    }
                    return;
                }
            }

            // A failed save shows its error text and keeps the page open, so the user can correct
            // and retry.
            var result = await _model.Save();
            if (!result.IsValid())
            {
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
                return;
            }

            #region APPRATING
            // UpdateRatingFuncCount decides whether to ask for a rating. Only a Yes marks the app
            // as rated, logs the event and opens the store URL in the browser; a No records
            // nothing here.
            var shouldAskToRateApp = await _iocContainer.DatabaseManager.UpdateRatingFuncCount();
            if (shouldAskToRateApp)
            {
                var dialogResult =
                await DisplayAlert("Confirmation - App Rating",
                    "Please would you be so kind as to rate our app on the app store - it really helps! Would you like to rate this app now?",
                    "Yes",
                    "No");
                if (dialogResult)
                {
                    await _iocContainer.DatabaseManager.SetHasRatedApp(true);
                    TelemetryHelper.TrackEvent(GetType().Name + " - RATE THIS APP");
                    string url = _iocContainer.AppContextManager.PlaystoreUrl();
                    await
                    CrossShare.Current.OpenBrowser(url, new BrowserOptions
                    {
                        UseSafariWebViewController = false
                    });
                }
            }
            #endregion

            // The page is popped before the toast. With singular text "Aircraft" the toast reads
            // "Aircraft saved".
            await Navigation.PopAsync();
            _iocContainer.ToastManager.ShortAlert(_iocContainer.AppContextManager.AircraftSingularText() + " saved");
        }

        /// <summary>
        /// Lists the keys of AircraftHelper.WingTypes and pushes the popup on the main thread.
        /// </summary>
        private void WingType_OnClicked(object sender, EventArgs e)
        {
            _wingTypeSelectionListDialog = new ListDialog("SELECT WING TYPE",
                AircraftHelper.WingTypes.Select(selection => selection.Key).ToList(), true);
            _wingTypeSelectionListDialog.Selected += WingTypeSelectionListDialogSelected;
            _wingTypeSelectionListDialog.Cancelled += WingTypeSelectionListDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_wingTypeSelectionListDialog);
            });
        }

        /// <summary>
        /// Cancelling only tears down the dialog.
        /// </summary>
        private void WingTypeSelectionListDialogCancelled()
        {
            DisposeWingTypeSelectionListDialog();
        }

        /// <summary>
        /// The dialog is disposed before SetWingType receives the chosen key.
        /// </summary>
        private void WingTypeSelectionListDialogSelected(string selection)
        {
            DisposeWingTypeSelectionListDialog();
            _model.SetWingType(selection);
        }
        #endregion
    }
}
