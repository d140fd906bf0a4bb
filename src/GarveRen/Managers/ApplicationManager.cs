using Alvoro.Interfaces;
using GarveRen.Managers;
using Xamarin.Forms;

[assembly: Dependency(typeof(ApplicationManager))]

namespace GarveRen.Managers
{
    /// <summary>
    /// The running application: its version and closing it.
    /// </summary>
    public class ApplicationManager : IApplicationManager
    {
        /// <summary>
        /// Version of the app's assembly.
        /// </summary>
        public string CurrentApplicationVersion()
        {
            return typeof(ApplicationManager).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Asks the platform to close the app.
        /// </summary>
        public void CloseApplication()
        {
            Application.Current.Quit();
        }
    }
}
