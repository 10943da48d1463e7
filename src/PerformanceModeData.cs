using System.Collections.Generic;
using System.Diagnostics;
using Lidgren.Network;

/// <summary>Performance mode for the computer running the game.</summary>
public enum PerformanceMode { Insane = 0, VeryHigh = 1, High = 2, Average = 3, Low = 4, VeryLow = 5, ExtremelyLow = 6 }

/// <summary>Data about a performance mode, what users see not the inner workings.</summary>
public class PerformanceModeData
{
	#region Fields

	#region Instance
	/// <summary>Performance mode type.</summary>
	public readonly PerformanceMode Mode;
	/// <summary>Text representation of performance mode.</summary>
	public readonly string Text;
	/// <summary>Extra info about how performance mode affects game.</summary>
	public readonly string Description;
	#endregion
	#region Static
	/// <summary>Data per performance mode.</summary>
	public static readonly PerformanceModeData[] Dictionary = new PerformanceModeData[7];
	/// <summary>List of performance mode data ordered by setting value.</summary>
	public static readonly List<PerformanceModeData> List = new List<PerformanceModeData>();
	/// <summary>Default performance mode for game.</summary>
	public static PerformanceMode Default = PerformanceMode.High;
	/// <summary>Data of default performance mode.</summary>
	public static PerformanceModeData DefaultData = null;
    #endregion
    #region Data
    /// <summary>How long a cycle should last.</summary>
    public int CycleTime;
	/// <summary>When we should execute cycle and have times per turn done in that time.</summary>
	public float TargetTiming;
    /// <summary>Base cycles per turn.</summary>
    public int BaseCyclesPerTurn;
    #region Derived values
    /// <summary>Framerate we are after.</summary>
    public int TargetFramerate;
	/// <summary>How many cycles per second are needed to achieve desired framerate.</summary>
	public int CyclesPerSecond;
    /// <summary>25% of cycles per second.</summary>
    public int CyclesPerSecondQuarter;
    /// <summary>10% of cycles per second.</summary>
    public int CyclesPerSecondTenth;
    /// <summary>How much does one cycle represent in terms of percent of a second (0-1).</summary>
    public FInt PercentOfSecondPerFrame;
	/// <summary>How fast (as a factor of 20 frames per second) objects on map should move (FPS20 performance mode).</summary>
	public FInt ComparisonToFPS20;
    public int[] MoveSpeedTable = new int[1800];
    #endregion
    #region Non-Sim running rates
    /// <summary>Percent of a second per frame when not simulating, as double.</summary>
    public double PercentOfSecondPerFrameDoubleNonSim;
    /// <summary>Percent of a second per frame when not simulating, as float.</summary>
    public float PercentOfSecondPerFrameFloatNonSim;
	#endregion
	/// <summary>(MESSAGES FADING) Speed of alpha fading for message frames per cycle.</summary>
	public int FadeInSpeedPerFrame;
	/// <summary>(MINOR FACTIONS) Multiplier for decreasing the minor faction cycle time, based on target timing.</summary>
	public float GameSpeedIncreaseMultiplier;
	/// <summary>Measured run rate, updated once every CyclesPerSecond frames.</summary>
	public float currentRunScale = 0;
    #endregion
	#endregion

    #region Static methods
    /// <summary>
    /// Static, so every mode instance shares one timer and one frame counter.
    /// </summary>
    private static Stopwatch swFrameTime = new Stopwatch();
	private static int frameCount = 0;

