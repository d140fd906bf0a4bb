// Stand-in for Rg.Plugins.Popup's PopupNavigation: a real popup stack over the app instead of
// platform overlay windows.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The app's popup stack.
    /// </summary>
    public class PopupNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        /// <summary>
        /// The one popup stack of the app.
        /// </summary>
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        /// <inheritdoc />
        public event EventHandler<PopupPage> Pushing;

        /// <inheritdoc />
        public event EventHandler<PopupPage> Popped;

        /// <inheritdoc />
        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        /// <summary>
        /// Parents the page to the app, so app resources resolve, then stacks it and raises its
        /// appearing and OnAppearingAnimationEnd.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            Pushing?.Invoke(this, page);
            _popupStack.Add(page);
            page.SendAppearing();
            page.SendAppearingAnimationEnd();
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                throw new InvalidOperationException("No popup to pop.");
            }
            return RemovePageAsync(_popupStack[_popupStack.Count - 1], animate);
        }

        /// <summary>
        /// Unstacks the page and raises its disappearing.
        /// </summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_popupStack.Remove(page))
            {
                throw new InvalidOperationException("The popup is not open.");
            }
            page.SendDisappearing();
            Popped?.Invoke(this, page);
            return Task.CompletedTask;
        }
    }
}
