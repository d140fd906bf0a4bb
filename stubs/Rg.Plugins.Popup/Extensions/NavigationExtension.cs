// Stand-in for Rg.Plugins.Popup's NavigationExtension: popups pushed and popped through any page's
// Navigation, leaving its NavigationStack alone.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// Popup calls on INavigation.
    /// </summary>
    public static class NavigationExtension
    {
        /// <summary>
        /// Shows the page as a popup on top of the others.
        /// </summary>
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        /// <summary>
        /// Removes the top popup.
        /// </summary>
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
