/*
 * Shows a popup where the user picks an operation type and a location, backed by a view model that
 * also receives wind and cloud values. Tapping Location or Operation opens a child popup and
 * subscribes to its Selected and Cancelled events. Either event unsubscribes, disposes and clears
 * that child, and a selection is passed on to the model. OK and the hardware back button both
 * close this popup and then raise Selected with the model's current operation type and location.
 */
using System;
using System.Linq;
using Alvoro.Helpers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Alvoro.ViewModels;

namespace GarveRen.Screens.Dialogs
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FlightPlanDialog : PopupPage, IDisposable
  {
    public delegate void SelectionEventHandler(short? operationType, string location);

    private readonly IIocContainer _iocContainer;
    private LocationSelectionDialog _locationSelectionDialog;
    private FlightPlanDialogViewModel _model;
    private ListDialog _operationListDialog;

    public FlightPlanDialog(IIocContainer iocContainer, short operationType, string location, short windDirection, short windSpeed, short cloudCover)
    {
      TelemetryHelper.TrackEvent(GetType().Name);
      InitializeComponent();

      _iocContainer = iocContainer;

      _model = new FlightPlanDialogViewModel(_iocContainer, operationType, location, windDirection, windSpeed, cloudCover);
      BindingContext = _model;
    }

    public event SelectionEventHandler Selected;

    public void Dispose()
    {
      // Each helper returns early when its child is null, and the model is cleared after
      // disposing, so calling Dispose more than once is harmless.
      DisposeLocationSelectionDialog();
      DisposeOperationListDialog();

      _model?.Dispose();
      _model = null;
    }

    protected override bool OnBackButtonPressed()
    {
      // Returning true suppresses the default back handling, so back confirms exactly like OK
      // instead of closing without a result.
      SelectDialog();

      return true;
    }

    // ### Disables background-touch-dismissing the popup ###
    protected override bool OnBackgroundClicked()
    {
      return false;
    }

    private void DisposeLocationSelectionDialog()
    {
      if (_locationSelectionDialog == null)
        return;

      // Handlers are detached before disposing, so the disposed child can no longer call back into
      // this page.
      _locationSelectionDialog.Selected -= LocationSelectionDialogSelected;
      _locationSelectionDialog.Cancelled -= LocationSelectionDialogCancelled;
      _locationSelectionDialog.Dispose();
      _locationSelectionDialog = null;
    }

    private void DisposeOperationListDialog()
    {
      if (_operationListDialog == null)
        return;

      _operationListDialog.Selected -= OperationListDialogSelected;
      _operationListDialog.Cancelled -= OperationListDialogCancelled;
      _operationListDialog.Dispose();
      _operationListDialog = null;
    }

    private async void SelectDialog()
    {
      // Both values are copied before popping, so the event carries what the model held when the
      // user confirmed.
      var operationType = _model.OperationType;
      var location = _model.Location;

      await Navigation.PopPopupAsync(true);

      // Raised only after the pop has completed, so subscribers run with this popup already
      // removed from the stack.
      Selected?.Invoke(operationType, location);
    }

    #region Location

    private void Location_OnClicked(object sender, EventArgs e)
    {
      _locationSelectionDialog = new LocationSelectionDialog(_iocContainer, _model.Location);
      _locationSelectionDialog.Selected += LocationSelectionDialogSelected;
      _locationSelectionDialog.Cancelled += LocationSelectionDialogCancelled;
      // The push is queued on the main thread rather than awaited here, so this handler returns at
      // once.
      Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_locationSelectionDialog));
    }

    private void LocationSelectionDialogCancelled()
    {
      DisposeLocationSelectionDialog();
    }

    private void LocationSelectionDialogSelected(string selection)
    {
      DisposeLocationSelectionDialog();
      // The child is released first; the model then applies the returned string.
      _model.SetLocation(selection);
    }

    #endregion Location

    #region OK

    private void OK_OnClicked(object sender, EventArgs e)
    {
      SelectDialog();
    }

    #endregion OK

    #region Operation

    private void Operation_OnClicked(object sender, EventArgs e)
    {
      // The list shows the keys of OperationTypes, and the chosen key is the string later handed
      // to SetOperationType.
      _operationListDialog = new ListDialog("SELECT TYPE OF OPERATION", _iocContainer.OperationHelper.OperationTypes().Select(selection => selection.Key).ToList(), true);
      _operationListDialog.Selected += OperationListDialogSelected;
      _operationListDialog.Cancelled += OperationListDialogCancelled;
      Device.BeginInvokeOnMainThread(async () => await Navigation.PushPopupAsync(_operationListDialog));
    }

    private void OperationListDialogCancelled()
    {
      DisposeOperationListDialog();
    }

    private void OperationListDialogSelected(string selection)
    {
      DisposeOperationListDialog();
      _model.SetOperationType(selection);
    }

    #endregion Operation
  }
}
