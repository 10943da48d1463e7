/// <summary>
/// Preallocates one reusable entry per planet number from 0 to 499, so planet numbers outside that
/// range throw IndexOutOfRangeException. Clear only resets each entry's IsInitialized flag instead
/// of discarding entries. GetHasDataFor reads that flag.
/// </summary>
public class HybridOngoingMissionDataTable
{
        private const int MAX_PLANET_NUMBER = 500; //we assume 500 planets or fewer in a game

        private HybridOngoingMissionDataTableEntry[] entries = new HybridOngoingMissionDataTableEntry[MAX_PLANET_NUMBER];

        public HybridOngoingMissionDataTable()
        {
                for ( int i = 0; i < entries.Length; i++ )
                        entries[i] = new HybridOngoingMissionDataTableEntry();
        }

        public void Clear()
        {
                foreach ( HybridOngoingMissionDataTableEntry entry in entries )
                        entry.IsInitialized = false;
        }

        public bool GetHasDataFor( int PlanetNumber )
        {
                return entries[PlanetNumber].IsInitialized;
        }

        /// <summary>
        /// Runs EnsureInitializedForNewData on the entry before returning it. GetHasDataFor is the
        /// only read here that leaves the entry untouched.
        /// </summary>
        public HybridOngoingMissionDataTableEntry GetDataFor( int PlanetNumber )
        {
                entries[PlanetNumber].EnsureInitializedForNewData();
                return entries[PlanetNumber];
        }
}
