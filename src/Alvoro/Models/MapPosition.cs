/*
 * Carries a map view position as string coordinates, an integer zoom level and a zoom distance in
 * kilometres.
 */
namespace Alvoro.Models
{
	public class MapPosition
	{
		public string Latitude { get; set; }
		public string Longitude { get; set; }
		public int Zoom { get; set; }
		public double ZoomKilometres { get; set; }
	}
}
