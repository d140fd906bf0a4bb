// Stand-in for Rg.Plugins.Popup's IPopupNavigation: the popup stack, readable by the host and tests.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>
    /// Shows and removes popups, newest on top.
    /// </summary>
    public interface IPopupNavigation
    {
        /// <summary>
        /// Raised before a popup appears, with the popup.
        /// </summary>
        event EventHandler<PopupPage> Pushing;

        /// <summary>
        /// Raised after a popup was removed, with the popup.
        /// </summary>
        event EventHandler<PopupPage> Popped;

        /// <summary>
        /// The open popups, the last one on top.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>
        /// Shows the page on top of the others.
        /// </summary>
        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>
        /// Removes the top popup.
        /// </summary>
        Task PopAsync(bool animate = true);

        /// <summary>
        /// Removes the given popup wherever it is in the stack.
        /// </summary>
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}
