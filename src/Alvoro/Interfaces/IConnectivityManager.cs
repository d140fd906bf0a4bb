/*
 * A single synchronous check of whether the device is online.
 */
namespace Alvoro.Interfaces
{
    public interface IConnectivityManager
    {
        bool IsOnline();
    }
}
