/*
 * Carries one logbook row as six string properties with no logic. Values arrive already formatted
 * as text.
 */
namespace GarveRen.Models
{
    public class LogbookPrintModel
    {
        public string StartTime { get; set; }
        public string Duration { get; set; }
        public string AircraftDescription { get; set; }
        public string Operation { get; set; }
        public string Location { get; set; }
        public string Landing { get; set; }
    }
}
