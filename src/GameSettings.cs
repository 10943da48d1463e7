/*
 * Holds the player's options and last-used game-setup choices, and stores them as two text files
 * of "Tag:value" lines, settings.dat and inputbindings.dat, each with a .bak copy. LoadFromDisk
 * reads the main settings file, falls back to its backup, and then to constructor defaults. It
 * then resolves the current profile and loads key bindings. SaveToDisk writes the same data back
 * through WriteStateToStringBuilder and the bindings writer. Volume and nebula setters keep
 * derived Effective* floats in step with their integer percentages. Two lazily filled lists, each
 * read once from an optional text file, answer which AI types are disabled and which object types
 * have explosion sounds suppressed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class GameSettings
{
	public const int DEFAULT_ZOOM_INCREMENTS = 20;
	public const int DEFAULT_ZOOM_SPEED = 10;
	/// <summary>
	/// Used in three places: as this field's default, as the fallback when a loaded value contains
	/// a character that is not a letter or digit, and as the test for whether
	/// WriteStateToStringBuilder writes the value at all.
	/// </summary>
	public const string Default_UpdateCheckFilenameWithoutExtension = "AIWarBetaUpdates4";

	public bool DisableHoldShiftToMultiPlace = false;
	public bool TreatLeftAndRightModifiersAsSeparateKeys = false;
	public bool DisableGravWellDisplay = false;
	public bool DisablePauseOnLostFocus = false;
	public bool DisableDangerousEventAutoPause = false;
	public bool EnableAdvancedLogging = false;
	public bool EnableReinforcementLogging = false;
	public bool EnableEdgeScrollingDebugging = false;
	public bool ShowBuildMenuForModularShipsInsteadOfShipDesignButton = false;
	public bool DisableSound = false;
	public bool DisableMusic = false;
	public bool ShowScoreByDefault = true;
	public bool AllowEdgePanning = true;
	public bool CompressSavegames = true;
	/// <summary>
	/// Saved and loaded as a plain integer. LoadFromDisk derives the two IconGrouping threshold
	/// fields from it, so a loaded 12 gives thresholds of 24 and 12.
	/// </summary>
	public int IconGroupingDistance = 12;
	public bool KeepPlayingMusicWhilePaused = true;
	public bool AutomaticallyCheckForUpdates = true;
	public bool UseTBSFriendlyPause = true;
	public bool RestoreZoomWhenActivatingControlGroup = false;
	public bool ZoomInHotkeysCenterOnCursor = false;
	public bool OnlyDoDirectDraws = false;
	public bool SizeWindow = false;
	public bool SnapCursor = true;
	/// <summary>
	/// The constructor replaces WindowWidth, WindowHeight and the three Fullscreen* values with
	/// Screen.currentResolution. A fresh instance therefore starts at the monitor's current mode,
	/// and a loaded file then overrides whichever of these tags it contains.
	/// </summary>
	public int WindowWidth = 1024;
	public int WindowHeight = 768;
	public bool IsFullscreen = true;
	public bool UseVSync = true;
	public int FullscreenWidth = 1024;
	public int FullscreenHeight = 768;
	public int FullscreenPreferredRefreshRate = 0;
	public bool ReversePanSpeed = false;
	public bool ReverseZoomSpeed = false;
	public bool AlwaysShowPlanetNames = false;
	public bool AlwaysDisplayWormholeNamesTopmost = false;
	public bool ShowStrengthInsteadOfShipCountsInResourceBar = false;
	public bool OmitMarkINumerals = false;
	public bool ShowIntelSummaryByCursor = false;
	public bool HideShipBarsInFarZoom = false;
	public bool ShowShipRechargeBars = false;
	public bool ShowMinimapBoxOnTopOfShipBlips = false;
	public bool ShowFPSInChatLog;
	public bool PreloadAllImages;
	/// <summary>
	/// After LoadFromDisk this list is sorted by PlayerName. CurrentProfileIndex has meaning only
	/// at two points: when WriteStateToStringBuilder recomputes it by reference just before
	/// writing, and when the next load reads it and then resets it to -1.
	/// </summary>
	public List<PlayerProfile> PlayerProfiles = new List<PlayerProfile>();
	public int CurrentProfileIndex = -1;
	public int LastMapSeed = 0;
	public int LastNumberOfPlanets = 0;
	public FogOfWarType LastFowType = FogOfWarType.Full;
	/// <summary>
	/// Fixed at 11 entries. The saved LastAIMods line lists only the indices set to true, and any
	/// saved index of 11 or more throws, which makes DeserializeFromLines reject the whole file.
	/// </summary>
	public bool[] LastAIMods = new bool[11];
	/// <summary>
	/// Sized by the Length member of AIPlot, with one intensity per plot. Entries of zero or below
	/// are left out when saving. A saved index outside this size throws and rejects the file.
	/// </summary>
	public int[] LastFirstAIPlayerPlots = new int[(int)AIPlot.Length];
	public int[] LastSecondAIPlayerPlots = new int[(int)AIPlot.Length];
	/// <summary>
	/// Unlike the plot arrays, an entry here is saved whenever it is zero or more. An untouched
	/// all-zero array therefore still writes every index.
	/// </summary>
	public int[] LastAIMinorFactions = new int[(int)AIMinorFaction.Length];
	/// <summary>
	/// Takes the third-from-last and second-from-last entries of Player.AvailableColors. That array
	/// must hold at least three colors, or constructing GameSettings throws.
	/// </summary>
	public Color LastAI1Color = Player.AvailableColors[Player.AvailableColors.Length - 3];
	/// <summary>
	/// Readonly lists, so they are never replaced, only refilled. The constructor seeds each with
	/// AIType.Random_Easier, and loading clears them before adding the saved comma-separated
	/// values.
	/// </summary>
	public readonly List< AIType > LastAI1Type = new List< AIType >();
	public int LastAI1Difficulty = 6;
	public int LastAI1Handicap = 0;
	public Color LastAI2Color = Player.AvailableColors[ Player.AvailableColors.Length - 2 ];
	public readonly List< AIType > LastAI2Type = new List< AIType >();
	public int LastAI2Difficulty = 6;
	public int LastAI2Handicap = 0;
	public ShipDifficulty LastShipDifficulty = ShipDifficulty.Simple;
	public CombatStyle LastCombatStyle = CombatStyle.Normal;
	public PerformanceMode LastPerformanceMode = PerformanceMode.High;
	public UnitCapScaleType LastUnitCapScaleType = UnitCapScaleData.Default;
	public MapStyle LastMapStyle = MapStyle.Simple;
	public CampaignType LastCampaignType = CampaignType.Conquest;
	public int LastAutoAIProgressAmount = 1;
	public int LastAutoAIProgressMinutes = 5;
	public bool LastShowSaveLoadByDate = false;
	public bool DestroyMaterialsBetweenFrames = false;
	public bool DestroySpriteObjectsBetweenFrames = false;
	public bool LastHasCloaking = true;
	public bool LastHasTeleporting = true;
	public bool LastHasHeavyDefense = true;
	public bool LastHasMines = true;
	public bool LastHasParasites = true;
	public bool LastHasStarships = true;
	public bool LastHasTurrets = true;
	public bool LastHasTractorBeams = true;
	public bool LastHasCoreShieldGenerators = true;
	public bool LastHasSwallowers = true;
	public bool LastHasFastDrones = true;
	public bool LastHasDireGuardianLairs = true;
	public bool LastEnableCheats = false;
	public bool LastShowsNonScoutedWormholeLinks = true;
	public GalaxyDisplayMode LastGalaxyDisplay = GalaxyDisplayMode.Normal;
	public GalaxyDisplayFilter LastGalaxyFilter = GalaxyDisplayFilter.MobileMilitaryUnits;
	public bool SubmitHighScoresToSteam = false;

	public int AutosaveInterval = 10;
	public bool KeepAutosaves = false;
	public int NetworkPort = 32320;
	public int MaximumTransmissionUnit = 1400;
	public string LastManualServerIP = "";
	public string LicenseKey = "";
	public string Language = "";
	/// <summary>
	/// ExpansionLicenseKeys and ExpansionsDisabled both have length 7 and are saved by index. A
	/// saved index of 7 or more throws while loading, and the whole settings file is then rejected.
	/// </summary>
	public string[] ExpansionLicenseKeys = new string[7];
	public bool[] ExpansionsDisabled = new bool[7];

	public int ZoomIncrements = DEFAULT_ZOOM_INCREMENTS;
	public int MouseWheelZoomSpeed = DEFAULT_ZOOM_SPEED;
	public int KeyboardZoomSpeed = DEFAULT_ZOOM_SPEED;

	public int PanLevel = 4;

	public int ShowIconsAt = 21;
	public int NebulaDetail = 60;

	public bool DisableNewTitleScreen = true;
	public bool DisableStarfields = false;
	public bool DisableNebulae = false;
	public bool DisablePlanetDisplay = false;
	public bool DisableJunkRockDisplay = false;
	public bool HideShots = false;
	public bool HideExplosions = false;
	public bool DisableDamagedShipSmoke = false;
	public bool DisableBoostLines = false;
	public bool DisableForceFieldRotation = false;

	/// <summary>
	/// WriteStateToStringBuilder never writes this value, OnlyDoDirectDraws, SnapCursor,
	/// MouseDoubleClickThreshold or the two Destroy...BetweenFrames flags. Each of them starts from
	/// its initializer on every run.
	/// </summary>
	public FInt ScenicZoomSpeed = FInt.FromParts( 0, 800 );

	public int MinimapSize = 1;
	public NetworkSyncSize NetworkSyncSize = NetworkSyncSize.NOver1200;
	public bool SkipBatchNetworkSending = false;

	/// <summary>
	/// Starts as the full default set. Loading inputbindings.dat passes only the bindings named in
	/// that file to ReassignBinding, so no other entry is touched by a load.
	/// </summary>
	public InputBindings Bindings = InputBindings.CreateDefaultInputBindings();
	public bool SuppressMidgameMemoryTrimming = false;

	private const int DEFAULT_ICON_GROUPING_DISTANCE = 12;

	private const double MIN_VOL = -5000d;

	public readonly List<ConstructionTemplate> ConstructionTemplates = new List<ConstructionTemplate>();
	public float MouseDoubleClickThreshold = 0.4f;
	public bool ReduceVisualStimulation = false;

	public string LastFoundAIWarVersion = "";
	public string LastFoundBetaVersion = "";
	public string LastFoundZenithVersion = "";
	public int ShowVersionWarning = 0;
	public string UpdateCheckFilenameWithoutExtension = Default_UpdateCheckFilenameWithoutExtension;

	/// <summary>
	/// Derived from the constant 12 here, then recomputed in LoadFromDisk from the loaded
	/// IconGroupingDistance: the leave threshold is twice the distance and the jump threshold
	/// equals it. Neither threshold is saved.
	/// </summary>
	public int IconGroupingLeaveGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE * 2;
	public int IconGroupingJumpToGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE;

	/// <summary>
	/// This static value is inserted between the local application data folder and every file name.
	/// Setting it before LoadFromDisk or SaveToDisk redirects all four settings and bindings files
	/// at once. The empty default uses the plain names.
	/// </summary>
	public static string FileAddendum = "";

	/// <summary>
	/// Set by LoadFromDisk from the saved index or, failing that, from the first profile. It stays
	/// null when no profiles exist, and the two properties below then return fallback values.
	/// </summary>
	public PlayerProfile CurrentProfile = null;

	public GameSettings()
	{
		// Field initializers run before this body, so these assignments replace the 1024x768
		// defaults and the refresh rate of 0 with the current screen mode.
		FullscreenWidth = Screen.currentResolution.width;
		FullscreenHeight = Screen.currentResolution.height;
		FullscreenPreferredRefreshRate = Screen.currentResolution.refreshRate;
		WindowWidth = Screen.currentResolution.width;
		WindowHeight = Screen.currentResolution.height;

		LastAI1Type.Add( AIType.Random_Easier );
		LastAI2Type.Add( AIType.Random_Easier );
		// Next excludes its upper bound, so the seed falls between 1 and 2000000000. A loaded
		// LastMapSeed replaces it.
		LastMapSeed = Configuration.NonSimRandom.Next( 1, 2000000001 );
		LastNumberOfPlanets = 80;

		LastFowType = FogOfWarType.Full;
		// Resets every mod flag, plot intensity and minor faction entry to zero. The reader
		// depends on this starting state, because the saved lines list only the flags that are set
		// and the plot entries above zero.
		for( int i = 0; i < LastAIMods.Length; i++ )
			LastAIMods[i] = false;
		for( int i = 0; i < LastFirstAIPlayerPlots.Length; i++ )
			LastFirstAIPlayerPlots[i] = 0;
		for( int i = 0; i < LastSecondAIPlayerPlots.Length; i++ )
			LastSecondAIPlayerPlots[i] = 0;
		for( int i = 0; i < LastAIMinorFactions.Length; i++ )
			LastAIMinorFactions[i] = 0;
		LastShipDifficulty = ShipDifficulty.Simple;
		LastCombatStyle = CombatStyle.Normal;
		LastUnitCapScaleType = UnitCapScaleData.Default;
		LastPerformanceMode = PerformanceMode.High;
		LastMapStyle = MapStyle.Simple;
		LastCampaignType = CampaignType.Conquest;

		LastAutoAIProgressAmount = 1;
		// Overrides the field initializer of 5, so a fresh instance uses 30.
		LastAutoAIProgressMinutes = 30;

		// Assigned through the properties rather than the backing fields so that each setter fills
		// its Effective* field. masterVolumeMultiplier still holds its initial 1.0 at this point,
		// so WeaponVolume 70 gives EffectiveWeaponVolume 0.7 until MasterSoundVolume is assigned.
		WeaponVolume = 70;
		ExplosionVolume = 80;
		VoiceVolume = VOICE_DEFAULT;
		InterfaceVolume = INTERFACE_DEFAULT;
		ShipSoundsVolume = 70;
		AlertsVolume = 80;
		MusicVolume = MUSIC_DEFAULT;

		// Goes through the property, so EffectiveNebulaAlpha becomes 0.6. This replaces both the
		// backing field's 80 and the 1.0 initializer.
		NebulaAlpha = 60;
	}

	/// <summary>
	/// Both properties return fixed fallbacks, a placeholder name and ColorMath.Blue, when no
	/// profile is selected, so callers never have to test CurrentProfile for null.
	/// </summary>
	public string CurrentPlayerName { get { if( CurrentProfile == null ) return "No Name Given!"; return CurrentProfile.PlayerName; } }
	public Color CurrentPreferredColor { get { if( CurrentProfile == null ) return ColorMath.Blue; return CurrentProfile.PreferredColor; } }

	/// <summary>
	/// Holds MasterSoundVolume divided by 100. Every category setter except MusicVolume multiplies
	/// by it, and only the MasterSoundVolume setter changes it.
	/// </summary>
	private float masterVolumeMultiplier = 1.0f;
	/// <summary>
	/// The constructor uses only the VOICE, INTERFACE and MUSIC defaults. It assigns the other
	/// categories with literals that currently equal their constants, so changing a constant alone
	/// does not change what a fresh instance gets.
	/// </summary>
	public const int MASTER_SOUND_DEFAULT = 75;
	public const int MUSIC_DEFAULT = 90;
	public const int WEAPON_DEFAULT = 70;
	public const int EXPLOSION_DEFAULT = 80;
	public const int VOICE_DEFAULT = 98;
	public const int INTERFACE_DEFAULT = 95;
	public const int SHIPSOUNDS_DEFAULT = 70;
	public const int ALERTS_DEFAULT = 80;
	private int masterSoundVolume = 75;
	private int weaponVolume = 70;
	private int explosionVolume = 80;
	private int voiceVolume = 98;
	private int interfaceVolume = 95;
	private int shipSoundsVolume = 70;
	private int alertsVolume = 80;
	private int musicVolume = 90;
	public int MasterSoundVolume {
		get {
			return masterSoundVolume;
		}
		set {
			// Master volume has no Effective field of its own. The setter recomputes the
			// multiplier, then assigns each category to itself, which re-runs those setters with
			// the new value. Example: MasterSoundVolume 50 and WeaponVolume 70 give 0.7 * 0.5 =
			// 0.35.
			masterSoundVolume = value;
			masterVolumeMultiplier = masterSoundVolume / 100.0f;
			// Because every non-music category is re-applied here, it does not matter whether the
			// masterSoundVolume2 line comes before or after the category lines in a loaded file.
			// Music is left out because its effective value ignores the master level.
			WeaponVolume = WeaponVolume; ExplosionVolume = ExplosionVolume; VoiceVolume = VoiceVolume; InterfaceVolume = InterfaceVolume;
			ShipSoundsVolume = ShipSoundsVolume; AlertsVolume = AlertsVolume;
		}
	}
	public int WeaponVolume
	{
		get
		{
			return weaponVolume;
		}
		set
		{
			weaponVolume = value;
			// Converts the integer percentage to a fraction and scales it by the master
			// multiplier. There is no clamping: 150 at master 100 gives 1.5, and a negative
			// percentage gives a negative result. The same formula applies to the five category
			// setters that follow.
			EffectiveWeaponVolume = (weaponVolume / 100.0f) * masterVolumeMultiplier;
		}
	}
	public int ExplosionVolume
	{
		get
		{
			return explosionVolume;
		}
		set
		{
			explosionVolume = value;
			EffectiveExplosionVolume = (explosionVolume / 100.0f) * masterVolumeMultiplier;
		}
	}
	public int VoiceVolume
	{
		get
		{
			return voiceVolume;
		}
		set
		{
			voiceVolume = value;
			EffectiveVoiceVolume = (voiceVolume / 100.0f) * masterVolumeMultiplier;
		}
	}
	public int InterfaceVolume
	{
		get
		{
			return interfaceVolume;
		}
		set
		{
			interfaceVolume = value;
			EffectiveInterfaceVolume = (interfaceVolume / 100.0f) * masterVolumeMultiplier;
		}
	}
	public int ShipSoundsVolume
	{
		get
		{
			return shipSoundsVolume;
		}
		set
		{
			shipSoundsVolume = value;
			EffectiveShipSoundsVolume = (shipSoundsVolume / 100.0f) * masterVolumeMultiplier;
		}
	}
	public int AlertsVolume
	{
		get
		{
			return alertsVolume;
		}
		set
		{
			alertsVolume = value;
			EffectiveAlertsVolume = (alertsVolume / 100.0f) * masterVolumeMultiplier;
		}
	}
	public int MusicVolume
	{
		get
		{
			return musicVolume;
		}
		set
		{
			musicVolume = value;
			// Music divides by 100 only and is independent of MasterSoundVolume, so a musicVolume
			// of 90 always yields 0.9.
			EffectiveMusicVolume = (musicVolume / 100.0f);
		}
	}

	/// <summary>
	/// These fields start at 0 and only hold a real value once the matching setter has run. The
	/// constructor runs all seven setters, so every constructed instance has them filled.
	/// </summary>
	public float EffectiveWeaponVolume = 0.0f;
	public float EffectiveExplosionVolume = 0.0f;
	public float EffectiveVoiceVolume = 0.0f;
	public float EffectiveInterfaceVolume = 0.0f;
	public float EffectiveShipSoundsVolume = 0.0f;
	public float EffectiveAlertsVolume = 0.0f;
	public float EffectiveMusicVolume = 0.0f;

	/// <summary>
	/// A null value means the file has not been read yet. PrepareDisabledAITypesList replaces it
	/// with a list, which may be empty, and that list is never reloaded for the life of this
	/// object.
	/// </summary>
	private List<AIType> DisabledAITypes = null;

	private void PrepareDisabledAITypesList()
	{
		if ( DisabledAITypes == null )
		{
			DisabledAITypes = new List<AIType>();
			// This file is looked up in Configuration.CurrentDirectory, not in the application
			// data folder used for settings. If it is missing, the empty list is still cached, so
			// a file created later has no effect until a new GameSettings is built.
			string filename = Configuration.CurrentDirectory + "disabledaitypes.txt";
			if ( File.Exists( filename ) )
			{
				try
				{
					// Each whole line is compared, case-sensitively and without trimming, to every
					// AIType name. A line with extra spaces or different case matches nothing and
					// is ignored. A name listed twice is added twice, which Contains does not
					// mind.
					foreach ( string line in File.ReadAllLines( filename ) )
					{
						foreach ( AIType Type in Enum.GetValues( typeof( AIType ) ) )
						{
							if ( line == Type.ToString() )
								DisabledAITypes.Add( Type );
						}//For each AIType
					}//For each line of the file
				}
				catch
				{
					//Don't bother reporting the exception; it's best to just go ahead and proceed if something weird happened.
				}
			}//If the file exists
		}//If DisabledAITypes == null
	}//PrepareDisabledAITypesList()

	/// <summary>
	/// Lazy entry point. The first call reads the file, and later calls only search the cached
	/// list. If the read throws partway, the types matched before the failure stay in effect
	/// permanently.
	/// </summary>
	public bool IsAITypeDisabled( AIType aiType )
	{
		if ( DisabledAITypes == null )
			PrepareDisabledAITypesList();

		return DisabledAITypes.Contains( aiType );
	}//IsAITypeDisabled

	public int MaxLoadingThreads = 220;
	private int nebulaAlpha = 80;
	/// <summary>
	/// Works like the volume properties: the setter keeps EffectiveNebulaAlpha equal to the
	/// percentage over 100. Loading goes through this property, so a saved 45 becomes 0.45.
	/// </summary>
	public int NebulaAlpha
	{
		get
		{
			return nebulaAlpha;
		}
		set
		{
			nebulaAlpha = value;
			EffectiveNebulaAlpha = NebulaAlpha / 100.0f;
		}
	}
	public float EffectiveNebulaAlpha = 1.0f;
	/// <summary>
	/// Same lazy convention as DisabledAITypes: null until first asked, then a cached list that is
	/// never reloaded.
	/// </summary>
	private List<ForegroundObjectType> FGObjectTypesWithDisabledExplosionSounds = null;

	private void PrepareFGObjectTypesWithDisabledExplosionSoundsList()
	{
		if( FGObjectTypesWithDisabledExplosionSounds == null )
		{
			FGObjectTypesWithDisabledExplosionSounds = new List<ForegroundObjectType>();
			// Reads ExplosionNoiseSuppression.txt from Configuration.CurrentDirectory and matches
			// each whole line, case-sensitively, against the ForegroundObjectType names. Matching
			// works exactly as in the disabled AI list.
			string filename = Configuration.CurrentDirectory + "ExplosionNoiseSuppression.txt";
			if( File.Exists( filename ) )
			{
				try
				{
					foreach( string line in File.ReadAllLines( filename ) )
					{
						foreach( ForegroundObjectType type in Enum.GetValues( typeof( ForegroundObjectType ) ) )
						{
							if( line == type.ToString() )
								FGObjectTypesWithDisabledExplosionSounds.Add( type );
						}//For each ForegroundObjectType
					}//For each line of the file
				}
				catch
				{
					//Don't bother reporting the exception; it's best to just go ahead and proceed if something weird happened.
				}
				// The summary is built whenever the file exists, even if reading threw. In that
				// case the logged count covers only the lines matched before the failure.
				ZenmevelCharacterBuffer LogBuffer = new ZenmevelCharacterBuffer();
				LogBuffer.Add( "ExplosionNoiseSuppression.txt found and parsed, " ).Add( FGObjectTypesWithDisabledExplosionSounds.Count ).Add( " types recognized and added to list:" ).Add( Environment.NewLine );
				foreach( ForegroundObjectType tmpType in FGObjectTypesWithDisabledExplosionSounds )
					LogBuffer.Add( tmpType.ToString() ).Add( Environment.NewLine );
				ZenmevelDebugging.ZenmevelDebugLog( LogBuffer.ToString( ), Verbosity.Silent );
			}//If the file exists
		}//If FGObjectTypesWithDisabledExplosionSounds == null
	}//PrepareFGObjectTypesWithDisabledExplosionSoundsList()

	/// <summary>
	/// Returns true only for types named in the file. When there is no file, every type reports
	/// false.
	/// </summary>
	public bool GetDoesForegroundObjectTypeHaveExplosionSoundSuppressed( ForegroundObjectType ObjectType )
	{
		if( FGObjectTypesWithDisabledExplosionSounds == null )
			PrepareFGObjectTypesWithDisabledExplosionSoundsList();

		return FGObjectTypesWithDisabledExplosionSounds.Contains( ObjectType );
	}//GetDoesForegroundObjectTypeHaveExplosionSoundSuppressed()

	/// <summary>
	/// Turns the integer setting into an FInt step. The default MouseWheelZoomSpeed of 10 gives 10
	/// * FInt.FromParts(0, 300). KeyboardDirectZoomSpeed below follows the same pattern with
	/// FInt.FromParts(0, 100).
	/// </summary>
	public FInt WheelZoomSpeed
	{
		get
		{
			return MouseWheelZoomSpeed * FInt.FromParts( 0, 300 );
		}
	}
	public FInt KeyboardDirectZoomSpeed
	{
		get
		{
			return KeyboardZoomSpeed * FInt.FromParts(0, 100);
		}
	}

	/// <summary>
	/// Linear in PanLevel: the default 4 gives 4 * 80 = 320, and PanLevel 0 gives zero.
	/// </summary>
	public FInt BasePanSpeed
	{
		get
		{
			return PanLevel * (FInt)80; 
		}
	}

	public FInt ShowIconsAtLevel
	{
		get
		{
			// Splits the setting at 21. Steps up to 21 each subtract FInt.FromParts(0, 33), and
			// each step above 21 subtracts FInt.FromParts(0, 4). Example: 25 becomes val 21 with
			// overage 4, giving Mat.One - 21 * FromParts(0,33) - 4 * FromParts(0,4). The default
			// 21 has no overage. A value below zero adds to Mat.One instead of subtracting.
			int val = ShowIconsAt;
			int overage = 0;
			if( val > 21 )
				overage = val - 21;
			if( val > 21 ) val = 21;

			return Mat.One - (val * FInt.FromParts( 0, 33 )) - (overage * FInt.FromParts( 0, 4 ));
		}
	}

	/// <summary>
	/// Each file is saved in four steps: copy the old file to .bak, then rewrite .bak from the
	/// new text, then, only if that write succeeded, delete the main file and write it again. The
	/// new backup is written before the main file is removed, so a failure in the middle still
	/// leaves one complete copy. Every disk error is swallowed.
	/// </summary>
	public void SaveToDisk()
	{
		// Built from the same folder and FileAddendum prefix that LoadFromDisk uses. Both methods
		// must compose names the same way, or a saved file will not be found on the next load.
		string file = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
		string backupFile = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
		try
		{
			// With no existing main file, as on a first save, nothing is copied and the old backup
			// is left for the next step to remove.
			if( File.Exists( file ) )
			{
				if( File.Exists( backupFile ) )
					File.Delete( backupFile );
				File.Copy( file, backupFile );
			}
		}
		catch
		{ //If the file is locked, just eat the exception
		}

		StringBuilder sb = new StringBuilder( );
		// The text is built once and used for both the backup and the main file, so the two copies
		// match. This call also updates CurrentProfileIndex as a side effect.
		WriteStateToStringBuilder( sb );
		bool backupWritten = false;
		try
		{
			// Removes the copy just made, so the backup is rebuilt from scratch from the new text
			// rather than from the old file.
			if( File.Exists( backupFile ) )
				File.Delete( backupFile );
		}
		catch
		{
		}
		try
		{
			Configuration.AppendTextToFile( backupFile, sb.ToString( ), 0 );
			backupWritten = true;
		}
		catch
		{ //Eat exceptions for disk access
		}

		try
		{
			// Gated on backupWritten: if writing the backup failed, the previous main file is left
			// untouched instead of being deleted with nothing to replace it.
			if( backupWritten && File.Exists( file ) )
				File.Delete( file );
		}
		catch
		{
		}
		try
		{
			if( backupWritten )
				Configuration.AppendTextToFile( file, sb.ToString( ), 0 );
		}
		catch
		{ //Eat exceptions for disk access
		}
		// The input bindings go through the same four steps with their own .dat and .bak names and
		// their own success flag. They run whether or not the settings save worked.
		file = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.dat";
		backupFile = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.bak";
		try
		{
			if( File.Exists( file ) )
			{
				if( File.Exists( backupFile ) )
					File.Delete( backupFile );
				File.Copy( file, backupFile );
			}
		}
		catch
		{ //If the file is locked, just eat the exception
		}

		sb = new StringBuilder( );
		WriteInputBindingsStateToStringBuilder( sb );
		bool bindingsBackupWritten = false;
		try
		{
			if( File.Exists( backupFile ) )
				File.Delete( backupFile );
		}
		catch
		{
		}
		try
		{
			Configuration.AppendTextToFile( backupFile, sb.ToString( ), 0 );
			bindingsBackupWritten = true;
		}
		catch
		{ //Eat exceptions for disk access
		}

		try
		{
			if( bindingsBackupWritten && File.Exists( file ) )
				File.Delete( file );
		}
		catch
		{
		}
		try
		{
			if( bindingsBackupWritten )
				Configuration.AppendTextToFile( file, sb.ToString( ), 0 );
		}
		catch
		{ //Eat exceptions for disk access
		}
	}

	public void WriteStateToStringBuilder( StringBuilder Builder )
	{
		// Every line has the form Tag:value, and each tag must match a case in
		// DeserializeFromLines exactly. FromVersion is written first so that fromVersion is
		// already set when the reader reaches NebulaDetail, whose migration compares it with 6022.
		Builder.AppendLine( "FromVersion:" + 8014.ToString() );

		// Booleans are written with Configuration.WriteBool and read back with
		// Configuration.ReadBool, so those two must stay matched.
		Builder.AppendLine( "DisableSound:" + Configuration.WriteBool( DisableSound ) );
		Builder.AppendLine( "DisableMusic:" + Configuration.WriteBool( DisableMusic ) );
		Builder.AppendLine( "ShowScoreByDefault:" + Configuration.WriteBool( ShowScoreByDefault ) );
		Builder.AppendLine( "AllowEdgePanning:" + Configuration.WriteBool( AllowEdgePanning ) );
		Builder.AppendLine("SubmitHighScoresToSteam:" + Configuration.WriteBool( SubmitHighScoresToSteam ));
		Builder.AppendLine( "CompressSavegames:" + Configuration.WriteBool( CompressSavegames ) );
		Builder.AppendLine( "KeepPlayingMusicWhilePaused:" + Configuration.WriteBool( KeepPlayingMusicWhilePaused ) );
		Builder.AppendLine( "AutomaticallyCheckForUpdates:" + Configuration.WriteBool( AutomaticallyCheckForUpdates ) );
		Builder.AppendLine( "UseTBSFriendlyPause:" + Configuration.WriteBool( UseTBSFriendlyPause ) );
		Builder.AppendLine( "RestoreZoomWhenActivatingControlGroup:" + Configuration.WriteBool( RestoreZoomWhenActivatingControlGroup ) );
		Builder.AppendLine( "ZoomInHotkeysCenterOnCursor:" + Configuration.WriteBool( ZoomInHotkeysCenterOnCursor ) );
		Builder.AppendLine( "SizeWindow:" + Configuration.WriteBool( SizeWindow ) );
		Builder.AppendLine( "ReversePanSpeed:" + Configuration.WriteBool( ReversePanSpeed ) );
		Builder.AppendLine( "ReverseZoomSpeed:" + Configuration.WriteBool( ReverseZoomSpeed ) );
		Builder.AppendLine( "AlwaysShowPlanetNames:" + Configuration.WriteBool( AlwaysShowPlanetNames ) );
		Builder.AppendLine( "AlwaysDisplayWormholeNamesTopmost:" + Configuration.WriteBool( AlwaysDisplayWormholeNamesTopmost ) );
		// This tag differs from the field name, as do UseVSync2, ZoomSpeedNew, masterSoundVolume2
		// and LastGalaxyFilter3. The reader uses the same tags, and a tag changed on only one side
		// leaves that value at its default after loading.
		Builder.AppendLine( "ShowFirepowerInsteadOfShipCountsInResourceBar:" + Configuration.WriteBool( ShowStrengthInsteadOfShipCountsInResourceBar ) );
		Builder.AppendLine( "OmitMarkINumerals:" + Configuration.WriteBool( OmitMarkINumerals ) );
		Builder.AppendLine( "ShowIntelSummaryByCursor:" + Configuration.WriteBool( ShowIntelSummaryByCursor ) );
		Builder.AppendLine( "HideShipBarsInFarZoom:" + Configuration.WriteBool( HideShipBarsInFarZoom ) );
		Builder.AppendLine( "ShowShipRechargeBars:" + Configuration.WriteBool( ShowShipRechargeBars ) );
		Builder.AppendLine("ShowMinimapBoxOnTopOfShipBlips:" + Configuration.WriteBool( ShowMinimapBoxOnTopOfShipBlips ) );
		Builder.AppendLine( "LastShowSaveLoadByDate:" + Configuration.WriteBool( LastShowSaveLoadByDate ) );
		Builder.AppendLine( "LastHasCloaking:" + Configuration.WriteBool( LastHasCloaking ) );
		Builder.AppendLine( "LastHasTeleporting:" + Configuration.WriteBool( LastHasTeleporting ) );
		Builder.AppendLine( "LastHasHeavyDefense:" + Configuration.WriteBool( LastHasHeavyDefense ) );
		Builder.AppendLine( "LastHasMines:" + Configuration.WriteBool( LastHasMines ) );
		Builder.AppendLine( "LastHasParasites:" + Configuration.WriteBool( LastHasParasites ) );
		Builder.AppendLine( "LastHasStarships:" + Configuration.WriteBool( LastHasStarships ) );
		Builder.AppendLine( "LastHasTurrets:" + Configuration.WriteBool( LastHasTurrets ) );
		Builder.AppendLine( "LastHasTractorBeams:" + Configuration.WriteBool( LastHasTractorBeams ) );
		Builder.AppendLine( "LastHasCoreShieldGenerators:" + Configuration.WriteBool( LastHasCoreShieldGenerators ) );
		Builder.AppendLine( "LastHasSwallowers:" + Configuration.WriteBool( LastHasSwallowers ) );
		Builder.AppendLine( "LastHasFastDrones:" + Configuration.WriteBool( LastHasFastDrones ) );
		Builder.AppendLine( "LastHasDireGuardianLairs:" + Configuration.WriteBool( LastHasDireGuardianLairs ) );
		Builder.AppendLine( "LastEnableCheats:" + Configuration.WriteBool( LastEnableCheats ) );
		Builder.AppendLine( "LastShowsNonScoutedWormholeLinks:" + Configuration.WriteBool( LastShowsNonScoutedWormholeLinks ) );
		Builder.AppendLine( "KeepAutosaves:" + Configuration.WriteBool( KeepAutosaves ) );
		Builder.AppendLine( "DisableNewTitleScreen:" + Configuration.WriteBool( DisableNewTitleScreen ) );
		Builder.AppendLine( "DisableStarfields:" + Configuration.WriteBool( DisableStarfields ) );
		Builder.AppendLine( "DisableNebulae:" + Configuration.WriteBool( DisableNebulae ) );
		Builder.AppendLine( "DisablePlanetDisplay:" + Configuration.WriteBool( DisablePlanetDisplay ) );
		Builder.AppendLine( "DisableJunkRockDisplay:" + Configuration.WriteBool( DisableJunkRockDisplay ) );
		Builder.AppendLine( "HideShots:" + Configuration.WriteBool( HideShots ) );
		Builder.AppendLine( "HideExplosions:" + Configuration.WriteBool( HideExplosions ) );
		Builder.AppendLine( "DisableDamagedShipSmoke:" + Configuration.WriteBool( DisableDamagedShipSmoke ) );
		Builder.AppendLine( "DisableBoostLines:" + Configuration.WriteBool( DisableBoostLines ) );
		Builder.AppendLine( "DisableForceFieldRotation:" + Configuration.WriteBool( DisableForceFieldRotation ) );
		Builder.AppendLine( "SkipBatchNetworkSending:" + Configuration.WriteBool( SkipBatchNetworkSending ) );
		Builder.AppendLine( "SuppressMidgameMemoryTrimming:" + Configuration.WriteBool( SuppressMidgameMemoryTrimming ) );

		Builder.AppendLine( "IsFullscreen:" + Configuration.WriteBool( IsFullscreen ) );
		Builder.AppendLine( "UseVSync2:" + Configuration.WriteBool( UseVSync ) );
		Builder.AppendLine( "ShowFPSInChatLog:" + Configuration.WriteBool( ShowFPSInChatLog ) );
		Builder.AppendLine( "PreloadAllImages:" + Configuration.WriteBool( PreloadAllImages ) );
		Builder.AppendLine( "ReduceVisualStimulation:" + Configuration.WriteBool( ReduceVisualStimulation ) );
		Builder.AppendLine( "DisableHoldShiftToMultiPlace:" + Configuration.WriteBool( DisableHoldShiftToMultiPlace ) );
		Builder.AppendLine( "TreatLeftAndRightModifiersAsSeparateKeys:" + Configuration.WriteBool( TreatLeftAndRightModifiersAsSeparateKeys ) );
		Builder.AppendLine( "DisableDangerousEventAutoPause:" + Configuration.WriteBool( DisableDangerousEventAutoPause ) );
		Builder.AppendLine( "EnableAdvancedLogging:" + Configuration.WriteBool( EnableAdvancedLogging ) );
		Builder.AppendLine( "EnableReinforcementLogging:" + Configuration.WriteBool( EnableReinforcementLogging ) );
		Builder.AppendLine( "EnableEdgeScrollingDebugging:" + Configuration.WriteBool( EnableEdgeScrollingDebugging ) );
		Builder.AppendLine( "DisableGravWellDisplay:" + Configuration.WriteBool( DisableGravWellDisplay ) );
		Builder.AppendLine( "DisablePauseOnLostFocus:" + Configuration.WriteBool( DisablePauseOnLostFocus ) );
		Builder.AppendLine("ShowBuildMenuForModularShipsInsteadOfShipDesignButton:" + Configuration.WriteBool(ShowBuildMenuForModularShipsInsteadOfShipDesignButton) );

		Builder.AppendLine( "WindowWidth:" + WindowWidth.ToString( ) );
		Builder.AppendLine( "WindowHeight:" + WindowHeight.ToString( ) );
		Builder.AppendLine( "IconGroupingDistance:" + IconGroupingDistance.ToString( ) );
		// Finds CurrentProfile by reference and records its position, because LoadFromDisk reset
		// the index to -1 and then sorted the list. If CurrentProfile is null or no longer in the
		// list, the index keeps its previous value, usually -1. The next load then falls back to
		// the first profile.
		for( int i = 0; i < PlayerProfiles.Count; i++ )
		{
			if( CurrentProfile == PlayerProfiles[i] )
			{
				CurrentProfileIndex = i;
				break;
			}
		}
		Builder.AppendLine( "CurrentProfileIndex:" + CurrentProfileIndex.ToString( ) );
		Builder.AppendLine( "LastMapSeed:" + LastMapSeed.ToString( ) );
		Builder.AppendLine( "LastNumberOfPlanets:" + LastNumberOfPlanets.ToString( ) );
		Builder.AppendLine( "LastAutoAIProgressAmount:" + LastAutoAIProgressAmount.ToString( ) );
		Builder.AppendLine( "LastAutoAIProgressMinutes:" + LastAutoAIProgressMinutes.ToString( ) );
		Builder.AppendLine( "AutosaveInterval:" + AutosaveInterval.ToString( ) );
		Builder.AppendLine( "NetworkPort:" + NetworkPort.ToString( ) );
		Builder.AppendLine( "MaximumTransmissionUnit:" + MaximumTransmissionUnit.ToString( ) );

		// The backing fields are written directly. The reader assigns through the properties, so
		// the Effective values are rebuilt on load rather than stored.
		Builder.AppendLine( "masterSoundVolume2:" + masterSoundVolume.ToString( ) );
		Builder.AppendLine( "weaponVolume:" + weaponVolume.ToString( ) );
		Builder.AppendLine( "explosionVolume:" + explosionVolume.ToString( ) );
		Builder.AppendLine( "voiceVolume:" + voiceVolume.ToString( ) );
		Builder.AppendLine( "interfaceVolume:" + interfaceVolume.ToString( ) );
		Builder.AppendLine( "shipSoundsVolume:" + shipSoundsVolume.ToString( ) );
		Builder.AppendLine( "alertsVolume:" + alertsVolume.ToString( ) );
		Builder.AppendLine( "musicVolume:" + musicVolume.ToString( ) );

		Builder.AppendLine( "LastAI1Difficulty:" + LastAI1Difficulty.ToString( ) );
		Builder.AppendLine( "LastAI1Handicap:" + LastAI1Handicap.ToString( ) );
		Builder.AppendLine( "LastAI2Difficulty:" + LastAI2Difficulty.ToString( ) );
		Builder.AppendLine( "LastAI2Handicap:" + LastAI2Handicap.ToString( ) );
		Builder.AppendLine( "ZoomIncrements:" + ZoomIncrements.ToString( ) );
		Builder.AppendLine( "ZoomSpeedNew:" + MouseWheelZoomSpeed.ToString( ) );
		Builder.AppendLine( "KeyboardZoomSpeed:" + KeyboardZoomSpeed.ToString( ) );
		Builder.AppendLine( "PanLevel:" + PanLevel.ToString( ) );
		Builder.AppendLine( "ShowIconsAt:" + ShowIconsAt.ToString( ) );
		Builder.AppendLine( "NebulaDetail:" + NebulaDetail.ToString( ) );
		Builder.AppendLine( "MinimapSize:" + MinimapSize.ToString( ) );
		Builder.AppendLine( "ShowVersionWarning:" + ShowVersionWarning.ToString( ) );
		Builder.AppendLine( "FullscreenWidth:" + FullscreenWidth.ToString( ) );
		Builder.AppendLine( "FullscreenHeight:" + FullscreenHeight.ToString( ) );
		Builder.AppendLine( "FullscreenPreferredRefreshRate:" + FullscreenPreferredRefreshRate.ToString( ) );
		Builder.AppendLine( "nebulaAlpha:" + nebulaAlpha.ToString( ) );
		Builder.AppendLine( "MaxLoadingThreads:" + MaxLoadingThreads.ToString( ) );
		Builder.AppendLine( "LastManualServerIP:" + LastManualServerIP );
		Builder.AppendLine( "Language:" + this.Language );

		Builder.AppendLine( "LastFoundAIWarVersion:" + LastFoundAIWarVersion );
		Builder.AppendLine( "LastFoundBetaVersion:" + LastFoundBetaVersion );
		Builder.AppendLine( "LastFoundZenithVersion:" + LastFoundZenithVersion );
		// Only a value that differs from the default is written. A file without this line
		// therefore loads the default.
		if(UpdateCheckFilenameWithoutExtension!=Default_UpdateCheckFilenameWithoutExtension)
			Builder.AppendLine("UpdateCheckFilenameWithoutExtension:" + UpdateCheckFilenameWithoutExtension);

		// Enums are stored as their integer values, so renumbering or reordering any of these
		// enums changes what existing files mean. The reader casts the numbers back without any
		// range check.
		Builder.AppendLine( "LastFowType:" + ((int)LastFowType).ToString( ) );
		Builder.AppendLine( "LastShipDifficulty:" + ((int)LastShipDifficulty).ToString() );
		Builder.AppendLine( "LastCombatStyle:" + ((int)LastCombatStyle).ToString() );
		Builder.AppendLine( "LastUnitCapScaleType:" + ((int)LastUnitCapScaleType).ToString() );
		Builder.AppendLine( "LastPerformanceMode:" + ((int)LastPerformanceMode).ToString() );
		Builder.AppendLine( "LastMapStyle:" + ((int)LastMapStyle).ToString() );
		Builder.AppendLine( "LastCampaignType:" + ((int)LastCampaignType).ToString() );
		Builder.AppendLine( "LastGalaxyDisplay:" + ((int)LastGalaxyDisplay).ToString( ) );
		Builder.AppendLine( "LastGalaxyFilter3:" + ((int)LastGalaxyFilter).ToString( ) );
		// The values are comma-joined with no trailing separator. A list holding types numbered 3
		// and 5 writes "LastAI1Type:3,5".
		Builder.Append( "LastAI1Type:" );
		for( int i = 0; i < LastAI1Type.Count; i++ )
		{
			if( i > 0 ) Builder.Append( ',' );
			Builder.Append( (int)LastAI1Type[i] );
		}
		Builder.AppendLine();
		Builder.Append( "LastAI2Type:" );
		for( int i = 0; i < LastAI2Type.Count; i++ )
		{
			if( i > 0 ) Builder.Append( ',' );
			Builder.Append( ( int )LastAI2Type[i] );
		}
		Builder.AppendLine();

		Builder.AppendLine("NetworkSyncSize:" + ((int)NetworkSyncSize).ToString());
		
		Builder.AppendLine( "LastAI1Color:" + ColorMath.SerializeToInt( LastAI1Color ).ToString() );
		Builder.AppendLine( "LastAI2Color:" + ColorMath.SerializeToInt( LastAI2Color ).ToString() );
		
		// Lists only the indices that are true, separated by commas. With flags 1 and 4 set, the
		// line reads "ExpansionsDisabled:1,4". With none set the value is empty, and the reader
		// skips it.
		Builder.Append( "ExpansionsDisabled:" );
		bool firstTime = true;
		for( int i = 0; i < ExpansionsDisabled.Length; i++ )
		{
			if( ExpansionsDisabled[i] )
			{
				if( firstTime )
					firstTime = false;
				else
					Builder.Append(",");
				Builder.Append( i.ToString() );
			}
		}
		Builder.AppendLine( );

		Builder.Append( "LastAIMods:" );
		firstTime = true;
		for( int i = 0; i < LastAIMods.Length; i++ )
		{
			if( LastAIMods[i] )
			{
				if( firstTime )
					firstTime = false;
				else
					Builder.Append( "," );
				Builder.Append( i.ToString( ) );
			}
		}
		Builder.AppendLine( );

		// Version2 format: the literal marker, then an index,intensity pair for each entry above
		// zero. With plot 3 at 2 and plot 5 at 1, the line is
		// "LastFirstAIPlayerPlots:version2,3,2,5,1". With no entries above zero only the marker is
		// written, which loads as no pairs.
		Builder.Append( "LastFirstAIPlayerPlots:version2" );
		for( int i = 0; i < LastFirstAIPlayerPlots.Length; i++ )
		{
			if( LastFirstAIPlayerPlots[i] <= 0 )
				continue;
			Builder.Append( "," );
			Builder.Append( i );
			Builder.Append( "," );
			Builder.Append( LastFirstAIPlayerPlots[i] );
		}
		Builder.AppendLine( );

		Builder.Append( "LastSecondAIPlayerPlots:version2" );
		for( int i = 0; i < LastSecondAIPlayerPlots.Length; i++ )
		{
			if( LastSecondAIPlayerPlots[i] <= 0 )
				continue;
			Builder.Append( "," );
			Builder.Append( i );
			Builder.Append( "," );
			Builder.Append( LastSecondAIPlayerPlots[i] );
		}
		Builder.AppendLine( );

		Builder.Append( "LastAIMinorFactions:version2" );
		for( int i = 0; i < LastAIMinorFactions.Length; i++ )
		{
			// Only negative entries are skipped here, so zeros are written too. An all-zero array
			// of length 3 would produce "version2,0,0,1,0,2,0".
			if( LastAIMinorFactions[i] < 0 )
				continue;
			Builder.Append( "," );
			Builder.Append( i.ToString() );
			Builder.Append( "," );
			Builder.Append( LastAIMinorFactions[i] );
		}
		Builder.AppendLine( );

		// Templates and, below, profiles are joined with '|'. A serialized entry that itself
		// contains '|' would be split at the wrong place when read back. The reader also ignores a
		// ConstructionTemplates value longer than 50000 characters.
		Builder.Append( "ConstructionTemplates:" );
		firstTime = true;
		foreach( ConstructionTemplate type in ConstructionTemplates )
		{
			if( firstTime )
				firstTime = false;
			else
				Builder.Append( '|' );
			type.WriteStateToStringBuilder( Builder );
		}
		Builder.AppendLine( );

		Builder.Append( "PlayerProfiles:" );
		firstTime = true;
		foreach( PlayerProfile profile in PlayerProfiles )
		{
			if( firstTime )
				firstTime = false;
			else
				Builder.Append( '|' );
			profile.WriteStateToStringBuilder( Builder );
		}
		Builder.AppendLine( );

		// The key is stored in the form returned by Compressor.CompressStringGZip, and the reader
		// reverses it with DecompressStringGZip using the same false argument.
		Builder.AppendLine( "LicenseKey:" + Compressor.CompressStringGZip(LicenseKey,false) );
		Builder.Append( "ExpansionLicenseKeys:" );
		firstTime = true;
		// Null or empty keys are skipped, and each remaining key becomes "index,compressedKey",
		// with entries separated by '|'. This is the last line written, and it gets no line
		// terminator.
		for( int i = 0; i < ExpansionLicenseKeys.Length; i++ )
		{
			if( (ExpansionLicenseKeys[i] == "") || (ExpansionLicenseKeys[i] == null) )
			{
				//Skip it
			}
			else
			{
				if( firstTime )
					firstTime = false;
				else
					Builder.Append( "|" );
				Builder.Append( i + "," + Compressor.CompressStringGZip(ExpansionLicenseKeys[i],false) );
			}
		}
	}

	public static GameSettings LoadFromDisk()
	{
		// Always returns a usable object. It tries settings.dat first, then settings.bak if that
		// read throws or yields null, and finally a fresh GameSettings with constructor defaults.
		GameSettings settings = null;
		string file = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
		if( File.Exists( file ) )
		{
			try
			{
				string[] lines = File.ReadAllLines( file );
				// DeserializeFromLines returns null on any bad line. A partly corrupt main file
				// therefore falls through to the backup instead of loading only some of its
				// values.
				settings = DeserializeFromLines( lines );
			}
			catch( Exception exc )
			{
				Debug.Log( exc );
			}
		}
		if( settings == null )
		{
			file = Configuration.GetLocalApplicationDataFolder( ) + FileAddendum + "settings.bak";
			if( File.Exists( file ) )
			{
				try
				{
					string[] lines = File.ReadAllLines( file );
					settings = DeserializeFromLines( lines );
				}
				catch( Exception exc )
				{
					Debug.Log( exc );
				}
			}
		}

		if( settings == null )
			settings = new GameSettings( );

		// Runs on every path, including the one that falls back to fresh defaults.
		PlanetarySummary.SetGroupTypeIntegers( false );
		// The thresholds are not saved, so they are rebuilt here from the loaded distance. A
		// distance of 12 gives 24 and 12.
		settings.IconGroupingLeaveGroupThreshold = settings.IconGroupingDistance * 2;
		settings.IconGroupingJumpToGroupThreshold = settings.IconGroupingDistance;

		// The profile is resolved before sorting because the saved index counts positions in file
		// order. Example: profiles Zed and Amy with index 0 select Zed, and after sorting Zed sits
		// at position 1. The index is then set to -1 so nothing relies on the stale number. An
		// out-of-range index falls back to the first profile in file order.
		settings.CurrentProfile = null;
		if( settings.CurrentProfileIndex >= 0 && settings.CurrentProfileIndex < settings.PlayerProfiles.Count )
			settings.CurrentProfile = settings.PlayerProfiles[settings.CurrentProfileIndex];
		if( settings.CurrentProfile == null )
			if( settings.PlayerProfiles.Count > 0 )
				settings.CurrentProfile = settings.PlayerProfiles[0];
		settings.CurrentProfileIndex = -1;
		// Sorted with String.CompareTo, which compares by the current culture. This sorted order
		// is the order the profiles are written in on the next save.
		settings.PlayerProfiles.Sort( ( PlayerProfile r1, PlayerProfile r2 ) => { int compare = r1.PlayerName.CompareTo( r2.PlayerName ); return compare; } );

		file = Configuration.GetLocalApplicationDataFolder( ) + FileAddendum + "inputbindings.dat";
		// Unlike settings, the bindings backup is read only when the .dat file is missing, so an
		// existing .dat that fails to parse is not retried from the .bak. Bindings are applied
		// line by line, so one bad line does not discard the others.
		if( File.Exists( file ) )
		{
			try
			{
				string[] lines = File.ReadAllLines( file );
				settings.DeserializeInputBindingsStateFromLines( lines );
			}
			catch( Exception exc )
			{
				Debug.Log( exc );
			}
		}
		else
		{
			file = Configuration.GetLocalApplicationDataFolder( ) + FileAddendum + "inputbindings.bak";
			if( File.Exists( file ) )
			{
				try
				{
					string[] lines = File.ReadAllLines( file );
					settings.DeserializeInputBindingsStateFromLines( lines );
				}
				catch( Exception exc )
				{
					Debug.Log( exc );
				}
			}
		}
		return settings;
	}

	public static GameSettings DeserializeFromLines( string[] Lines )
	{
		// Starts from a fresh GameSettings, so any tag missing from the file keeps its constructor
		// default. That includes a new random LastMapSeed.
		GameSettings settings = new GameSettings( );
		int fromVersion = 0;
		for( int i = 0; i < Lines.Length; i++ )
		{
			try
			{
				string Line = Lines[i];
				// Only Data[1] is used, so anything after a second colon is dropped:
				// "Language:a:b" loads as "a". A line without a colon is skipped.
				string[] Data = Line.Split( ':' );
				if( Data.Length < 2 )
					continue;

				string Tag = Data[0];
				string Value = Data[1];
				// Tags that match no case are ignored, so lines for settings this reader does not
				// know do no harm.
				switch( Tag )
				{
					case "FromVersion":
						// Convert.ToInt32 throws on text that is not numeric. As with every
						// numeric case, the catch at the end of the loop then rejects the whole
						// file.
						fromVersion = Convert.ToInt32( Value );
						break;
					case "DisableSound":
						settings.DisableSound = Configuration.ReadBool( Value );
						break;
					case "DisableMusic":
						settings.DisableMusic = Configuration.ReadBool( Value );
						break;
					case "ShowScoreByDefault":
						settings.ShowScoreByDefault = Configuration.ReadBool( Value );
						break;
					case "AllowEdgePanning":
						settings.AllowEdgePanning = Configuration.ReadBool( Value );
						break;
					case "SubmitHighScoresToSteam":
						settings.SubmitHighScoresToSteam = Configuration.ReadBool(Value);
						break;
					case "CompressSavegames":
						settings.CompressSavegames = Configuration.ReadBool( Value );
						break;
					case "KeepPlayingMusicWhilePaused":
						settings.KeepPlayingMusicWhilePaused = Configuration.ReadBool( Value );
						break;
					case "AutomaticallyCheckForUpdates":
						settings.AutomaticallyCheckForUpdates = Configuration.ReadBool( Value );
						break;
					case "UseTBSFriendlyPause":
						settings.UseTBSFriendlyPause = Configuration.ReadBool( Value );
						break;
					case "RestoreZoomWhenActivatingControlGroup":
						settings.RestoreZoomWhenActivatingControlGroup = Configuration.ReadBool( Value );
						break;
					case "ZoomInHotkeysCenterOnCursor":
						settings.ZoomInHotkeysCenterOnCursor = Configuration.ReadBool( Value );
						break;
					case "SizeWindow":
						settings.SizeWindow = Configuration.ReadBool( Value );
						break;
					case "ReversePanSpeed":
						settings.ReversePanSpeed = Configuration.ReadBool( Value );
						break;
					case "ReverseZoomSpeed":
						settings.ReverseZoomSpeed = Configuration.ReadBool( Value );
						break;
					case "AlwaysShowPlanetNames":
						settings.AlwaysShowPlanetNames = Configuration.ReadBool( Value );
						break;
					case "AlwaysDisplayWormholeNamesTopmost":
						settings.AlwaysDisplayWormholeNamesTopmost = Configuration.ReadBool( Value );
						break;
					case "ShowFirepowerInsteadOfShipCountsInResourceBar":
						settings.ShowStrengthInsteadOfShipCountsInResourceBar = Configuration.ReadBool( Value );
						break;
					case "OmitMarkINumerals":
						settings.OmitMarkINumerals = Configuration.ReadBool( Value );
						break;
					case "ShowIntelSummaryByCursor":
						settings.ShowIntelSummaryByCursor = Configuration.ReadBool( Value );
						break;
					case "HideShipBarsInFarZoom":
						settings.HideShipBarsInFarZoom = Configuration.ReadBool( Value );
						break;
					case "ShowShipRechargeBars":
						settings.ShowShipRechargeBars = Configuration.ReadBool( Value );
						break;
					case "ShowMinimapBoxOnTopOfShipBlips":
						settings.ShowMinimapBoxOnTopOfShipBlips = Configuration.ReadBool( Value );
						break;
					case "LastShowSaveLoadByDate":
						settings.LastShowSaveLoadByDate = Configuration.ReadBool( Value );
						break;
					case "LastHasCloaking":
						settings.LastHasCloaking = Configuration.ReadBool( Value );
						break;
					case "LastHasTeleporting":
						settings.LastHasTeleporting = Configuration.ReadBool( Value );
						break;
					case "LastHasHeavyDefense":
						settings.LastHasHeavyDefense = Configuration.ReadBool( Value );
						break;
					case "LastHasMines":
						settings.LastHasMines = Configuration.ReadBool( Value );
						break;
					case "LastHasParasites":
						settings.LastHasParasites = Configuration.ReadBool( Value );
						break;
					case "LastHasStarships":
						settings.LastHasStarships = Configuration.ReadBool( Value );
						break;
					case "LastHasTurrets":
						settings.LastHasTurrets = Configuration.ReadBool( Value );
						break;
					case "LastHasTractorBeams":
						settings.LastHasTractorBeams = Configuration.ReadBool( Value );
						break;
					case "LastHasCoreShieldGenerators":
						settings.LastHasCoreShieldGenerators = Configuration.ReadBool( Value );
						break;
					case "LastHasSwallowers":
						settings.LastHasSwallowers = Configuration.ReadBool( Value );
						break;
					case "LastHasFastDrones":
						settings.LastHasFastDrones = Configuration.ReadBool( Value );
						break;
					case "LastHasDireGuardianLairs":
						settings.LastHasDireGuardianLairs = Configuration.ReadBool( Value );
						break;
					case "LastEnableCheats":
						settings.LastEnableCheats = Configuration.ReadBool( Value );
						break;
					case "LastShowsNonScoutedWormholeLinks":
						settings.LastShowsNonScoutedWormholeLinks = Configuration.ReadBool( Value );
						break;
					case "KeepAutosaves":
						settings.KeepAutosaves = Configuration.ReadBool( Value );
						break;
					case "DisableNewTitleScreen":
						settings.DisableNewTitleScreen = Configuration.ReadBool( Value );
						break;
					case "DisableStarfields":
						settings.DisableStarfields = Configuration.ReadBool( Value );
						break;
					case "DisableNebulae":
						settings.DisableNebulae = Configuration.ReadBool( Value );
						break;
					case "DisablePlanetDisplay":
						settings.DisablePlanetDisplay = Configuration.ReadBool( Value );
						break;
					case "DisableJunkRockDisplay":
						settings.DisableJunkRockDisplay = Configuration.ReadBool( Value );
						break;
					case "HideShots":
						settings.HideShots = Configuration.ReadBool( Value );
						break;
					case "HideExplosions":
						settings.HideExplosions = Configuration.ReadBool( Value );
						break;
					case "DisableDamagedShipSmoke":
						settings.DisableDamagedShipSmoke = Configuration.ReadBool( Value );
						break;
					case "DisableBoostLines":
						settings.DisableBoostLines = Configuration.ReadBool( Value );
						break;
					case "DisableForceFieldRotation":
						settings.DisableForceFieldRotation = Configuration.ReadBool( Value );
						break;
					case "SkipBatchNetworkSending":
						settings.SkipBatchNetworkSending = Configuration.ReadBool( Value );
						break;
					case "SuppressMidgameMemoryTrimming":
						settings.SuppressMidgameMemoryTrimming = Configuration.ReadBool( Value );
						break;
					case "IsFullscreen":
						settings.IsFullscreen = Configuration.ReadBool( Value );
						break;
					case "UseVSync2":
						settings.UseVSync = Configuration.ReadBool( Value );
						break;
					case "ShowFPSInChatLog":
						settings.ShowFPSInChatLog = Configuration.ReadBool( Value );
						break;
					case "PreloadAllImages":
						settings.PreloadAllImages = Configuration.ReadBool( Value );
						break;
					case "ReduceVisualStimulation":
						settings.ReduceVisualStimulation = Configuration.ReadBool( Value );
						break;
					case "DisableHoldShiftToMultiPlace":
						settings.DisableHoldShiftToMultiPlace = Configuration.ReadBool( Value );
						break;
					case "TreatLeftAndRightModifiersAsSeparateKeys":
						settings.TreatLeftAndRightModifiersAsSeparateKeys = Configuration.ReadBool( Value );
						break;
					case "DisableDangerousEventAutoPause":
						settings.DisableDangerousEventAutoPause = Configuration.ReadBool( Value );
						break;
					case "EnableAdvancedLogging":
						settings.EnableAdvancedLogging = Configuration.ReadBool( Value );
						break;
					case "EnableReinforcementLogging":
						settings.EnableReinforcementLogging = Configuration.ReadBool( Value );
						break;
					case "EnableEdgeScrollingDebugging":
						settings.EnableEdgeScrollingDebugging = Configuration.ReadBool( Value );
						break;
					case "DisableGravWellDisplay":
						settings.DisableGravWellDisplay = Configuration.ReadBool( Value );
						break;
					case "DisablePauseOnLostFocus":
						settings.DisablePauseOnLostFocus = Configuration.ReadBool( Value );
						break;
					case "ShowBuildMenuForModularShipsInsteadOfShipDesignButton":
						settings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton = Configuration.ReadBool( Value );
						break;
					case "WindowWidth":
						settings.WindowWidth = Convert.ToInt32( Value );
						break;
					case "WindowHeight":
						settings.WindowHeight = Convert.ToInt32( Value );
						break;
					case "IconGroupingDistance":
						settings.IconGroupingDistance = Convert.ToInt32( Value );
						break;
					case "CurrentProfileIndex":
						settings.CurrentProfileIndex = Convert.ToInt32( Value );
						break;
					case "LastMapSeed":
						settings.LastMapSeed = Convert.ToInt32( Value );
						break;
					case "LastNumberOfPlanets":
						settings.LastNumberOfPlanets = Convert.ToInt32( Value );
						break;
					case "LastAutoAIProgressAmount":
						settings.LastAutoAIProgressAmount = Convert.ToInt32( Value );
						break;
					case "LastAutoAIProgressMinutes":
						settings.LastAutoAIProgressMinutes = Convert.ToInt32( Value );
						break;
					case "AutosaveInterval":
						settings.AutosaveInterval = Convert.ToInt32( Value );
						break;
					case "NetworkPort":
						settings.NetworkPort = Convert.ToInt32( Value );
						break;
					case "MaximumTransmissionUnit":
						settings.MaximumTransmissionUnit = Convert.ToInt32( Value );
						break;
					case "masterSoundVolume2":
						// Assigned through MasterSoundVolume, so the multiplier and every
						// non-music Effective value are refreshed.
						settings.MasterSoundVolume = Convert.ToInt32( Value );
						break;
					case "weaponVolume":
						settings.WeaponVolume = Convert.ToInt32( Value );
						break;
					case "explosionVolume":
						settings.ExplosionVolume = Convert.ToInt32( Value );
						break;
					case "voiceVolume":
						settings.VoiceVolume = Convert.ToInt32( Value );
						break;
					case "interfaceVolume":
						settings.InterfaceVolume = Convert.ToInt32( Value );
						break;
					case "shipSoundsVolume":
						settings.ShipSoundsVolume = Convert.ToInt32( Value );
						break;
					case "alertsVolume":
						settings.AlertsVolume = Convert.ToInt32( Value );
						break;
					case "musicVolume":
						settings.MusicVolume = Convert.ToInt32( Value );
						break;
					case "LastAI1Difficulty":
						settings.LastAI1Difficulty = Convert.ToInt32( Value );
						break;
					case "LastAI1Handicap":
						settings.LastAI1Handicap = Convert.ToInt32( Value );
						break;
					case "LastAI2Difficulty":
						settings.LastAI2Difficulty = Convert.ToInt32( Value );
						break;
					case "LastAI2Handicap":
						settings.LastAI2Handicap = Convert.ToInt32( Value );
						break;
					case "ZoomIncrements":
						settings.ZoomIncrements = Convert.ToInt32( Value );
						break;
					case "ZoomSpeedNew":
						settings.MouseWheelZoomSpeed = Convert.ToInt32( Value );
						break;
					case "KeyboardZoomSpeed":
						settings.KeyboardZoomSpeed = Convert.ToInt32( Value );
						break;
					case "PanLevel":
						settings.PanLevel = Convert.ToInt32( Value );
						break;
					case "ShowIconsAt":
						settings.ShowIconsAt = Convert.ToInt32( Value );
						break;
					case "NebulaDetail":
						settings.NebulaDetail = Convert.ToInt32( Value );
						// Migration: a file whose FromVersion is below 6022, or that has no
						// FromVersion line and so keeps 0, has a NebulaDetail of 100 changed to
						// 60. All other values pass through unchanged.
						if( ( fromVersion < 6022 ) && ( settings.NebulaDetail == 100 ) )
							settings.NebulaDetail = 60;
						break;
					case "MinimapSize":
						settings.MinimapSize = Convert.ToInt32( Value );
						break;
					case "ShowVersionWarning":
						settings.ShowVersionWarning = Convert.ToInt32( Value );
						break;
					case "FullscreenWidth":
						settings.FullscreenWidth = Convert.ToInt32( Value );
						break;
					case "FullscreenHeight":
						settings.FullscreenHeight = Convert.ToInt32( Value );
						break;
					case "FullscreenPreferredRefreshRate":
						settings.FullscreenPreferredRefreshRate = Convert.ToInt32( Value );
						break;
					case "nebulaAlpha":
						settings.NebulaAlpha = Convert.ToInt32( Value );
						break;
					case "MaxLoadingThreads":
						settings.MaxLoadingThreads = Convert.ToInt32( Value );
						break;
					case "LastManualServerIP":
						settings.LastManualServerIP = Value;
						break;
					case "Language":
						settings.Language = Value;
						break;
					case "LastFoundAIWarVersion":
						settings.LastFoundAIWarVersion = Value;
						break;
					case "LastFoundBetaVersion":
						settings.LastFoundBetaVersion = Value;
						break;
					case "LastFoundZenithVersion":
						settings.LastFoundZenithVersion = Value;
						break;
					case "UpdateCheckFilenameWithoutExtension":
						settings.UpdateCheckFilenameWithoutExtension = Value;
						// Accepts only letters and digits. A single other character, such as '.'
						// or '/', replaces the whole value with the default. Char.IsLetterOrDigit
						// also counts non-ASCII letters as valid.
						for (int j = 0; j < settings.UpdateCheckFilenameWithoutExtension.Length; j++)
						{
							char ch = settings.UpdateCheckFilenameWithoutExtension[j];
							if (!Char.IsLetterOrDigit(ch))
							{
								settings.UpdateCheckFilenameWithoutExtension = Default_UpdateCheckFilenameWithoutExtension;
								break;
							}//if(!Char.IsLetterOrDigit(ch))
						}//for (int j = 0; j < settings.UpdateCheckFilenameWithoutExtension.Length; j++)
						break;
					case "LastFowType":
						// Casting an int to an enum does not validate it, so an undefined number
						// is stored as it is rather than rejecting the file.
						settings.LastFowType = (FogOfWarType)Convert.ToInt32( Value );
						break;
					case "LastShipDifficulty":
						settings.LastShipDifficulty = (ShipDifficulty)Convert.ToInt32( Value );
						break;
					case "LastCombatStyle":
						settings.LastCombatStyle = (CombatStyle)Convert.ToInt32( Value );
						break;
					case "LastUnitCapScaleType":
						settings.LastUnitCapScaleType = (UnitCapScaleType)Convert.ToInt32( Value );
						break;
					case "LastPerformanceMode":
						settings.LastPerformanceMode = (PerformanceMode)Convert.ToInt32( Value );
						break;
					case "LastMapStyle":
						settings.LastMapStyle = (MapStyle)Convert.ToInt32( Value );
						break;
					case "LastCampaignType":
						// Has its own try block, so an unreadable campaign type leaves the default
						// Conquest instead of making the whole file fail.
						try
						{
							settings.LastCampaignType = (CampaignType)Convert.ToInt32(Value);
						}
						catch { }
						break;
					case "LastGalaxyDisplay":
						settings.LastGalaxyDisplay = (GalaxyDisplayMode)Convert.ToInt32( Value );
						break;
					case "LastGalaxyFilter3":
						settings.LastGalaxyFilter = (GalaxyDisplayFilter)Convert.ToInt32( Value );
						break;
					case "LastAI1Type":
						// Clear removes the Random_Easier entry the constructor added before the
						// saved list is appended.
						settings.LastAI1Type.Clear();
						string[] chunkLastAI1Type = Value.Split( ',' );
						for( int x = 0; x < chunkLastAI1Type.Length; x++ )
						{
							settings.LastAI1Type.Add( (AIType)Convert.ToInt32( chunkLastAI1Type[x] ) );
						}
						break;
					case "LastAI2Type":
						settings.LastAI2Type.Clear();
						string[] chunkLastAI2Type = Value.Split( ',' );
						for( int x = 0; x < chunkLastAI2Type.Length; x++ )
						{
							settings.LastAI2Type.Add((AIType)Convert.ToInt32( chunkLastAI2Type[x] ) );
						}
						break;
					case "NetworkSyncSize":
						settings.NetworkSyncSize = (NetworkSyncSize)Convert.ToInt32(Value);
						break;
					case "LastAI1Color":
						settings.LastAI1Color = ColorMath.DeserializeFromInt( Convert.ToInt32( Value ) );
						break;
					case "LastAI2Color":
						settings.LastAI2Color = ColorMath.DeserializeFromInt( Convert.ToInt32( Value ) );
						break;
					case "ExpansionsDisabled":
						// An empty value means no flags were saved, and the constructor already
						// left them all false. Each listed index sets one flag.
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] chunksExpansionsDisabled = Value.Split( ',' );
						foreach( string c in chunksExpansionsDisabled )
						{
							settings.ExpansionsDisabled[Convert.ToInt32( c )] = true;
						}
						break;
					case "LastAIMods":
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] chunksLastAIMods = Value.Split( ',' );
						foreach( string chunk in chunksLastAIMods )
						{
							settings.LastAIMods[Convert.ToInt32( chunk )] = true;
						}
						break;
					case "LastFirstAIPlayerPlots":
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] chunkLastFirstAIPlayerPlots = Value.Split( ',' );
						// All switch sections share one scope. The LastSecondAIPlayerPlots case
						// reuses this version variable, so moving or deleting this case means
						// moving the declaration too.
						int version = 1;
						if( chunkLastFirstAIPlayerPlots[0] == "version2" )
							version = 2;
						if( version == 2 )
						{
							// Pairs start after the marker at chunk 1. The c + 1 bound skips a
							// trailing index that has no value. Example: "version2,3,2,5,1" sets
							// [3] = 2 and [5] = 1.
							for( int c = 1; c + 1 < chunkLastFirstAIPlayerPlots.Length; c += 2 )
							{
								int index = Convert.ToInt32( chunkLastFirstAIPlayerPlots[c] );
								int value = Convert.ToInt32( chunkLastFirstAIPlayerPlots[c + 1] );
								// An index at or beyond the array length throws, and the
								// catch below then rejects the entire file.
								settings.LastFirstAIPlayerPlots[index] = value;
							}
						}
						else
						{
							// Version 1 lists bare indices. Each named plot gets the
							// DefaultIntensity from AIPlotData.Dictionary, so a value of "2,4"
							// sets plots 2 and 4 to their defaults.
							foreach( string c in chunkLastFirstAIPlayerPlots )
							{
								int index = Convert.ToInt32( c );
								settings.LastFirstAIPlayerPlots[index] = AIPlotData.Dictionary[index].DefaultIntensity;
							}
						}
						break;
					case "LastSecondAIPlayerPlots":
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] chunkLastSecondAIPlayerPlots = Value.Split( ',' );
						// Reuses the variable declared in the previous case and sets it back to 1
						// before testing for the marker.
						version = 1;
						if( chunkLastSecondAIPlayerPlots[0] == "version2" )
							version = 2;
						if( version == 2 )
						{
							for( int c = 1; c + 1 < chunkLastSecondAIPlayerPlots.Length; c += 2 )
							{
								int index = Convert.ToInt32( chunkLastSecondAIPlayerPlots[c] );
								int value = Convert.ToInt32( chunkLastSecondAIPlayerPlots[c + 1] );
								settings.LastSecondAIPlayerPlots[index] = value;
							}
						}
						else
						{
							foreach( string c in chunkLastSecondAIPlayerPlots )
							{
								int index = Convert.ToInt32( c );
								settings.LastSecondAIPlayerPlots[index] = AIPlotData.Dictionary[index].DefaultIntensity;
							}
						}
						break;
					case "LastAIMinorFactions":
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] chunkLastAIMinorFactions = Value.Split( ',' );
						int minorVersion = 1;
						if( chunkLastAIMinorFactions[0] == "version2" )
							minorVersion = 2;
						if( minorVersion == 2 )
						{
							// Same pair layout as the plot lists. Because the writer keeps zeros
							// here, loading a saved all-zero array writes zero back into every
							// index.
							for( int c = 1; c + 1 < chunkLastAIMinorFactions.Length; c += 2 )
							{
								int index = Convert.ToInt32( chunkLastAIMinorFactions[c] );
								int value = Convert.ToInt32( chunkLastAIMinorFactions[c + 1] );
								settings.LastAIMinorFactions[index] = value;
							}
						}
						else
						{
							foreach( string c in chunkLastAIMinorFactions )
							{
								int index = Convert.ToInt32( c );
								// Version 1 entries take their intensity from AIMinorFactionData
								// rather than AIPlotData.
								settings.LastAIMinorFactions[index] = AIMinorFactionData.Dictionary[index].DefaultIntensity;
							}
						}
						break;
					case "ConstructionTemplates":
						// A value over 50000 characters is skipped, which leaves the list empty
						// rather than rejecting the file. Otherwise each '|' piece becomes one
						// template, and a repeated tag line adds to the list rather than replacing
						// it.
						if( Value.Length > 50000 )
							break;
						string[] mainChunk = Value.Split( '|' );
						if( Value.Trim().Length > 0 )
							foreach( string constructionPart in mainChunk )
							{
								settings.ConstructionTemplates.Add( ConstructionTemplate.ReadFromStateString( constructionPart ) );
							}
						break;
					case "PlayerProfiles":
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] mainProfileChunk = Value.Split( '|' );
						foreach( string piece in mainProfileChunk )
						{
							// Each '|' piece is parsed by PlayerProfile.DeserializeFromString and
							// appended. An exception from that parse rejects the whole file.
							settings.PlayerProfiles.Add( PlayerProfile.DeserializeFromString( piece ) );
						}
						break;
					case "LicenseKey":
						settings.LicenseKey = Compressor.DecompressStringGZip(Value,false);
						break;
					case "ExpansionLicenseKeys":
						if( Value.Trim().Length <= 0 )
							break;
						//else
						string[] baseKeyChunk = Value.Split( '|' );
						foreach( string piece in baseKeyChunk )
						{
							string[] pieceChunk = piece.Split( ',' );
							// Each piece is "index,compressedKey". The index must be below 7, and
							// a piece without a comma throws on pieceChunk[1], rejecting the file.
							settings.ExpansionLicenseKeys[Convert.ToInt32( pieceChunk[0] )] = Compressor.DecompressStringGZip(pieceChunk[1],false);
						}
						break;
				}
			}
			catch( Exception exc )
			{
				// An exception on any line is logged and returns null, discarding every value read
				// so far. LoadFromDisk treats null as a failed file.
				MainCameraLogic.Instance.LogWritten( "GS1: " + exc.ToString(), exc.StackTrace, LogType.Error, exc );
				return null;
			}
		}
		return settings;
	}

	private void WriteInputBindingsStateToStringBuilder( StringBuilder Builder )
	{
		// Writes one "KeyBinding:" line per dictionary entry: the KeyBind name, then five KeyCode
		// names joined by '|', in the order key, first modifier, second modifier, mouse, joystick.
		// A null binding writes KeyCode.None five times, so the line still has six fields. Names
		// rather than numbers are stored.
		foreach( KeyValuePair<KeyBind, InputBindings.InputKeyBinding> kvp in Bindings.Bindings )
		{
			Builder.Append( "KeyBinding:" );
			Builder.Append( kvp.Key.ToString() );
			if( kvp.Value != null )
			{
				Builder.Append( "|" ).Append( kvp.Value.KeyboardKey.ToString() );
				Builder.Append( "|" ).Append( kvp.Value.KeyboardModifierKey1.ToString() );
				Builder.Append( "|" ).Append( kvp.Value.KeyboardModifierKey2.ToString() );
				Builder.Append( "|" ).Append( kvp.Value.MouseKey.ToString() );
				Builder.Append( "|" ).Append( kvp.Value.JoystickKey.ToString() );
			}
			else
			{
				Builder.Append( "|" ).Append( KeyCode.None.ToString() );
				Builder.Append( "|" ).Append( KeyCode.None.ToString() );
				Builder.Append( "|" ).Append( KeyCode.None.ToString() );
				Builder.Append( "|" ).Append( KeyCode.None.ToString() );
				Builder.Append( "|" ).Append( KeyCode.None.ToString() );
			}
			Builder.AppendLine();
		}
	}

	private void DeserializeInputBindingsStateFromLines( string[] Lines )
	{
		for( int i = 0; i < Lines.Length; i++ )
		{
			try
			{
				string Line = Lines[i];
				string[] Data = Line.Split( ':' );
				// A line with no colon throws on Data[1]. That is caught below, logged with the
				// IB1 prefix, and the loop moves on to the next line.
				string Tag = Data[0], Value = Data[1];
				switch( Tag )
				{
					case "KeyBinding":
						// Fields are read by position in the writer's order. Enum.Parse is
						// case-sensitive here and also accepts numeric text. An unknown name or a
						// line with fewer than six fields is dropped silently by the inner catch,
						// so that binding is not reassigned.
						try
						{
							string[] keyChunks = Value.Split( '|' );
							KeyBind whichKeyBind = (KeyBind)Enum.Parse( typeof( KeyBind ), keyChunks[0] );
							KeyCode key = (KeyCode)Enum.Parse( typeof( KeyCode ), keyChunks[1] );
							KeyCode controlModifier = (KeyCode)Enum.Parse( typeof( KeyCode ), keyChunks[2] );
							KeyCode altModifier = (KeyCode)Enum.Parse( typeof( KeyCode ), keyChunks[3] );
							KeyCode mouseKey = (KeyCode)Enum.Parse( typeof( KeyCode ), keyChunks[4] );
							KeyCode joystickKey = (KeyCode)Enum.Parse( typeof( KeyCode ), keyChunks[5] );
							Bindings.ReassignBinding( whichKeyBind, key, controlModifier, altModifier, mouseKey, joystickKey );
						}
						catch
						{ }
						break;
				}
			}
			catch( Exception exc )
			{
				MainCameraLogic.Instance.LogWritten( "IB1: " + exc.ToString(), exc.StackTrace, LogType.Error, exc );
			}
		}
	}
}
