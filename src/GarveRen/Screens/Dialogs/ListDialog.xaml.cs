/*
 * Shows a popup with a prompt and one tappable row per supplied string, skipping entries that read
 * "unknown" once trimmed and upper-cased. Tapping a row closes the popup and then raises Selected
 * with that row's text. The Cancel button or the hardware back button closes it and then raises
 * Cancelled. The background-tap override returns false and raises no event.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen.Screens.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListDialog : Rg.Plugins.Popup.Pages.PopupPage, IDisposable
    {
        public delegate void SelectionEventHandler(string selection);

        public delegate void CancelledEventHandler();

        public ListDialog(string prompt, IEnumerable<string> selectionList, bool isCancelButtonVisible = true)
        {
            // The prompt text is part of the telemetry event name, so each distinct prompt is
            // tracked as its own event.
            Alvoro.Helpers.TelemetryHelper.TrackEvent(GetType().Name + "[" + prompt + "]");
            InitializeComponent();
            SelectLabel.Text = prompt;
            CancelButton.IsVisible = isCancelButtonVisible;
            // This must run after InitializeComponent, which creates ListLayout from the XAML.
            SetupList(selectionList);
        }

        public event SelectionEventHandler Selected;

        public event CancelledEventHandler Cancelled;

        protected override bool OnBackButtonPressed()
        {
            CancelDialog();
            // Returning true marks the back press as handled; CancelDialog closes the popup
            // itself.
            return true;
        }

        private async void CancelDialog()
        {
            await this.Navigation.PopPopupAsync();
            // Cancelled fires only after the pop has finished, so handlers run once the popup is
            // gone.
            Cancelled?.Invoke(); 
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
        private void SetupList(IEnumerable<string> selectionList)
        {
            foreach (string listItem in selectionList)
            {
                // For example, " unknown " becomes "UNKNOWN" and is skipped.
                if (listItem.ToUpperInvariant().Trim() == "UNKNOWN")
                {
                    // Do not list this type of entry
                }
                else
                {

                    // Setup a layout
                    StackLayout layout = new StackLayout
                    {
                        Style = (Style)Application.Current.Resources["chooser"]
                    };

                    // Add tap recognizer:
                    TapGestureRecognizer tapRecognizer = new TapGestureRecognizer();
                    // The recognizer is attached to the row layout, so ItemClicked receives that
                    // StackLayout as its sender.
                    tapRecognizer.Tapped += ItemClicked;
                    layout.GestureRecognizers.Add(tapRecognizer);

                    // Add a label
                    Label label = new Label() { Text = listItem };
                    label.Style = (Style)Application.Current.Resources["chooserText"];
                    layout.Children.Add(label);

                    // Add the >
                    Image rightArrow = new Image();
                    rightArrow.Style = (Style)Application.Current.Resources["rightArrow"];
                    layout.Children.Add(rightArrow);

                    // Add to the list (main layout)
                    ListLayout.Children.Add(layout);
                }
            }
        }

        private void Cancel_OnClicked(object sender, EventArgs e)
        {
            CancelDialog();
        }

        private async void ItemClicked(object sender, EventArgs e)
        {
            // Figure out what was clicked on:
            StackLayout layout = sender as StackLayout;
            // This relies on the label being added as child 0, before the arrow image.
            var label = layout?.Children[0] as Label;
            string labelText = string.Empty;
            if (label != null)
            {
                labelText = label.Text;
            }

            // If the sender is not a StackLayout with a leading Label, Selected still fires, with
            // an empty string.
            await this.Navigation.PopPopupAsync();

            // Tell caller who was chosen
            Selected?.Invoke(labelText);
        }

        /// <summary>
        /// There is nothing to release here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
