namespace Alvoro.Common.Enumerations
{
    /// <summary>
    /// Aircraft categories. Every enum except OperationType has Unknown = 0, so a value that was
    /// never set reads as Unknown.
    /// </summary>
    public static class AircraftEnumerations
    {
        /// <summary>
        /// The various ways that an Aircraft may be being flown
        /// </summary>
        public enum ApplicationType
        {
            /// <summary>
            /// Values are explicit, so changing a number changes the meaning of any number already
            /// saved.
            /// </summary>
            Unknown = 0,
            Private = 1,
            Commercial = 2
        }

        /// <summary>
        /// The various ways that an Aircraft may be powered for propulsion
        /// </summary>
        public enum EngineType
        {
            Unknown = 0,
            Electric = 1,
            InternalCombustion = 2,
            Turbine = 3,
            None = 4 // Aircraft with no powerplant, e.g. a glider or parachute
        }

        /// <summary>
        /// The ways that an Aircraft may land
        /// </summary>
        public enum LandingType
        {
            /// <summary>
            /// Members are listed alphabetically after Unknown, not by how good the landing was.
            /// </summary>
            Unknown = 0,
            Accident = 1,
            Autorotation = 2,
            Greaser = 3,
            Belly = 4,
            Bouncer = 5,
            Hard = 6,
            Long = 7,
            Normal = 8,
            Short = 9,
            Water = 10
        }

        /// <summary>
        /// The possible Operation types
        /// </summary>
        public enum OperationType
        {
            /// <summary>
            /// Unknown = 0 means a flight with no operation type chosen reads as Unknown rather
            /// than Vlos.
            /// </summary>
            Unknown = 0,
            Vlos = 1,            // Visual LOS
            Evlos = 2,           // Extended VLOS
            Blos = 3,            // Beyond LOS
            Fpv = 4,             // First Person Viewing
            Rvlos = 5,           // Remote VLOS
            Pfc = 6              // Point of Flight Control
        }

        /// <summary>
        /// The various types of configurations that an Aircraft may have
        /// </summary>
        public enum WingType
        {
            /// <summary>
            /// Keep these numbers in step with the short that IAppContextManager.DefaultWingType
            /// returns.
            /// </summary>
            Unknown = 0,
            MultiRotor = 1,
            RotaryWing = 2,
            FixedWing = 3
        }
    }
}
