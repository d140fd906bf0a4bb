/*
 * Checks the current coordinates against the last coordinates, all passed as strings, through a
 * legal location manager. The nullable bool allows a third result besides true and false.
 */
using Alvoro.Managers;

namespace Alvoro.Interfaces
{
    public interface ILocationManagerHelper
    {
        bool? CheckLocation(ILegalLocationManager legalLocationManager, string latitude, string longitude, string lastLatitude, string lastLongitude);
    }
}
