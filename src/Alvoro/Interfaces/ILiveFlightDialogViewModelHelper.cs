/*
 * Steps behind a live flight dialog. Only cancel-and-delete and location-compliance saving are
 * asynchronous, and the location-compliance save yields a Notification from Alvoro.Core.
 */
using Alvoro.Core;
using System.Threading.Tasks;

namespace Alvoro.Interfaces
{
    public interface ILiveFlightDialogViewModelHelper
    {
        Task CancelAndDeleteFlight();

        void CheckLocation();

        void EndFlight();

        void FetchAircraftAndDefaults();

        Task<Notification> SaveLocationCompliance();

        void SetDefaults();

        void SetFlightPlanDescription();
    }
}
