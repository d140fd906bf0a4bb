/*
 * Pairs Engage, which returns an EngageResult, with Disengage. It also exposes setters and queries
 * for flags about sync permission and active synchronisation, plus a wait for offline sync.
 */
using Alvoro.Enumerations;

namespace Alvoro.Interfaces
{
    public interface ILockManager
    {
        void Disengage();

        EngagementEnumerations.EngageResult Engage();

        bool IsBusySynchronising();

        bool IsLocked();

        void SetSynchingIsAllowed(bool flag);

        void SetSynchronisationFlag(bool flag);

        bool SyncingIsAllowed();

        void WaitForOfflineSyncIfNecessary();
    }
}