	/// <summary>Build dictionarie and list with all performance modes.</summary>
	public static void Initialize()
	{
		PerformanceModeData data;
		// Walks the enum in value order, so List stays ordered by setting and Dictionary index
		// equals (int)mode; a new member past ExtremelyLow needs both this bound and the array
		// size of 7 raised.
		for ( PerformanceMode mode = PerformanceMode.Insane; mode <= PerformanceMode.ExtremelyLow; mode++ ) {
			data = new PerformanceModeData( mode );
			List.Add( data );
			Dictionary[ ( int ) mode ] = data;
		}

		// Must run after the loop fills Dictionary; before Initialize, DefaultData is null.
		DefaultData = Dictionary[ ( int ) Default ];
	}
	#endregion
	#region Instance methods
	/// <summary>Constructor.</summary>
	/// <param name="Mode">Performance mode this data represents.</param>
	public PerformanceModeData( PerformanceMode Mode )
	{
		this.Mode = Mode;
		// Localized keys are built from the enum name, so renaming a PerformanceMode member
		// changes which keys "PM_<name>" and "PM_<name>_Description" are looked up.
		Text = Language.Current.GetValueOnce( "PM_" + this.Mode );
		Description = Language.Current.GetValueOnce( "PM_" + this.Mode + "_Description" );

        switch ( this.Mode ) {
			case PerformanceMode.Insane:
				this.CycleTime = 17;
				this.TargetTiming = 0.017f;
				this.BaseCyclesPerTurn = 10;
				this.TargetFramerate = 100;
				break;
			case PerformanceMode.VeryHigh:
				this.CycleTime = 33;
				this.TargetTiming = 0.033f;
                this.BaseCyclesPerTurn = 3;
                this.BaseCyclesPerTurn = 6;
                this.TargetFramerate = 60;
				break;
			case PerformanceMode.High:
				this.CycleTime = 50;
				this.TargetTiming = 0.05f;
                this.BaseCyclesPerTurn = 4;
                this.TargetFramerate = 40;
				break;
			case PerformanceMode.Average:
				this.CycleTime = 66;
				this.TargetTiming = 0.066f;
				this.BaseCyclesPerTurn = 3;
				this.TargetFramerate = 30;
				break;
			case PerformanceMode.Low:
				this.CycleTime = 83;
				this.TargetTiming = 0.083f;
				this.BaseCyclesPerTurn = 3;
				this.TargetFramerate = 25;
				break;
			case PerformanceMode.VeryLow:
				this.CycleTime = 111;
				this.TargetTiming = 0.111f;
				this.BaseCyclesPerTurn = 2;
				this.TargetFramerate = 22;
				break;
            case PerformanceMode.ExtremelyLow:
				this.CycleTime = 166;
				this.TargetTiming = 0.166f;
                this.BaseCyclesPerTurn = 2;
                this.TargetFramerate = 18;
                break;
        }

        // Derived rates follow from CycleTime. For High, 1000 / 50 gives 20 cycles per second, a
        // quarter of 5 and a tenth of 2. For Insane, 1000 / 17 gives 58 if IntValue drops the
        // fraction.
        this.CyclesPerSecond = ( 1000 / ( FInt ) this.CycleTime ).IntValue;
        this.CyclesPerSecondQuarter = this.CyclesPerSecond / 4;
        this.CyclesPerSecondTenth = this.CyclesPerSecond / 10;
        // For High, 1 / 20 gives 0.05 of a second per cycle; the check below keeps it from going
        // under the FromParts(0, 10) floor.
        this.PercentOfSecondPerFrame = 1 / ( FInt ) this.CyclesPerSecond;
		if ( this.PercentOfSecondPerFrame < FInt.FromParts( 0, 10 ) )
			this.PercentOfSecondPerFrame = FInt.FromParts( 0, 10 );
		// Factor that scales movement to a 20-cycles-per-second baseline. High gives 20 / 20 = 1;
		// Insane gives about 20 / 58, roughly 0.34.
		this.ComparisonToFPS20 = ( FInt ) 20 / ( FInt ) this.CyclesPerSecond;
		this.FadeInSpeedPerFrame = ( 255 * ( FInt.FromParts( 1, 300 ) / ( FInt ) this.CyclesPerSecond ) ).IntValue;
		// Keeps fading at 2 or more per cycle, so fast modes still fade instead of stalling at 0.
		if ( this.FadeInSpeedPerFrame < 2 )
			this.FadeInSpeedPerFrame = 2;
		// For High, (0.05 - 0.002) / 10 = 0.0048.
		this.GameSpeedIncreaseMultiplier = ( this.TargetTiming - 0.002f ) / 10;


		// MoveSpeedTable[b] is speed b scaled by ComparisonToFPS20. Any nonzero speed is kept at 1
		// or more, so at high rates slow units still move. For Insane, b = 1 gives 0.34, which
		// truncates to 0 and is raised to 1.
		int a = 0;
		for ( int b = 0; b < MoveSpeedTable.Length; b++ ) {
			a = ( b * this.ComparisonToFPS20 ).IntValue;
			if ( b > 0 )
				if ( a < 1 )
					a = 1;

			MoveSpeedTable[b] = a;
		}
	}

	/// <summary>
	/// Call once per cycle. The first call only starts the shared stopwatch. After that, every
	/// CyclesPerSecond calls it sets currentRunScale to 100 times real cycles per second over
	/// nominal. For example, 20 cycles taking 1000 ms gives 100, and taking 2000 ms gives 50.
	/// </summary>
	public void UpdateTimesPerFrame()
	{
		if ( !swFrameTime.IsRunning ) {
			swFrameTime.Start();
			frameCount = 0;
		}
		else {
			frameCount++;
			if ( frameCount >= CyclesPerSecond ) {
				// Float division, so an elapsed time of 0 ms gives infinity, not an exception.
				currentRunScale = 1000f / swFrameTime.ElapsedMilliseconds;
				currentRunScale *= 100;

				frameCount = 0;
				swFrameTime.Reset();
				swFrameTime.Start();
			}
		}
	}
	#endregion
	
}
