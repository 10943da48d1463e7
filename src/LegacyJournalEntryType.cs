public enum LegacyJournalEntryType : int
{
    //Never change the order of any new or existing entries on the list below, or you will screw
    //up save games!
    GAME_INTRODUCTION = 0,
    /// <summary>
    /// New entry types go after EPILOGUE with the next number.
    /// </summary>
    SUGGESTED_MISSION = 1,
    AI_HOME_COMMAND_STATION_DESTROYED = 2,
    EPILOGUE = 3
}
