/*
 * Shows a Xamarin.Forms alert on a page for a non-empty message, titled Busy when the text
 * contains BUSY in any letter case and Error otherwise;
 * CheckSystemIsBusyAndDisplayDialogIfNecessary returns true only for a null or empty message.
 */
using System;
using System.Linq;

using System.Threading.Tasks;
using Xamarin.Forms;

namespace Alvoro.Helpers
{
    public static class DialogHelper
    {
        public static async Task<bool> CheckSystemIsBusyAndDisplayDialogIfNecessary(Page page, string busyResult)
        {
            if (string.IsNullOrEmpty(busyResult)) return true;
            await DisplayErrorDialog(page, busyResult.ToString());
            return false;
        }

        public static async Task DisplayErrorDialog(Page page, string errorMessage)
        {
            if (errorMessage.ToUpperInvariant().Contains("BUSY"))
            {
                await page.DisplayAlert("Busy", errorMessage, "OK");
            }
            else
            {
                await page.DisplayAlert("Error", errorMessage, "OK");
            }
        }
    }
}
