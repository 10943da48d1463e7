public enum PerformanceMode : int //via int(), this gets static numbers for network/save game safety
{
    /// <summary>
    /// Lower numbers mean higher quality, from Insane at 0 down to ExtremelyLow at 6.
    /// </summary>
    Insane = 0,
    VeryHigh = 1,
    High = 2,
    Average = 3,
    Low = 4,
    VeryLow = 5,
    ExtremelyLow = 6,
}
