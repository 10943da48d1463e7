/*
 * Builds one descriptive record per AI plot kind, filling in the expansion, intensity limits and
 * localized text from its kind. It keeps the records in a static list sorted by order index and in
 * a static array indexed by the kind's integer value. Initialize creates the records once. After
 * that, game code calls the instance methods, which forward per-second updates, whole-game clears,
 * state save and load, post-load patching and alert checks to a singleton logic object for the
 * five kinds that carry state; every other kind does nothing. The intensity multiplier turns a
 * player's chosen level into a fixed-point scale.
 */
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Identifies an AI Plot
/// </summary>
public class AIPlotData
{
  public string Name = "";

  public string Description = "";

  /// <summary>
  /// Length is the enum's count, also used to size Dictionary; the constructor replaces it with the
  /// real kind.
  /// </summary>
  public AIPlot Type = AIPlot.Length;

  public Expansion AssociatedExpansion = Expansion.None;

  /// <summary>
  /// Upper bound of the selectable intensity level; kinds the constructor does not raise stay at 1.
  /// </summary>
  public int MaximumIntensity = 1;

  /// <summary>
  /// Level a player starts with; 4 maps to a multiplier of exactly one in
  /// GetAIPlotIntensityMultiplier.
  /// </summary>
  public int DefaultIntensity = 1;

  /// <summary>
  /// Sort key for List, set to the kind's integer value, so List follows enum order unless this
  /// field is changed.
  /// </summary>
  public int OrderIndex = 0;

  private static bool HasInitialized = false;

  public static List<AIPlotData> List = new List<AIPlotData>();

  /// <summary>
  /// Indexed by (int)AIPlot and filled by Initialize, so every slot is null before that call.
  /// </summary>
  public static AIPlotData[] Dictionary = new AIPlotData[(int)AIPlot.Length];

  // initializer
  public AIPlotData(AIPlot Type)
  {
    this.Type = Type;

    // Kinds not listed here keep the field defaults: no expansion and an intensity range of 1 to
    // 1.
    switch(this.Type)
    {
      case AIPlot.Defender:
      case AIPlot.WrathOfNature:
        AssociatedExpansion = Expansion.Length;
        break;
      case AIPlot.Avenger:
        AssociatedExpansion = Expansion.None;
        break;
      case AIPlot.AstroTrains:
        AssociatedExpansion = Expansion.None;
        MaximumIntensity = 10;
        DefaultIntensity = 4;
        break;
      case AIPlot.CounterAttackPosts:
        AssociatedExpansion = Expansion.None;
        MaximumIntensity = 1;
        DefaultIntensity = 1;
        break;
      case AIPlot.WarpRelays:
        AssociatedExpansion = Expansion.None;
        MaximumIntensity = 1;
        DefaultIntensity = 1;
        break;
      case AIPlot.EXP2_Subroutines:
        AssociatedExpansion = Expansion.ChildrenOfNeinzul;
        MaximumIntensity = 10;
        DefaultIntensity = 4;
        break;
      case AIPlot.EXP2_AdvancedSubroutines:
        AssociatedExpansion = Expansion.ChildrenOfNeinzul;
        MaximumIntensity = 10;
        DefaultIntensity = 4;
        break;
      case AIPlot.EXP3_Beachheads:
        AssociatedExpansion = Expansion.LightOfTheSpire;
        break;
      case AIPlot.EXP5_Hunter:
        AssociatedExpansion = Expansion.Vengeance;
        MaximumIntensity = 10;
        DefaultIntensity = 4;
        break;
      case AIPlot.EXP5_Shark:
      case AIPlot.EXP5_Shark_B:
        AssociatedExpansion = Expansion.Vengeance;
        MaximumIntensity = 10;
        DefaultIntensity = 4;
        break;
      case AIPlot.EXP6_Preemption:
        AssociatedExpansion = Expansion.DestroyerOfWorlds;
        MaximumIntensity = 10;
        DefaultIntensity = 4;
        break;
      default:
        break;
    }

    // A missing translation falls back to the enum name plus an asterisk, so an untranslated
    // AstroTrains shows as "AstroTrains*".
    if(Language.CurrentAIPlots.Contains(this.Type.ToString()))
      this.Name = Language.CurrentAIPlots.GetValue(this.Type.ToString());
    else
      this.Name = this.Type.ToString() + "*";

    // The description key is "N" plus the enum name; if it is missing, the description repeats
    // Name.
    if(Language.Current.Contains("N" + this.Type.ToString()))
      this.Description = Language.Current.GetValue("N" + this.Type.ToString());
    else
      this.Description = this.Name;

    this.OrderIndex = (int)this.Type;
  }

