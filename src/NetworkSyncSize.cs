public enum NetworkSyncSize : int //give it an int value for save games and network safety
{
    /// <summary>
    /// Never change the order of any new or existing entries on the list below, or you will screw
    ///     up save games!
    /// </summary>
    One = 0,
    /// <summary>
    /// The NOver values are stored indices 3 to 8, not divisors, so the divisor has to be looked up
    /// by name, never read from the number.
    /// </summary>
    OneHundred = 1,
    OneThousand = 2,

    NOver2400 = 3,
    NOver2000 = 4,
    NOver1600 = 5,
    NOver1200 = 6,
    NOver800 = 7,
    NOver400 = 8
}
