/*
 * Drives a tabbed battery editor: the constructor builds an EditBatteryViewModel for the given
 * record id and binds it, then either trims a tab and a details toolbar item for a new battery or
 * adds Retire/Recommission and Share items for an existing one. Each tap handler builds a popup
 * dialog from the current model values, stores it in a field, subscribes its events and pushes it
 * on the main thread. Every Selected handler first disposes its dialog through the matching
 * Dispose method and then passes the chosen values to the view model, while Cancelled only
 * disposes. Retiring, filtering and analytics first run the view model's busy check; saving and
 * retiring end by popping the page and showing a toast. Dispose tears down any open dialogs and
 * then the view model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvoro;
using Alvoro.Core;
using Alvoro.Enumerations;
using Alvoro.Helpers;
using Alvoro.Models;
using Alvoro.ViewModels;
using GarveRen.Screens.Dialogs;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace GarveRen.Screens
{
    public partial class EditBattery : TabbedPage, IDisposable
    {
        /// <summary>
        /// Two separate DateRangeDialog fields are kept, one for the logbook filter and one for the
        /// cycles filter, so each Selected or Cancelled handler disposes only its own dialog and
        /// sends its range to the matching view-model setter.
        /// </summary>
        private DateRangeDialog _dateRangeDialog;
        private DateRangeDialog _cyclesDateRangeDialog;
        /// <summary>
        /// Supplies the toast, share, message, database and app-context services used by the
        /// handlers, and is passed to the view model; it is set once in the constructor.
        /// </summary>
        private readonly IIocContainer _iocContainer;
        /// <summary>
        /// Bound as BindingContext and set to null by Dispose, so it must not be used once the page
        /// has been disposed.
        /// </summary>
        private EditBatteryViewModel _model;
        /// <summary>
        /// Each dialog field holds the popup currently shown for that purpose, or null when none is
        /// open; its Dispose method detaches the handlers and resets the field to null.
        /// </summary>
        private FlyingWeightSelectionDialog _flyingWeightSelectionDialog;
        private ListDialog _typeSelectionDialog;
        private CapacityRatesSelectionDialog _capacityRatesSelectionDialog;
        private ManufacturerModelSelectionDialog _manufacturerModelSelectionDialog;
        private VoltageSelectionDialog _voltageSelectionDialog;
        /// <summary>
        /// Distinct from _voltageSelectionDialog: this one edits an existing cycle entry chosen in
        /// the cycle list and also raises Deleted, while the other records a new reading.
        /// </summary>
        private VoltageSelectionDialog _voltageEditDialog;
        private BatterySafetyDialog _safetyDialog;
        private BatteryCycleAnalyticsDialog _batteryCycleAnalyticsDialog;

        /// <summary>
        /// A null or empty recordId opens the page for a new battery; any other value builds the
        /// view model for that record.
        /// </summary>
        public EditBattery(IIocContainer iocContainer, string recordId)
        {
            // Logs a telemetry event named after the concrete page type each time the page is
            // constructed.
            TelemetryHelper.TrackEvent(GetType().Name);

            // ReSharper disable once VirtualMemberCallInConstructor
            InitializeComponent();

            _iocContainer = iocContainer;
            _model = new EditBatteryViewModel(_iocContainer, recordId);
            // The view model must exist before SetupMenu runs, because the menu reads
            // Model.IsRetired to pick its label.
            BindingContext = _model;

            // For a new battery the second child page is removed and the third toolbar item on
            // DetailsPage is dropped; both removals are by index, so they depend on the order in
            // which tabs and items are declared.
            if (string.IsNullOrEmpty(recordId))
            {
                Children.RemoveAt(1);
                DetailsPage.ToolbarItems.RemoveAt(2);
            }
            else
            {
                // Only existing records get the Retire/Recommission and Share overflow items.
                SetupMenu();
            }

            Title = "Battery";
        }

        /// <summary>
        /// Each Dispose helper returns early when its dialog is null, so this runs whether or not
        /// any dialog is open, and calling it twice is harmless because every field is null after
        /// the first call.
        /// </summary>
        public void Dispose()
        {
            DisposeTypeSelectionListDialog();
            DisposeLogbookFilterDialog();
            DisposeCyclesFilterDialog();
            DisposeBatteryCycleAnalyticsDialog();
            DisposeVoltageSelectionDialog();
            DisposeVoltageEditDialog();
            DisposeManufacturerModelSelectionDialog();
            DisposeFlyingWeightSelectionDialog();
            DisposeCapacityRatesSelectionDialog();
            DisposeSafetyDialog();

            // Disposed last, after every dialog's handlers have been detached, so no dialog
            // callback can reach the model during teardown.
            _model?.Dispose();
            _model = null;
        }

        /// <summary>
        /// Handlers are detached before Dispose so the dialog can no longer call back into this
        /// page; nulling the field makes a repeated call a no-op.
        /// </summary>
        private void DisposeFlyingWeightSelectionDialog()
        {
            if (_flyingWeightSelectionDialog == null) return;

            _flyingWeightSelectionDialog.Selected -= FlyingWeightSelectionDialogSelected;
            _flyingWeightSelectionDialog.Cancelled -= FlyingWeightSelectionDialogCancelled;
            _flyingWeightSelectionDialog.Dispose();
            _flyingWeightSelectionDialog = null;
        }

        private void DisposeSafetyDialog()
        {
            if (_safetyDialog == null) return;

            _safetyDialog.Cancelled -= SafetyDialogCancelled;
            _safetyDialog.Dispose();
            _safetyDialog = null;
        }

        private void FlyingWeightSelectionDialogCancelled()
        {
            DisposeFlyingWeightSelectionDialog();
        }

        private void SafetyDialogCancelled()
        {
            DisposeSafetyDialog();
        }

        /// <summary>
        /// Disposes the dialog before applying the value, the order every Selected handler here
        /// follows.
        /// </summary>
        private void FlyingWeightSelectionDialogSelected(long flyingWeight)
        {
            DisposeFlyingWeightSelectionDialog();
            _model.SetFlyingWeight(flyingWeight);
        }

        private void DisposeLogbookFilterDialog()
        {
            if (_dateRangeDialog == null) return;

            _dateRangeDialog.Selected -= DateRangeDialogSelected;
            _dateRangeDialog.Cancelled -= DateRangeDialogCancelled;
            _dateRangeDialog.Dispose();
            _dateRangeDialog = null;
        }

        /// <summary>
        /// The analytics dialog is only subscribed to Cancelled, so only that handler is detached.
        /// </summary>
        private void DisposeBatteryCycleAnalyticsDialog()
        {
            if (_batteryCycleAnalyticsDialog == null) return;

            _batteryCycleAnalyticsDialog.Cancelled -= BatteryCycleAnalyticsDialogCancelled;
            _batteryCycleAnalyticsDialog.Dispose();
            _batteryCycleAnalyticsDialog = null;
        }

        private void DisposeCyclesFilterDialog()
        {
            if (_cyclesDateRangeDialog == null) return;

            _cyclesDateRangeDialog.Cancelled -= CyclesDateRangeDialogCancelled;
            _cyclesDateRangeDialog.Selected -= CyclesDateRangeDialogSelected;
            _cyclesDateRangeDialog.Dispose();
            _cyclesDateRangeDialog = null;
        }

        private void DisposeTypeSelectionListDialog()
        {
            if (_typeSelectionDialog == null) return;

            _typeSelectionDialog.Selected -= TypeSelectionDialogSelected;
            _typeSelectionDialog.Cancelled -= TypeSelectionDialogCancelled;
            _typeSelectionDialog.Dispose();
            _typeSelectionDialog = null;
        }

        private void DisposeCapacityRatesSelectionDialog()
        {
            if (_capacityRatesSelectionDialog == null) return;

            _capacityRatesSelectionDialog.Selected -= CapacityRatesSelectionDialogSelected;
            _capacityRatesSelectionDialog.Cancelled -= CapacityRatesSelectionDialogCancelled;
            _capacityRatesSelectionDialog.Dispose();
            _capacityRatesSelectionDialog = null;
        }

        private void DisposeManufacturerModelSelectionDialog()
        {
            if (_manufacturerModelSelectionDialog == null) return;

            _manufacturerModelSelectionDialog.Selected -= ManufacturerModelSelectionDialogSelected;
            _manufacturerModelSelectionDialog.Cancelled -= ManufacturerModelSelectionDialogCancelled;
            _manufacturerModelSelectionDialog.Dispose();
            _manufacturerModelSelectionDialog = null;
        }

        private void DisposeVoltageSelectionDialog()
        {
            if (_voltageSelectionDialog == null) return;

            _voltageSelectionDialog.Selected -= VoltageSelectionDialogSelected;
            _voltageSelectionDialog.Cancelled -= VoltageSelectionDialogCancelled;
            _voltageSelectionDialog.Dispose();
            _voltageSelectionDialog = null;
        }

        /// <summary>
        /// The edit dialog also raises Deleted, so three handlers are detached here, against two
        /// for the selection dialog.
        /// </summary>
        private void DisposeVoltageEditDialog()
        {
            if (_voltageEditDialog == null) return;

            _voltageEditDialog.Selected -= VoltageEditDialogSelected;
            _voltageEditDialog.Cancelled -= VoltageEditDialogCancelled;
            _voltageEditDialog.Deleted -= VoltageEditDialogDeleted;
            _voltageEditDialog.Dispose();
            _voltageEditDialog = null;
        }

        /// <summary>
        /// GetPhotoAsync returns a string: null or empty means no error, and any other text is
        /// shown as the error message in an alert.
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
        /// Runs as a ToolbarItem Command action, hence async void; nothing awaits it, so its
        /// outcome is reported only through alerts, navigation and toasts.
        /// </summary>
        private async void RetireRecommission()
        {
            // If the busy-check helper returns false, the method stops before asking for any
            // confirmation.
            var busy = _model.CheckBusy();

            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, busy)) return;

            // The confirmation text depends on the current state; answering No in either branch
            // leaves the battery unchanged.
            if (_model.Model.IsRetired)
            {
                var dialogResult = await DisplayAlert("Confirmation", "Are you sure you would like to re-commission this battery?",
                                                      "Yes", "No");

                if (dialogResult == false)
                {
                    return;
                }
            }
            else
            {
                var dialogResult = await DisplayAlert("Confirmation", "Are you sure you would like to retire this battery? (All battery data and history will be preserved)",
                                                      "Yes", "No");

                if (dialogResult == false)
                {
                    return;
                }
            }

            // The state before toggling is kept so the toast after navigation names the action
            // taken: false before the toggle means the battery has just been retired, true means
            // it was re-commissioned.
            var originalValue = _model.Model.IsRetired;
            _model.Model.IsRetired = !_model.Model.IsRetired;

            // Save persists the toggled flag; if its result is invalid the error text is shown and
            // the page stays open.
            var result = await _model.Save();

            if (result.IsValid() == false)
            {
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
                return;
            }

            await Navigation.PopAsync();

            if (originalValue == false)
            {
                _iocContainer.ToastManager.ShortAlert("Battery was retired");
            }
            else
            {
                _iocContainer.ToastManager.ShortAlert("Battery was re-commissioned");
            }
        }

        /// <summary>
        /// Builds two secondary (overflow) toolbar items for the details tab: one toggling
        /// retirement, labelled from the current IsRetired value, and one sharing a screenshot.
        /// </summary>
        private void SetupMenu()
        {
            var retireRecommission = new ToolbarItem
            {
                Text = "Retire",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(RetireRecommission)
            };

            // A retired battery gets the Recommission label; the same command runs either way, and
            // RetireRecommission reads IsRetired again to decide the direction.
            if (_model.Model.IsRetired)
            {
                retireRecommission.Text = "Recommission";
                retireRecommission.Icon = null;
            }

            var share = new ToolbarItem
            {
                Text = "Share",
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(Share),
            };

            DetailsPage.ToolbarItems.Add(retireRecommission);
            DetailsPage.ToolbarItems.Add(share);
        }

        private void Share()
        {
            _iocContainer.ShareManager.ShareScreenShot();
        }

        /// <summary>
        /// Awaits the view model's Cancel before popping, so the page leaves only after the model
        /// has finished cancelling.
        /// </summary>
        protected async void Cancel_OnClicked(object sender, EventArgs e)
        {
            await _model.Cancel();
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Opens the voltage edit popup for a tapped cycle row; taps on items that are not a
        /// BatteryCycleListItem are ignored.
        /// </summary>
        protected void Cycle_Tapped(object sender, ItemTappedEventArgs e)
        {
            if (!(e.Item is BatteryCycleListItem tappedItem)) return;

            // Falls back to the literal BATTERY heading when the battery has no description, the
            // same rule the other dialogs use.
            var description = "BATTERY";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                description = _model.Model.Description;
            }

            // Builds the subtitle from the type description and the cell count, e.g. Cells = 4
            // gives the description followed by " / 4 cells", while Cells = 1 uses the singular "
            // / 1 cell".
            var cells = _model.BatteryTypeDescription + " / ";
            if (_model.Model.Cells == 1)
            {
                cells += "1 cell";
            }
            else
            {
                cells += _model.Model.Cells + " cells";
            }

            // A cycle stored with zero voltage opens the dialog at the battery's MinVoltage
            // instead of 0, e.g. a row reading 0 with MinVoltage 3.0 starts the picker at 3.0.
            var currentVoltage = tappedItem.Voltage;
            if (currentVoltage == decimal.Zero)
            {
                currentVoltage = _model.Model.MinVoltage;
            }

            // Passing the row's Id and VoltageDate makes the later Selected or Deleted callback
            // target this existing cycle entry.
            _voltageEditDialog = new VoltageSelectionDialog(tappedItem.Id, description,
                                                            cells, currentVoltage, _model.Model.MaxVoltage,
                                                            _model.Model.MinVoltage,
                                                            tappedItem.VoltageDate);

            // Handlers are attached before the push, so a selection made as soon as the popup
            // appears is not missed.
            _voltageEditDialog.Selected += VoltageEditDialogSelected;
            _voltageEditDialog.Cancelled += VoltageEditDialogCancelled;
            _voltageEditDialog.Deleted += VoltageEditDialogDeleted;

            // The push is posted to the UI thread, so this handler returns before the popup is on
            // screen.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_voltageEditDialog, true);
            });
        }

        protected void Sharing_OnClicked(object sender, EventArgs e)
        {
            Share();
        }

        /// <summary>
        /// Asks for the source first; DisplayAlert returns true for the Camera button and false for
        /// Gallery.
        /// </summary>
        private async void BatteryPhoto_OnClicked(object sender, EventArgs e)
        {
            var dialogResult =
                await DisplayAlert("Photo Source", "Camera or gallery?", "Camera", "Gallery");

            // Waits half a second after the alert closes before starting the capture or the
            // gallery pick.
            await Task.Delay(500);

            if (dialogResult)
            {
                await GetPhoto(PhotoEnumerations.PhotoSource.Camera);
            }
            else
            {
                await GetPhoto(PhotoEnumerations.PhotoSource.Gallery);
            }
        }

        /// <summary>
        /// Offers the keys of BatteryHelper.BatteryTypes as the choices; the chosen key string is
        /// passed unchanged to SetBatteryType.
        /// </summary>
        private void BatteryType_OnClicked(object sender, EventArgs e)
        {
            _typeSelectionDialog =
                new ListDialog("SELECT BATTERY TYPE",
                               BatteryHelper.BatteryTypes.Select(selection => selection.Key).ToList(), true);

            _typeSelectionDialog.Selected += TypeSelectionDialogSelected;
            _typeSelectionDialog.Cancelled += TypeSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_typeSelectionDialog, true);
            });
        }

        private void Manufacturer_OnClicked(object sender, EventArgs e)
        {
            var description = "BATTERY";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                description = _model.Model.Description;
            }

            // Seeds the dialog with the current manufacturer and model, so the user starts from
            // the stored values.
            _manufacturerModelSelectionDialog =
                new ManufacturerModelSelectionDialog(description, _model.Model.Manufacturer,
                                                     _model.Model.BatteryModel);

            _manufacturerModelSelectionDialog.Selected += ManufacturerModelSelectionDialogSelected;
            _manufacturerModelSelectionDialog.Cancelled += ManufacturerModelSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_manufacturerModelSelectionDialog, true);
            });
        }

        /// <summary>
        /// The details voltage button and the add-cycle button both open the same new-reading
        /// dialog.
        /// </summary>
        private void Voltage_OnClicked(object sender, EventArgs e)
        {
            ShowVoltageSelectionDialog();
        }

        private void AddCycle_OnClicked(object sender, EventArgs e)
        {
            ShowVoltageSelectionDialog();
        }

        /// <summary>
        /// Opens a dialog for a new voltage reading: the empty id means it is not tied to an
        /// existing entry, and the timestamp starts at the current local time.
        /// </summary>
        private void ShowVoltageSelectionDialog()
        {
            var description = "BATTERY";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                description = _model.Model.Description;
            }

            var cells = _model.BatteryTypeDescription + " / ";
            if (_model.Model.Cells == 1)
            {
                cells += "1 cell";
            }
            else
            {
                cells += _model.Model.Cells + " cells";
            }

            // The model's current voltage is the start value; zero falls back to MinVoltage, as it
            // does for tapped cycles.
            var currentVoltage = _model.CurrentVoltage;
            if (currentVoltage == decimal.Zero)
            {
                currentVoltage = _model.Model.MinVoltage;
            }

            _voltageSelectionDialog = new VoltageSelectionDialog(string.Empty, description,
                                                                 cells, currentVoltage, _model.Model.MaxVoltage,
                                                                 _model.Model.MinVoltage,
                                                                 DateTime.Now);

            _voltageSelectionDialog.Selected += VoltageSelectionDialogSelected;
            _voltageSelectionDialog.Cancelled += VoltageSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_voltageSelectionDialog, true);
            });
        }

        /// <summary>
        /// Passes every capacity and rate field so the dialog starts from the stored values; its
        /// Selected event returns six figures, which replace the model's values in a single call.
        /// </summary>
        private void CapacityRates_OnClicked(object sender, EventArgs e)
        {
            _capacityRatesSelectionDialog =
                new CapacityRatesSelectionDialog(_model.Model.BatteryType, _model.Model.Cells,
                                                 _model.Model.Capacity, _model.Model.MaxVoltage,
                                                 _model.Model.MinVoltage,
                                                 _model.Model.MaxChargeRate, _model.Model.MaxDischargeRate);

            _capacityRatesSelectionDialog.Selected += CapacityRatesSelectionDialogSelected;
            _capacityRatesSelectionDialog.Cancelled += CapacityRatesSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_capacityRatesSelectionDialog, true);
            });
        }

        private void FlyingWeight_OnClicked(object sender, EventArgs e)
        {
            var description = "BATTERY";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                description = _model.Model.Description;
            }

            _flyingWeightSelectionDialog = new FlyingWeightSelectionDialog(description, _model.Model.FlyingWeight);
            _flyingWeightSelectionDialog.Selected += FlyingWeightSelectionDialogSelected;
            _flyingWeightSelectionDialog.Cancelled += FlyingWeightSelectionDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_flyingWeightSelectionDialog, true);
            });
        }

        /// <summary>
        /// Chooses a set of safety texts by the numeric BatteryType, 1 to 5; any other value
        /// returns without creating or showing a dialog.
        /// </summary>
        private void Safety_OnClicked(object sender, EventArgs e)
        {
            // NiCd
            if (_model.Model.BatteryType == 1)
            {
                _safetyDialog =
                    new BatterySafetyDialog("NiCad Safety", BatteryHelper.NiCadInformationList(),
                        BatteryHelper.NiCadGeneralDoList(), BatteryHelper.NiCadGeneralDontList(), BatteryHelper.NiCadChargingDoList(), BatteryHelper.NiCadChargingDontList(),
                        BatteryHelper.NiCadDischargingDoList(), BatteryHelper.NiCadDischargingDontList(), BatteryHelper.NiCadDisposalDoList(), BatteryHelper.NiCadDisposalDontList());

                // The safety dialog is only subscribed to Cancelled, which disposes it.
                _safetyDialog.Cancelled += SafetyDialogCancelled;
            }
            // NiMh
            else if (_model.Model.BatteryType == 2)
            {
                _safetyDialog =
                    new BatterySafetyDialog("NiMH Safety", BatteryHelper.NiMHInformationList(),
                        BatteryHelper.NiMHGeneralDoList(), BatteryHelper.NiMHGeneralDontList(), BatteryHelper.NiMHChargingDoList(), BatteryHelper.NiMHChargingDontList(),
                        BatteryHelper.NiMHDischargingDoList(), BatteryHelper.NiMHDischargingDontList(), BatteryHelper.NiMHDisposalDoList(), BatteryHelper.NiMHDisposalDontList());

                _safetyDialog.Cancelled += SafetyDialogCancelled;
            }
            // Li-Po
            else if (_model.Model.BatteryType == 3)
            {
                _safetyDialog =
                    new BatterySafetyDialog("LiPo Safety", BatteryHelper.LiPoInformationList(),
                        BatteryHelper.LiPoGeneralDoList(), BatteryHelper.LiPoGeneralDontList(), BatteryHelper.LiPoChargingDoList(), BatteryHelper.LiPoChargingDontList(),
                        BatteryHelper.LiPoDischargingDoList(), BatteryHelper.LiPoDischargingDontList(), BatteryHelper.LiPoDisposalDoList(), BatteryHelper.LiPoDisposalDontList());

                _safetyDialog.Cancelled += SafetyDialogCancelled;
            }
            // Li-Fe
            else if (_model.Model.BatteryType == 4)
            {
                _safetyDialog =
                    new BatterySafetyDialog("LiFe Safety", BatteryHelper.LiFeInformationList(),
                        BatteryHelper.LiFeGeneralDoList(), BatteryHelper.LiFeGeneralDontList(), BatteryHelper.LiFeChargingDoList(), BatteryHelper.LiFeChargingDontList(),
                        BatteryHelper.LiFeDischargingDoList(), BatteryHelper.LiFeDischargingDontList(), BatteryHelper.LiFeDisposalDoList(), BatteryHelper.LiFeDisposalDontList());

                _safetyDialog.Cancelled += SafetyDialogCancelled;
            }
            // Graphene LiPo
            else if (_model.Model.BatteryType == 5)
            {
                _safetyDialog =
                    new BatterySafetyDialog("Graphene LiPo Safety", BatteryHelper.GrapheneInformationList(),
                        BatteryHelper.GrapheneGeneralDoList(), BatteryHelper.GrapheneGeneralDontList(), BatteryHelper.GrapheneChargingDoList(), BatteryHelper.GrapheneChargingDontList(),
                        BatteryHelper.GrapheneDischargingDoList(), BatteryHelper.GrapheneDischargingDontList(), BatteryHelper.GrapheneDisposalDoList(), BatteryHelper.GrapheneDisposalDontList());

                _safetyDialog.Cancelled += SafetyDialogCancelled;
            }

            // any other kind
            else
            {
                return;
            }

            // Reached only when one of the five branches has created _safetyDialog.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_safetyDialog, true);
            });
        }

        private void DateRangeDialogCancelled()
        {
            DisposeLogbookFilterDialog();
        }

        private void CyclesDateRangeDialogCancelled()
        {
            DisposeCyclesFilterDialog();
        }

        /// <summary>
        /// Closing the analytics dialog calls UpdateRatingFuncCount, whose result decides whether
        /// to ask for a rating; a Yes records the rating flag, logs telemetry and opens the store
        /// URL in a browser.
        /// </summary>
        private async void BatteryCycleAnalyticsDialogCancelled()
        {
            DisposeBatteryCycleAnalyticsDialog();
            var shouldAskToRateApp = await _iocContainer.DatabaseManager.UpdateRatingFuncCount();
            if (shouldAskToRateApp)
            {
                var dialogResult = await DisplayAlert("Confirmation - App Rating", "Please would you be so kind as to rate our app on the app store - it really helps! Would you like to rate this app now?",
                                                      "Yes", "No");

                if (dialogResult)
                {
                    await _iocContainer.DatabaseManager.SetHasRatedApp(true);
                    TelemetryHelper.TrackEvent(GetType().Name + " - RATE THIS APP");
                    var url = _iocContainer.AppContextManager.PlaystoreUrl();
                    // UseSafariWebViewController = false tells the share plugin not to use the
                    // in-app Safari view on iOS when it opens the link.
                    await Plugin.Share.CrossShare.Current.OpenBrowser(url, new Plugin.Share.Abstractions.BrowserOptions
                    {
                        UseSafariWebViewController = false
                    });
                }
            }
        }

        /// <summary>
        /// The selection type and the range pass unchanged from the dialog to the logbook filter.
        /// </summary>
        private void DateRangeDialogSelected(short selectionType, DateTime startDate, DateTime stopDate)
        {
            DisposeLogbookFilterDialog();
            _model.SetFilter(selectionType, startDate, stopDate);
        }

        private void CyclesDateRangeDialogSelected(short selectionType, DateTime startDate, DateTime stopDate)
        {
            DisposeCyclesFilterDialog();
            _model.SetCycleFilter(selectionType, startDate, stopDate);
        }

        /// <summary>
        /// Seeds the dialog with the current logbook range; cancelling leaves the filter as it was.
        /// </summary>
        private async void Filter_OnClicked(object sender, EventArgs e)
        {
            var busy = _model.CheckBusy();

            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, busy)) return;

            _dateRangeDialog = new DateRangeDialog(_model.LogbookStartDate, _model.LogbookStopDate, false);
            _dateRangeDialog.Selected += DateRangeDialogSelected;
            _dateRangeDialog.Cancelled += DateRangeDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_dateRangeDialog, true);
            });
        }

        /// <summary>
        /// Same flow as the logbook filter, but it reads and writes the cycles range through its
        /// own dialog field.
        /// </summary>
        private async void CyclesFilter_OnClicked(object sender, EventArgs e)
        {
            var busy = _model.CheckBusy();

            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, busy)) return;

            _cyclesDateRangeDialog = new DateRangeDialog(_model.CyclesStartDate, _model.CyclesStopDate, false);
            _cyclesDateRangeDialog.Selected += CyclesDateRangeDialogSelected;
            _cyclesDateRangeDialog.Cancelled += CyclesDateRangeDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_cyclesDateRangeDialog, true);
            });
        }

        /// <summary>
        /// Two guards run before the busy check: with no cycles an information alert is shown, and
        /// a zero MaxVoltage or MinVoltage, values set through the capacity and rates dialog, shows
        /// another.
        /// </summary>
        private async void CycleAnalytics_OnClicked(object sender, EventArgs e)
        {
            if (_model.BatteryCycles.Count == 0)
            {
                await DisplayAlert("Information", "Nothing to analyse - no cycles recorded yet.", "OK");
                return;
            }

            if (_model.Model.MaxVoltage == decimal.Zero || _model.Model.MinVoltage == decimal.Zero)
            {
                await DisplayAlert("Information", "First set the battery capacity on the details page.", "OK");
                return;
            }

            var busy = _model.CheckBusy();

            if (!await DialogHelper.CheckSystemIsBusyAndDisplayDialogIfNecessary(this, busy)) return;

            var title = "BATTERY";
            if (!string.IsNullOrEmpty(_model.Model.Description))
            {
                title = _model.Model.Description;
            }

            // Receives the model's BatteryCycles collection and voltage bounds; closing it
            // triggers the rating check in BatteryCycleAnalyticsDialogCancelled.
            _batteryCycleAnalyticsDialog = new BatteryCycleAnalyticsDialog(title, _model.BatteryCycles, _model.Model.MaxVoltage, _model.Model.MinVoltage);
            _batteryCycleAnalyticsDialog.Cancelled += BatteryCycleAnalyticsDialogCancelled;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(_batteryCycleAnalyticsDialog, true);
            });
        }

        /// <summary>
        /// The view model adds any problems to a fresh Notification; an empty one returns true,
        /// otherwise all entries are shown in one alert and the method returns false.
        /// </summary>
        private async Task<bool> Validate()
        {
            var validationResult = new Notification();

            await _model.Validate(validationResult);

            if (validationResult.IsValid())
            {
                return true;
            }

            // Show notifications
            await DisplayAlert("Error", validationResult.ToString(), "OK");
            return false;
        }

        /// <summary>
        /// Validation runs first, then an optional photo prompt, then Save; only a valid save pops
        /// the page and shows the toast.
        /// </summary>
        private async void Save_OnClicked(object sender, EventArgs e)
        {
            if (await Validate() == false) return;

            // With no PhotoGuid the user is offered a photo; answering Yes takes or picks the
            // photo and returns without saving, so Save must be tapped again, while No goes on to
            // save.
            if (string.IsNullOrEmpty(_model.Model.PhotoGuid))
            {
                var dialogResult = await DisplayAlert("Confirmation", "You have not set a photo for this battery - would you like to set one now?",
                                                      "Yes", "No");

                if (dialogResult)
                {
                    dialogResult =
                        await DisplayAlert("Photo Source", "Camera or gallery?", "Camera", "Gallery");

                    await Task.Delay(500);

                    if (dialogResult)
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

            // Read before Save, so the branch below reflects whether the battery was new when the
            // button was tapped.
            var isNewBattery = _model.IsNewModel;

            var result = await _model.Save();

            if (result.IsValid() == false)
            {
                await DialogHelper.DisplayErrorDialog(this, result.ToString());
                return;
            }

            // Called after every successful save, new or existing, but its answer is used only in
            // the existing-battery branch.
            var shouldAskToRateApp = await _iocContainer.DatabaseManager.UpdateRatingFuncCount();

            // New batteries are offered a first voltage reading instead of the rating prompt; the
            // voltage popup is queued on the main thread while this method goes on to pop the
            // page.
            if (isNewBattery)
            {
                var dialogResult = await DisplayAlert("Confirmation", "Would you like to set the battery's current voltage?",
                                                      "Yes", "No");

                if (dialogResult)
                {
                    ShowVoltageSelectionDialog();
                }
            }
            else
            {
                if (shouldAskToRateApp)
                {
                    var dialogResult = await DisplayAlert("Confirmation - App Rating", "Please would you be so kind as to rate our app on the app store - it really helps! Would you like to rate this app now?",
                                                          "Yes", "No");

                    if (dialogResult)
                    {
                        await _iocContainer.DatabaseManager.SetHasRatedApp(true);
                        TelemetryHelper.TrackEvent(GetType().Name + " - RATE THIS APP");
                        var url = _iocContainer.AppContextManager.PlaystoreUrl();
                        await Plugin.Share.CrossShare.Current.OpenBrowser(url, new Plugin.Share.Abstractions.BrowserOptions
                        {
                            UseSafariWebViewController = false
                        });
                    }
                }
            }

            await Navigation.PopAsync();

            _iocContainer.ToastManager.ShortAlert("Battery saved");
        }

        private void TypeSelectionDialogCancelled()
        {
            DisposeTypeSelectionListDialog();
        }

        /// <summary>
        /// The selection is one of the BatteryHelper.BatteryTypes keys listed by
        /// BatteryType_OnClicked.
        /// </summary>
        private void TypeSelectionDialogSelected(string selection)
        {
            DisposeTypeSelectionListDialog();
            _model.SetBatteryType(selection);
        }

        private void VoltageSelectionDialogCancelled()
        {
            DisposeVoltageSelectionDialog();
        }

        private void VoltageEditDialogCancelled()
        {
            DisposeVoltageEditDialog();
        }

        /// <summary>
        /// The id is empty for this dialog and is not used; after the reading is stored, a
        /// BatteryUpdated message is sent through the message manager.
        /// </summary>
        private async void VoltageSelectionDialogSelected(string id, DateTime voltageTimeStamp, decimal currentVoltage)
        {
            DisposeVoltageSelectionDialog();
            await _model.SetCurrentVoltage(voltageTimeStamp, currentVoltage);
            _iocContainer.MessageManager.Send("BatteryUpdated", "BatteryUpdated", "");
        }

        /// <summary>
        /// Uses the id of the tapped cycle, given at creation, to update that entry's timestamp and
        /// voltage.
        /// </summary>
        private async void VoltageEditDialogSelected(string id, DateTime voltageTimeStamp, decimal currentVoltage)
        {
            DisposeVoltageEditDialog();
            await _model.SaveEditedVoltage(id, voltageTimeStamp, currentVoltage);
        }

        /// <summary>
        /// Deletes the cycle entry whose id the edit dialog was created with.
        /// </summary>
        private async void VoltageEditDialogDeleted(string id)
        {
            DisposeVoltageEditDialog();
            await _model.DeleteVoltage(id);
        }

        private void CapacityRatesSelectionDialogCancelled()
        {
            DisposeCapacityRatesSelectionDialog();
        }

        private void ManufacturerModelSelectionDialogCancelled()
        {
            DisposeManufacturerModelSelectionDialog();
        }

        /// <summary>
        /// All six values from the dialog replace the model's capacity and rate data in one call.
        /// </summary>
        private void CapacityRatesSelectionDialogSelected(short cells, int capacity, decimal maxVoltage, decimal minVoltage, int maxChargeRate, int maxDischargeRate)
        {
            DisposeCapacityRatesSelectionDialog();
            _model.SetCapacityAndRatesData(cells, capacity, maxVoltage, minVoltage, maxChargeRate, maxDischargeRate);
        }

        /// <summary>
        /// The manufacturer and model strings are passed on exactly as the dialog returns them.
        /// </summary>
        private void ManufacturerModelSelectionDialogSelected(string manufacturer, string model)
        {
            DisposeManufacturerModelSelectionDialog();
            _model.SetManufacturerAndModel(manufacturer, model);
        }
    }
}
