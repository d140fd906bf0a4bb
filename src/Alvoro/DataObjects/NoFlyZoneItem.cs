using System;
using System.Collections.Generic;

namespace Alvoro.DataObjects
{
    /// <summary>
    /// A no-fly zone holding a checked location; AircraftFlightNoFlyZoneItem (with its polygon rows) is its stored copy
    /// on a flight.
    /// </summary>
    public class NoFlyZoneItem
    {
        /// <summary>
        /// True when no permission can lift the ban.
        /// </summary>
        public bool AbsolutelyNoFly { get; set; }

        /// <summary>
        /// The corners of the zone, in SequenceNumber order, when ZoneType is 1 (polygon); never null.
        /// </summary>
        public List<GeoPosition> AreaPolygon { get; set; } = new List<GeoPosition>();

        /// <summary>
        /// Who declared the zone.
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        /// The zone's name.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The zone's elevation in metres, when known.
        /// </summary>
        public int? ElevationMetres { get; set; }

        /// <summary>
        /// True once the pilot says permission to fly there was given.
        /// </summary>
        public bool HavePermission { get; set; }

        /// <summary>
        /// The centre of the zone when ZoneType is 0 (circle); never null.
        /// </summary>
        public GeoPosition Position { get; set; } = new GeoPosition();

        /// <summary>
        /// The radius of a circle zone, in metres.
        /// </summary>
        public long RangeAllowed { get; set; }

        /// <summary>
        /// The radius of a circle zone, in kilometres.
        /// </summary>
        public double RangeInKilometres => RangeAllowed / 1000d;

        /// <summary>
        /// When the zone starts to apply.
        /// </summary>
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// When the zone stops applying.
        /// </summary>
        public DateTime ValidTo { get; set; }

        /// <summary>
        /// What the zone protects, as in NoFlyZoneEnumerations.NoFlyZoneType.
        /// </summary>
        public short ZoneCategory { get; set; }

        /// <summary>
        /// The zone's shape: 0 circle around Position, 1 polygon (AreaPolygon), as in NoFlyZoneEnumerations.ZoneType.
        /// </summary>
        public short ZoneType { get; set; }
    }
}
