/*
 * Holds one immutable AI mission: its type, the planet number where it happens (defaulting to -1),
 * and the object type to build. It round-trips through a comma-separated string of three integers
 * in fixed order. For example, type value 3, planet 12 and object value 0 give "3,12,0".
 */
using System;

public class AISubroutineMissionDescription
{
        public readonly AISubroutineMissionType MissionType = AISubroutineMissionType.None;
        public readonly int MissionLocationPlanetNumber = -1; //the planet where this mission happens
        public readonly ForegroundObjectType ObjectTypeToConstruct = ForegroundObjectType.None;

        public AISubroutineMissionDescription( AISubroutineMissionType MissionType, int MissionLocationPlanetNumber, ForegroundObjectType ObjectTypeToConstruct )
        {
                this.MissionType = MissionType;
                this.MissionLocationPlanetNumber = MissionLocationPlanetNumber;
                this.ObjectTypeToConstruct = ObjectTypeToConstruct;
        }

        #region mission persistence
        public string SerializeToString()
        {
                return ( (int)MissionType ) + "," + MissionLocationPlanetNumber + "," + ( (int)ObjectTypeToConstruct );
        }

        /// <summary>
        /// Parses the SerializeToString form. Fewer than three parts throws
        /// IndexOutOfRangeException, and non-numeric parts throw FormatException. Extra parts are
        /// ignored, and enum values are cast without range checks.
        /// </summary>
        public AISubroutineMissionDescription( string Source )
        {
                string[] parts = Source.Split( ',' );
                MissionType = (AISubroutineMissionType)Convert.ToInt32( parts[0] );
                MissionLocationPlanetNumber = Convert.ToInt32( parts[1] );
                ObjectTypeToConstruct = (ForegroundObjectType)Convert.ToInt32( parts[2] );
        }
        #endregion
}
