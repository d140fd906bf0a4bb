// Stand-in for Plugin.Share (CrossShare, IShare, BrowserOptions): opening the system browser, here
// printing the address to the standard output.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    /// <summary>
    /// How the browser is opened.
    /// </summary>
    public class BrowserOptions
    {
        /// <summary>
        /// On iOS, whether the page opens inside the app.
        /// </summary>
        public bool UseSafariWebViewController { get; set; }
    }

    /// <summary>
    /// Sharing and browsing.
    /// </summary>
    public interface IShare
    {
        /// <summary>
        /// Opens the address in the browser.
        /// </summary>
        Task<bool> OpenBrowser(string url, BrowserOptions options = null);
    }
}

namespace Plugin.Share
{
    /// <summary>
    /// Gives sharing and browsing.
    /// </summary>
    public static class CrossShare
    {
        /// <summary>
        /// Sharing and browsing.
        /// </summary>
        public static IShare Current { get; } = new PrintingShare();

        private class PrintingShare : IShare
        {
            public Task<bool> OpenBrowser(string url, BrowserOptions options = null)
            {
                Console.WriteLine("OpenBrowser: " + url);
                return Task.FromResult(true);
            }
        }
    }
}
