/*
 * Builds one data record per minor faction value and fills two collections: Dictionary, an array
 * indexed by the enum value, and List, sorted by expansion and then by type. From List it derives
 * WorkingList, which keeps only factions whose expansion is available and is also switched on in
 * the current game options. Each record takes its expansion, intensity limits and map-gen flag
 * from a per-type switch, and its name and description from the language table. Instance methods
 * pass per-second logic, whole-game clearing, multiplayer state transfer and alert checks to a
 * per-faction singleton handler. Initialize must run before FillWorkingList, which reads List.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>Data about a given AI minor faction. Minor factions, such as pirates, exist outside of civilized factions and have unique AI methods that are used to accomplish their goals.</summary>
public class AIMinorFactionData
{
	#region Fields

	#region Instance
	/// <summary>Name of minor faction.</summary>
	public string Name = "";
	/// <summary>Description of minor faction.</summary>
	public string Description = "";
	/// <summary>Minor faction this data pertains to.</summary>
	public AIMinorFaction Type = AIMinorFaction.Length;
	/// <summary>The expansion this minor faction is a part of (none if main game).</summary>
	public Expansion AssociatedExpansion = Expansion.None;
	/// <summary>True if this faction supports special logic during map gen.</summary>
	public bool ImpactsMapGen = false;
	/// <summary>The maximum intensity level for this minor faction (if more than 1, there will be textual description for selected intensity).</summary>
	public int MaximumIntensity = 1;
	/// <summary>The default intensity level for this minor faction.</summary>
	public int DefaultIntensity = 1;
	#endregion

	#region Static
	/// <summary>Data per minor faction ordered by type (because of missing factions data may not be in enum type order).</summary>
	public static AIMinorFactionData[] Dictionary = new AIMinorFactionData[(int)AIMinorFaction.Length];
	/// <summary>List of minor faction data ordered by expansion and then type.</summary>
	public static List<AIMinorFactionData> List = new List<AIMinorFactionData>();
	/// <summary>List of minor factions whose activation state are based on DLC having been activated (isn't just a list of minor factions).</summary>
	public static List<AIMinorFactionData> WorkingList = new List<AIMinorFactionData>();
	/// <summary>Only initialize once.</summary>
	private static bool HasInitialized = false;
	#endregion
	#endregion

	#region Static methods
	/// <summary>Build dictionarie and list with all minor factions.</summary>
	public static void Initialize()
	{
		// Without this guard a second call would add a second copy of every faction to List, while
		// Dictionary would only have its slots overwritten.
		if(HasInitialized == true)//have already loaded from database
			return;
		HasInitialized = true;

		AIMinorFactionData d;
		// Length serves both as the loop bound and as the array size. Any enum value below
		// HumanMarauders would get no record and leave a null slot in Dictionary.
		for (AIMinorFaction m = AIMinorFaction.HumanMarauders;m < AIMinorFaction.Length;m++) {
			d = new AIMinorFactionData( m );
			AIMinorFactionData.List.Add( d );
			Dictionary[(int)m] = d;
		}
		
		// List is filled in enum order, so this sort regroups it by expansion while keeping enum
		// order inside each expansion.
		SortListOfMinorFactions(List);
	}

	private static void SortListOfMinorFactions(List<AIMinorFactionData> ListToSort)
	{
		// Type breaks ties between factions of the same expansion. Every record has a distinct
		// Type, so no two records compare equal, and the result does not depend on whether
		// List.Sort is stable.
		ListToSort.Sort( delegate ( AIMinorFactionData s1, AIMinorFactionData s2 ) {
			int c = s1.AssociatedExpansion.CompareTo( s2.AssociatedExpansion );
			if ( c != 0 )
				return c;
			return s1.Type.CompareTo( s2.Type );
		} );
	}

	/// <summary>Fill the working list sorted based off DLC activation information.</summary>
	public static void FillWorkingList()
	{
		// Cleared first so the list can be rebuilt whenever the options change. Without the clear,
		// each call would append duplicates.
		WorkingList.Clear();
		foreach(AIMinorFactionData d in AIMinorFactionData.List) {
			//make sure faction is turned on in game
			if(d.IsEnabled==false) {
				// A faction must pass two separate checks. IsEnabled asks whether the expansion is
				// available or on trial. The options check below asks whether the expansion is
				// turned on for this game.
				continue;
			} else {
				//if faction is part of an expansion, check to see if that expansion is enabled in the game options
				if(d.AssociatedExpansion!=Expansion.None) {
					// EnabledExpansions is indexed by the expansion's integer value. Base-game
					// factions (Expansion.None) skip this check and are always kept once IsEnabled
					// passes.
					if(!Game.Instance.Options.EnabledExpansions[(int)d.AssociatedExpansion]) {
						continue;
					}
				}
			}
			// Records are shared with List and Dictionary, not copied, so WorkingList holds the
			// same instances.
			AIMinorFactionData.WorkingList.Add( d );
		}

		// WorkingList is a filtered pass over an already sorted List, so after this sort it keeps
		// the same expansion-then-type order.
		SortListOfMinorFactions(WorkingList);
	}
	#endregion
	#region Instance methods
	/// <summary>Constructor.</summary>
	/// <param name="Type">Minor faction this data is a container for.</param>
	public AIMinorFactionData( AIMinorFaction Type )
	{
		this.Type = Type;
		// Cases set only the fields they name. Anything they leave out keeps the field
		// initializers: expansion None, MaximumIntensity 1, DefaultIntensity 1 and ImpactsMapGen
		// false. For example, ZenithTraders ends with ZenithRemnant, a maximum of 1 and a default
		// of 1. A type with no case keeps all of these defaults.
		switch ( this.Type ) {
			case AIMinorFaction.HumanMarauders:
				this.AssociatedExpansion = Expansion.None;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.HumanResistanceFighters:
				this.AssociatedExpansion = Expansion.None;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.HumanColonyRebellions:
				this.AssociatedExpansion = Expansion.None;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.ZenithTraders:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				break;
			case AIMinorFaction.ZenithMiners:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.ZenithDysonSphere:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.ZenithDevourer:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				break;
			// BrokenGolemsEasy and BrokenGolemsModerate keep the single intensity level, while
			// BrokenGolemsHard gets 10 levels. BotnetGolem and Spirecraft follow the same pattern.
			case AIMinorFaction.BrokenGolemsEasy:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				break;
			case AIMinorFaction.BrokenGolemsModerate:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				break;
			case AIMinorFaction.BrokenGolemsHard:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.BotnetGolemEasy:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				break;
			case AIMinorFaction.BotnetGolemModerate:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				break;
			case AIMinorFaction.BotnetGolemHard:
				this.AssociatedExpansion = Expansion.ZenithRemnant;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.NeinzulRocketryCorps:
				this.AssociatedExpansion = Expansion.ChildrenOfNeinzul;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.NeinzulPreservationWardens:
				this.AssociatedExpansion = Expansion.ChildrenOfNeinzul;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.NeinzulRoamingEnclaves:
				this.AssociatedExpansion = Expansion.ChildrenOfNeinzul;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.FallenSpire:
				this.AssociatedExpansion = Expansion.LightOfTheSpire;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.SpireCivilianLeaders:
				this.AssociatedExpansion = Expansion.LightOfTheSpire;
				break;
			case AIMinorFaction.SpirecraftEasy:
				this.AssociatedExpansion = Expansion.LightOfTheSpire;
				break;
			case AIMinorFaction.SpirecraftModerate:
				this.AssociatedExpansion = Expansion.LightOfTheSpire;
				break;
			case AIMinorFaction.SpirecraftHard:
				this.AssociatedExpansion = Expansion.LightOfTheSpire;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.DarkSpire:
				this.AssociatedExpansion = Expansion.AncientShadows;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.ChampionAltProgress:
				this.AssociatedExpansion = Expansion.AncientShadows;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				// This case and NomadPlanets are the only ones that set ImpactsMapGen.
				this.ImpactsMapGen = true;
				break;
			case AIMinorFaction.ChampionNemesis:
				this.AssociatedExpansion = Expansion.AncientShadows;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				break;
			case AIMinorFaction.ShowdownDevices:
				this.AssociatedExpansion = Expansion.Vengeance;
				// These explicit values of 1 match the field defaults, so the faction offers only
				// one intensity level.
				this.MaximumIntensity = 1;
				this.DefaultIntensity = 1;
				break;
			case AIMinorFaction.NomadPlanets:
				this.AssociatedExpansion = Expansion.DestroyerOfWorlds;
				this.MaximumIntensity = 10;
				this.DefaultIntensity = 4;
				this.ImpactsMapGen = true;
				break;
			case AIMinorFaction.ExodianBlade:
				this.AssociatedExpansion = Expansion.DestroyerOfWorlds;
				this.MaximumIntensity = 1;
				this.DefaultIntensity = 1;
				break;
		}
		
		//try to get the min faction name from the language file, if it cannot be found use the minor faction enum ToString result instead
		if ( Language.CurrentMinorFactions.Contains( this.Type.ToString() ) ) {
			// The lookup key is the enum member's name, for example "DarkSpire".
			this.Name = Language.CurrentMinorFactions.GetValue( this.Type.ToString() );
		} else {
			// A missing translation shows up as the enum name followed by an asterisk, for example
			// "ZenithTraders*". Concatenating the enum with a string uses its ToString name.
			this.Name = this.Type + "*";
		}
		//try to get the min faction description from the language file, if it cannot be found use the name instead
		if ( Language.CurrentMinorFactions.Contains( this.Type + "_Desc" ) ) {
			// The description key is the enum name plus "_Desc", for example "NomadPlanets_Desc".
			this.Description = Language.CurrentMinorFactions.GetValue( this.Type + "_Desc" );
		} else {
			// This falls back to Name, which may itself be the asterisk fallback when neither key
			// exists.
			this.Description = this.Name;
		}


	}
	/// <summary>Is minor faction is enabled, that is not the expansion for it has been turned off (in game)?</summary>
	public bool IsEnabled {
		get {
			if ( this.AssociatedExpansion != Expansion.None ) {
				// Base-game factions are always enabled. An expansion faction is enabled only when
				// its status is Available or TrialOnly, and any other status disables it. This
				// property does not read the per-game EnabledExpansions option that
				// FillWorkingList also checks.
				ExpansionsStatus status = Game.GetExpansionStatus( this.AssociatedExpansion );
				if ( status == ExpansionsStatus.Available || status == ExpansionsStatus.TrialOnly )
					return true;
				else
					return false;
			} else {
				return true;
			}
		}
	}

	/// <summary>Perform logic with current state (now) for this minor faction.</summary>
	public void PerformPerGameSecondLogic()
	{
		// Only ten types have a handler here: FallenSpire, BrokenGolemsHard, BotnetGolemHard,
		// SpirecraftHard, DarkSpire, NeinzulRoamingEnclaves, ShowdownDevices, NomadPlanets,
		// ExodianBlade and ChampionNemesis. For every other type this does nothing. The golem and
		// spirecraft handlers are reached only through their Hard records, so Easy and Moderate
		// records route nothing.
		switch ( this.Type ) {
			case AIMinorFaction.FallenSpire:
				SpecialLogic_FallenSpire.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.BrokenGolemsHard:
				MinorFactionLogic_BrokenGolems.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.BotnetGolemHard:
				MinorFactionLogic_BotnetGolem.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.SpirecraftHard:
				MinorFactionLogic_Spirecraft.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.DarkSpire:
				MinorFactionLogic_DarkSpire.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.NeinzulRoamingEnclaves:
				MinorFactionLogic_RoamingEnclaves.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.ShowdownDevices:
				MinorFactionLogic_ShowdownDevices.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.NomadPlanets:
				MinorFactionLogic_NomadPlanets.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.ExodianBlade:
				MinorFactionLogic_ExodianBlade.Instance.PerformPerGameSecondMainThreadLogic();
				break;
			case AIMinorFaction.ChampionNemesis:
				MinorFactionLogic_AltChampNemesis.Instance.PerformPerGameSecondMainThreadLogic();
				break;
		}
	}
	/// <summary>Perform logic to clear entire game state for this minor faction.</summary>
	public void PerformClearEntireGameLogic()
	{
		// Uses the same ten types and handlers as the per-second dispatch. A new faction with its
		// own logic needs a matching case in all five switches of this class, or its state would
		// tick but never clear, serialize or raise alerts.
		switch ( this.Type ) {
			case AIMinorFaction.FallenSpire:
				SpecialLogic_FallenSpire.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.BrokenGolemsHard:
				MinorFactionLogic_BrokenGolems.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.BotnetGolemHard:
				MinorFactionLogic_BotnetGolem.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.SpirecraftHard:
				MinorFactionLogic_Spirecraft.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.DarkSpire:
				MinorFactionLogic_DarkSpire.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.NeinzulRoamingEnclaves:
				MinorFactionLogic_RoamingEnclaves.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.ShowdownDevices:
				MinorFactionLogic_ShowdownDevices.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.NomadPlanets:
				MinorFactionLogic_NomadPlanets.Instance.PerformClearEntireGameLogic();
				break;
			case AIMinorFaction.ExodianBlade:
				MinorFactionLogic_ExodianBlade.Instance.PerformClearEntireGameLogic();
				break;
            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.PerformClearEntireGameLogic();
                break;
        }
    }
	/// <summary>Serailize script result to StringBuilder for handoff to client to perform CLIENT side script during MULTIPLAYER game.</summary>
	public bool SerializeStateToStringBuilder( StringBuilder Builder, bool AddLeadingDelimiter )
	{
		// Each record written here has the form: optional '@', then "MinorFactionState|", the
		// integer type, '|', and finally the handler's own payload. For a type whose value is N,
		// with AddLeadingDelimiter true, the builder gains "@MinorFactionState|N|" followed by the
		// payload.
		switch ( this.Type ) {
			case AIMinorFaction.FallenSpire:
				// The caller decides whether a '@' separator goes before this record. That lets
				// several faction states share one builder.
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				SpecialLogic_FallenSpire.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.BrokenGolemsHard:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_BrokenGolems.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.BotnetGolemHard:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_BotnetGolem.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.SpirecraftHard:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_Spirecraft.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.DarkSpire:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_DarkSpire.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.NeinzulRoamingEnclaves:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_RoamingEnclaves.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.ShowdownDevices:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_ShowdownDevices.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.NomadPlanets:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_NomadPlanets.Instance.SerializeStateToStringBuilder( Builder );
				return true;
			case AIMinorFaction.ExodianBlade:
				if ( AddLeadingDelimiter )
					Builder.Append( '@' );
				Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
				MinorFactionLogic_ExodianBlade.Instance.SerializeStateToStringBuilder( Builder );
				return true;
            case AIMinorFaction.ChampionNemesis:
                if ( AddLeadingDelimiter )
                    Builder.Append( '@' );
                Builder.Append( "MinorFactionState|" ).Append( (int)this.Type ).Append( '|' );
                MinorFactionLogic_AltChampNemesis.Instance.SerializeStateToStringBuilder( Builder );
                return true;
        }
		// Types without a handler leave the builder untouched and return false. The caller can use
		// this to know that nothing was written, including no separator.
		return false;
	}

	/// <summary>For client deserializes server state.</summary>
	public void ReadStateFromString( string Data )
	{
		// Data is passed to the handler as received. The prefix that SerializeStateToStringBuilder
		// writes is not parsed here, so any stripping of it happens before this call. Types
		// without a handler ignore the data.
		switch ( this.Type ) {
			case AIMinorFaction.FallenSpire:
				SpecialLogic_FallenSpire.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.BrokenGolemsHard:
				MinorFactionLogic_BrokenGolems.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.BotnetGolemHard:
				MinorFactionLogic_BotnetGolem.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.SpirecraftHard:
				MinorFactionLogic_Spirecraft.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.DarkSpire:
				MinorFactionLogic_DarkSpire.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.NeinzulRoamingEnclaves:
				MinorFactionLogic_RoamingEnclaves.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.ShowdownDevices:
				MinorFactionLogic_ShowdownDevices.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.NomadPlanets:
				MinorFactionLogic_NomadPlanets.Instance.ReadStateFromString( Data );
				break;
			case AIMinorFaction.ExodianBlade:
				MinorFactionLogic_ExodianBlade.Instance.ReadStateFromString( Data );
				break;
            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.ReadStateFromString( Data );
                break;
        }
    }

	/// <summary>Check for alerts that need to be added.</summary>
	public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
	{
		// The handler appends to the caller's list. Types without a handler add no alerts and
		// leave AlertList unchanged.
		switch ( this.Type ) {
			case AIMinorFaction.FallenSpire:
				SpecialLogic_FallenSpire.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.BrokenGolemsHard:
				MinorFactionLogic_BrokenGolems.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.BotnetGolemHard:
				MinorFactionLogic_BotnetGolem.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.SpirecraftHard:
				MinorFactionLogic_Spirecraft.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.DarkSpire:
				MinorFactionLogic_DarkSpire.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.NeinzulRoamingEnclaves:
				MinorFactionLogic_RoamingEnclaves.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.ShowdownDevices:
				MinorFactionLogic_ShowdownDevices.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.NomadPlanets:
				MinorFactionLogic_NomadPlanets.Instance.CheckForAlertsToAdd( AlertList );
				break;
			case AIMinorFaction.ExodianBlade:
				MinorFactionLogic_ExodianBlade.Instance.CheckForAlertsToAdd( AlertList );
				break;
            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.CheckForAlertsToAdd( AlertList );
                break;
        }
    }
    #endregion
}