  /// <summary>
  /// Only the five stateful kinds act here, each through its kind's static singleton logic object;
  /// all other kinds return at once.
  /// </summary>
  public void PerformPerGameSecondLogic()
  {
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
        AIPlotLogic_StandardHybrids.Instance.PerformPerGameSecondMainThreadLogic();
        break;
      case AIPlot.EXP2_AdvancedSubroutines:
        AIPlotLogic_AdvancedHybrids.Instance.PerformPerGameSecondMainThreadLogic();
        break;
      case AIPlot.AstroTrains:
        AIPlotLogic_AstroTrains.Instance.PerformPerGameSecondMainThreadLogic();
        break;
      case AIPlot.EXP5_Shark:
        AIPlotLogic_Shark.Instance.PerformPerGameSecondMainThreadLogic();
        break;
      case AIPlot.EXP5_Shark_B:
        AIPlotLogic_Shark_B.Instance.PerformPerGameSecondMainThreadLogic();
        break;
    }
  }

  public void PerformClearEntireGameLogic()
  {
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
        AIPlotLogic_StandardHybrids.Instance.PerformClearEntireGameLogic();
        break;
      case AIPlot.EXP2_AdvancedSubroutines:
        AIPlotLogic_AdvancedHybrids.Instance.PerformClearEntireGameLogic();
        break;
      case AIPlot.AstroTrains:
        AIPlotLogic_AstroTrains.Instance.PerformClearEntireGameLogic();
        break;
      case AIPlot.EXP5_Shark:
        AIPlotLogic_Shark.Instance.PerformClearEntireGameLogic();
        break;
      case AIPlot.EXP5_Shark_B:
        AIPlotLogic_Shark_B.Instance.PerformClearEntireGameLogic();
        break;
    }
  }

  public bool SerializeStateToStringBuilder(StringBuilder Builder, bool AddLeadingDelimiter)
  {
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
      case AIPlot.EXP2_AdvancedSubroutines:
      case AIPlot.AstroTrains:
      case AIPlot.EXP5_Shark:
      case AIPlot.EXP5_Shark_B:
        if(AddLeadingDelimiter)
          Builder.Append('@');
        Builder.Append("AIPlotState" + "|" + (int)Type + "|");
        break;
    }

    // This case list must match the header switch above; otherwise a header is written with no
    // state after it, or state is written without a header.
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
        AIPlotLogic_StandardHybrids.Instance.SerializeStateToStringBuilder(Builder);
        return true;
      case AIPlot.EXP2_AdvancedSubroutines:
        AIPlotLogic_AdvancedHybrids.Instance.SerializeStateToStringBuilder(Builder);
        return true;
      case AIPlot.AstroTrains:
        AIPlotLogic_AstroTrains.Instance.SerializeStateToStringBuilder(Builder);
        return true;
      case AIPlot.EXP5_Shark:
        AIPlotLogic_Shark.Instance.SerializeStateToStringBuilder(Builder);
        return true;
      case AIPlot.EXP5_Shark_B:
        AIPlotLogic_Shark_B.Instance.SerializeStateToStringBuilder(Builder);
        return true;
    }

    return false;
  }

  /// <summary>
  /// Data is passed through unchanged: parsing belongs to the kind's logic object, and kinds that
  /// carry no state ignore it.
  /// </summary>
  public void ReadStateFromString(string Data)
  {
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
        AIPlotLogic_StandardHybrids.Instance.ReadStateFromString(Data);
        break;
      case AIPlot.EXP2_AdvancedSubroutines:
        AIPlotLogic_AdvancedHybrids.Instance.ReadStateFromString(Data);
        break;
      case AIPlot.AstroTrains:
        AIPlotLogic_AstroTrains.Instance.ReadStateFromString(Data);
        break;
      case AIPlot.EXP5_Shark:
        AIPlotLogic_Shark.Instance.ReadStateFromString(Data);
        break;
      case AIPlot.EXP5_Shark_B:
        AIPlotLogic_Shark_B.Instance.ReadStateFromString(Data);
        break;
    }
  }

  public void DoPostLoadExistingGameDataPatchup()
  {
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
        AIPlotLogic_StandardHybrids.Instance.DoPostLoadExistingGameDataPatchup();
        break;
      case AIPlot.EXP2_AdvancedSubroutines:
        AIPlotLogic_AdvancedHybrids.Instance.DoPostLoadExistingGameDataPatchup();
        break;
      case AIPlot.AstroTrains:
        AIPlotLogic_AstroTrains.Instance.DoPostLoadExistingGameDataPatchup();
        break;
      case AIPlot.EXP5_Shark:
        AIPlotLogic_Shark.Instance.DoPostLoadExistingGameDataPatchup();
        break;
      case AIPlot.EXP5_Shark_B:
        AIPlotLogic_Shark_B.Instance.DoPostLoadExistingGameDataPatchup();
        break;
    }
  }

  public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
  {
    switch(Type)
    {
      case AIPlot.EXP2_Subroutines:
        AIPlotLogic_StandardHybrids.Instance.CheckForAlertsToAdd(AlertList);
        break;
      case AIPlot.EXP2_AdvancedSubroutines:
        AIPlotLogic_AdvancedHybrids.Instance.CheckForAlertsToAdd(AlertList);
        break;
      case AIPlot.AstroTrains:
        AIPlotLogic_AstroTrains.Instance.CheckForAlertsToAdd(AlertList);
        break;
      case AIPlot.EXP5_Shark:
        AIPlotLogic_Shark.Instance.CheckForAlertsToAdd(AlertList);
        break;
      case AIPlot.EXP5_Shark_B:
        AIPlotLogic_Shark_B.Instance.CheckForAlertsToAdd(AlertList);
        break;
    }
  }

  /// <summary>
  /// Reads the player's chosen level for this kind from the game options and maps it to a
  /// fixed-point factor, reading FromParts as whole and thousandths parts.
  /// </summary>
  public FInt GetAIPlotIntensityMultiplier(int PlayerNumber)
  {
    FInt TargetPlotIntensityMux;
    switch(Game.Instance.Options.GetPlayerPlotIntensity(PlayerNumber, this.Type))
    {
      case 0:
        TargetPlotIntensityMux = Mat.Zero;
        break;
      case 1:
        // Levels 1 to 3 rise in quarters toward the neutral factor of one at level 4.
        TargetPlotIntensityMux = FInt.FromParts(0,250);
        break;
      case 2:
        TargetPlotIntensityMux = FInt.FromParts(0,500);
        break;
      case 3:
        TargetPlotIntensityMux = FInt.FromParts(0,750);
        break;
      case 4:
        TargetPlotIntensityMux = Mat.One;
        break;
      case 5:
        // From level 5 on, each step multiplies by 1.5 and the result is rounded to thousandths:
        // 1.5, 2.25, 3.375, then 5.063, 7.593 and 11.391.
        TargetPlotIntensityMux = FInt.FromParts(1,500);
        break;
      case 6:
        TargetPlotIntensityMux = FInt.FromParts(2,250);
        break;
      case 7:
        TargetPlotIntensityMux = FInt.FromParts(3,375);
        break;
      case 8:
        TargetPlotIntensityMux = FInt.FromParts(5,63);
        break;
      case 9:
        TargetPlotIntensityMux = FInt.FromParts(7,593);
        break;
      case 10:
        TargetPlotIntensityMux = FInt.FromParts(11,391);
        break;
      // Levels outside 0 to 10, such as negatives, get the neutral factor of one.
      default:
        TargetPlotIntensityMux = Mat.One;
        break;
    }

    return TargetPlotIntensityMux;
  }

  public static void Initialize()
  {
    // The guard keeps a second call from adding duplicate records to List.
    if(HasInitialized)
      return;

    HasInitialized = true;

    AIPlotData t;
    // Runs from Avenger up to the Length sentinel, so any enum values below Avenger get no record
    // and their Dictionary slots stay null.
    for(AIPlot plot = AIPlot.Avenger; plot < AIPlot.Length; plot++)
    {
      t = new AIPlotData(plot);
      List.Add(t);
      Dictionary[(int)plot] = t;
    }

    // Sorting reorders only List; Dictionary stays indexed by kind.
    SortList(List);
  }

  /// <summary>
  /// Orders records by OrderIndex and breaks ties by Name, using string.CompareTo, which compares
  /// by the current culture.
  /// </summary>
  private static Comparison<AIPlotData> gs = delegate(AIPlotData s1, AIPlotData s2) 
  { 
    int OrderIndexDif = s1.OrderIndex.CompareTo(s2.OrderIndex);

    if(OrderIndexDif != 0)
      return OrderIndexDif;

    return s1.Name.CompareTo(s2.Name);
  };

  private static void SortList(List<AIPlotData> ListToSort)
  {
    ListToSort.Sort(gs);
  }
}
