/*
 * Reports the running app version and closes the application.
 */
using System.Xml.Serialization;

namespace Alvoro.Interfaces
{
    public interface IApplicationManager
    {
        string CurrentApplicationVersion();
        void CloseApplication();
    }
}
