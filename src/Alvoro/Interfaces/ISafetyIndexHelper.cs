/*
 * Reduces flight context and status flags to one integer index, which is the value
 * IIconAndColorHelper.SafetyIndexColor takes.
 */
namespace Alvoro.Interfaces
{
    public interface ISafetyIndexHelper
    {
        int SafetyIndex(short operationType, string location, bool isOnline, bool hasGpsPosition, bool isLegalLocation,
                        bool problemEstablishingIfLegalLocation);
    }
}
