using System;
using System.Collections.Generic;
using System.Text;

/*
 * CurrentOptions
 * 
 * Meant as an object to store all the current options set on the lobby menu, in general,
 * to make them easier to access during gameplay from all sorts of code areas.
 * 
 * */
public class CurrentOptions
{
    // These have been moved from being set in the LobbyOptions class,
    // to being set in the Game.Instance.currentOptions.
    // Note that LobbyOptions still has properties that wrap
    // the options here.
    public bool UseShipCap = true;
    public bool ParasitesSkipShipCap = false;

    // Automatic AI Progress
    public int AutoAIProgressAmount = 1;
    public int AutoAIProgressMinutes = 30;

    // Extra, used by Progress tag only, these values allow us to check how many human players started the game.
    public int OriginalStartingHumanPlayers = 1;

    /// <summary>
    /// This rebuilds the special difficulty fields from the current players and planets. It reads
    /// Game.Instance, so the players and planets must already be set up.
    /// </summary>
    public void CalculateNonSerializedMembers()
    {
        //Figure out how many human players would not be dropped due to bonus factions
        int FilledHumanPlayerSlots = 0;
        // These are running totals over all players. AI difficulty starts at 1, so a game with no
        // AI players acts as difficulty 1.
        FInt TotalPlayerRoleMod = Mat.Zero;
        FInt HighestAIDifficulty = Mat.One;
        int HighestAIHandicap = 0;
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            Player p = Game.Instance.players[i];
            if (p.GetShouldCountAsNormalHumanPlayerForSpecialDifficulty()) FilledHumanPlayerSlots++;
            TotalPlayerRoleMod += p.GetExtraSpecialDifficultyDueToRole();

            if (p.Type == PlayerType.AI)
            {
                if (p.AIDifficulty > HighestAIDifficulty) HighestAIDifficulty = p.AIDifficulty;
                if (p.HandicapInteger > HighestAIHandicap) HighestAIHandicap = p.HandicapInteger;
            }
        }
        TotalNormalPlanets = 0;
        int GivenHomeworldsCount = 0;
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet p = Game.Instance.planets[i];
            // Obstacle and offroad planets do not count toward TotalNormalPlanets or toward the
            // homeworld total.
            if (p.IsObstacle || p.IsOffroad) continue;
            TotalNormalPlanets++;
            if (p.WasOriginallyHomePlanet && p.ControllingPlayer >= 0) GivenHomeworldsCount++;
        }

        // Only owned original homeworlds beyond the first two count as extras. For example, 5
        // given homeworlds allow 3.
        int MaxExtraHomeworlds = GivenHomeworldsCount - 2;

        TotalHumanPlayersThatGetKnowledgeCount = FilledHumanPlayerSlots;
        // The knowledge count never drops below 1, even when no slot counts as a normal human
        // player.
        if (TotalHumanPlayersThatGetKnowledgeCount < 1) TotalHumanPlayersThatGetKnowledgeCount = 1;
        // The count is whichever is larger, human slots or extra homeworlds. For example, 2 humans
        // and 3 extras give 3. This count has no floor of 1, unlike the knowledge count.
        if (FilledHumanPlayerSlots >= MaxExtraHomeworlds)
        {
            TotalHumanPlayerPlusExtraHomeworldsCount = FilledHumanPlayerSlots;
        }
        else
        {
            TotalHumanPlayerPlusExtraHomeworldsCount = MaxExtraHomeworlds;
        }
        TotalPlayerRoleCausedDifficultyModifier = TotalHumanPlayerPlusExtraHomeworldsCount + TotalPlayerRoleMod;

        FInt DiffCausedSpecDifModifier = GetDifficultyCausedSpecialDifficultyModifier(false);
        FInt HandicapCausedSpecDifModifier;

        // A negative handicap leaves the modifier at exactly 1.
        if (HighestAIHandicap < 0)
        {
            HandicapCausedSpecDifModifier = Mat.One;
        }
        else
        {
            // Each handicap point adds one percent. For example, handicap 25 gives 1250, which
            // becomes FInt 1.250.
            int Percentage = 1000 + HighestAIHandicap * 10;
            HandicapCausedSpecDifModifier = FInt.FromParts(Percentage / 1000, Percentage % 1000);
        }

        // The total is the role-driven count times the difficulty factor times the handicap
        // factor. It is recomputed on every call rather than accumulated.
        TotalSpecialDifficultyModifier = TotalPlayerRoleCausedDifficultyModifier * DiffCausedSpecDifModifier * HandicapCausedSpecDifModifier;
    }

    // Special Difficulty
    // These should be recalculated whenever we load a game.
    public int TotalHumanPlayerPlusExtraHomeworldsCount = 1;
    public int TotalHumanPlayersThatGetKnowledgeCount = 1;
    public FInt TotalPlayerRoleCausedDifficultyModifier = Mat.One;
    public FInt TotalSpecialDifficultyModifier = Mat.One;
    public int TotalNormalPlanets = 0;
    /// <summary>
    /// This scales with the highest AI difficulty using piecewise steps. The ranges meet at whole
    /// numbers: difficulty 7 gives 1, 8 gives 2.25, 9 gives 4.5, and 10 or above gives a flat 9.
    /// </summary>
    public FInt GetDifficultyCausedSpecialDifficultyModifier(bool ReturnNoLessThanOne)
    {
        FInt HighestAIDifficulty = Mat.One;
        foreach (Player p in Game.Instance.players)
        {
            if (p.Type != PlayerType.AI) continue;
            if (p.AIDifficulty > HighestAIDifficulty) HighestAIDifficulty = p.AIDifficulty;
        }

        FInt GainForDifficulty;
        if (HighestAIDifficulty < (FInt)7)
        {
            // Below 7 the gain is 0.15 per point. For example, difficulty 5 gives 0.75, which is
            // under 1.
            GainForDifficulty = HighestAIDifficulty * FInt.FromParts(0, 150);
        }
        else if (HighestAIDifficulty < (FInt)8)
        {
            GainForDifficulty = Mat.One + (HighestAIDifficulty - (FInt)7) * FInt.FromParts(1, 250);
        }
        else if (HighestAIDifficulty < (FInt)9)
        {
            GainForDifficulty = FInt.FromParts(2, 250) + (HighestAIDifficulty - (FInt)8) * FInt.FromParts(2, 250);
        }
        else if (HighestAIDifficulty < (FInt)10)
        {
            GainForDifficulty = FInt.FromParts(4, 500) + (HighestAIDifficulty - (FInt)9) * FInt.FromParts(4, 500);
        }
        else
        {
            GainForDifficulty = (FInt)9;
        }

        // Callers that pass true never get a value below 1. The internal call passes false, so
        // easy AI can lower the total.
        if (ReturnNoLessThanOne && GainForDifficulty < Mat.One) GainForDifficulty = Mat.One;

        return GainForDifficulty;
    }

    // Combat
    public ShipDifficulty AvailableShips = ShipDifficulty.Simple;

    // @NOTE: With the switch to using the now differently-define "Complex" Ship Difficulty as the proper "Medium Combat",
    // it has made "Medium" Combat somewhat of a duplicate as both use the Guardians-style defenses. So, with the major changes
    // there already, I have opted to remove "Medium" Combat and move it to a kind of "old" status. Removing the enum value would
    // break idiomization in our database in terms of option storage (or would at least make it difficult to ignore games with
    // disabled expansions), so I have just opted to take it out of the UI. Anyone who has saved a game with "Medium" Combat in it
    // will still get to play it after upgrading.
    public CombatStyle CurrentCombatStyle = CombatStyle.Normal;

    /// <summary>
    /// This property is not in use anymore. It is still here for backwards-compatibility however.
    /// </summary>
    public FogOfWarType FowType = FogOfWarType.Full;

    /// <summary>
    /// Tells whether the player can see wormhole links that have not been scouted. False, not shown. True, shown.
    /// </summary>
    public bool ShowsNonScoutedWormholeLinks = true;

    // Ship Types
    public bool HasCloaking = true;
    public bool HasTeleporting = true;
    public bool HasHeavyDefense = true;
    public bool HasMines = true;
    public bool HasParasites = true;
    public bool HasStarships = true;
    public bool HasTurrets = true;
    public bool HasTractorBeams = true;
    public bool HasCoreShieldGenerators = true;
    public bool HasSwallowers = true;
    public bool HasFastDrones = true;
    public bool HasDireGuardianLairs = true;

    // Cheats
    public bool EnableCheats = false;
    // This is used in out-of-game data to record whether the game had cheats enabled at one point or another.
    public bool HasUsedCheats = false;

    // Galaxy Stat Display Restrictions
    public bool HideMinorFactionsOnGalaxyStats = false;
    public bool HideAIModifiersOnGalaxyStats = false;
    public bool HideAutoAIPOnGalaxyStats = false;
    public bool HideFirstAIPlayerPlotsOnGalaxyStats = false;
    public bool HideSecondAIPlayerPlotsOnGalaxyStats = false;

    // Extra
    public PerformanceModeData Performance = null;
    public UnitCapScaleData UnitCapScale = null;
    public CampaignTypeData Campaign = null;

    // Used to make more problem-free records.
    public int GameOverSecond = -1;

    public CurrentOptions()
    {
        SetStartingData();
    }

    public MapStyle MapStyle = MapStyle.Unknown;
    public bool[] AIMods = new bool[(int)AIModifier.Length];

    public readonly int[] FirstAIPlayerPlots = new int[(int)AIPlot.Length];
    public readonly int[] SecondAIPlayerPlots = new int[(int)AIPlot.Length];
    public int GetPlayerPlotIntensity(int PlayerNumber, AIPlot Plot)
    {
        // Only player numbers 8 and 9 have plot intensities. Every other number reads as 0.
        if (PlayerNumber < 8) return 0;
        else if (PlayerNumber == 8) return FirstAIPlayerPlots[(int)Plot];
        else if (PlayerNumber == 9) return SecondAIPlayerPlots[(int)Plot];
        return 0;
    }

    public readonly int[] AIMinorFactions = new int[(int)AIMinorFaction.Length];

    // Expansions
    public readonly bool[] EnabledExpansions = new bool[(int)Expansion.Length];

    public string GetDisabledShipTypesString()
    {
        string Data = "";
        if (!HasCloaking)
        {
            AppendShipType(ref Data, "TCloaking");
        }
        if (!HasTeleporting)
        {
            AppendShipType(ref Data, "TTeleporting");
        }
        if (!HasHeavyDefense)
        {
            AppendShipType(ref Data, "THeavyDefense");
        }
        if (!HasMines)
        {
            AppendShipType(ref Data, "TMines");
        }
        if (!HasParasites)
        {
            AppendShipType(ref Data, "TParasites");
        }
        if (!HasStarships)
        {
            AppendShipType(ref Data, "TStarships");
        }
        if (!HasTurrets)
        {
            AppendShipType(ref Data, "TTurrets");
        }
        if (!HasTractorBeams)
        {
            AppendShipType(ref Data, "TTractorBeams");
        }
        if (!HasCoreShieldGenerators)
        {
            AppendShipType(ref Data, "TCoreShieldGenerators");
        }
        if (!HasSwallowers)
        {
            AppendShipType(ref Data, "TSwallowers");
        }
        if (!HasFastDrones)
        {
            AppendShipType(ref Data, "TFastDrones");
        }
        if (!HasDireGuardianLairs)
        {
            AppendShipType(ref Data, "TDireGuardianLairs");
        }
        return Data;
    }
    /// <summary>
    /// Entries are joined with ", ". The first entry has no leading separator.
    /// </summary>
    private void AppendShipType(ref string FullString, string TypeName)
    {
        if (FullString != "")
        {
            FullString += ", ";
        }
        // The text shown is the localized value for the key, not the key itself.
        FullString += Language.Current.GetValue(TypeName);
    }

    public string GetExpansionsString()
    {
        string Data = "";
        // Expansion.None is included in the loop, so it is listed if its flag is set.
        for (Expansion i = Expansion.None; i < Expansion.Length; i++)
        {
            if (!EnabledExpansions[(int)i]) continue;
            if (Data != "") Data += ", ";
            Data += Language.Current.GetValue("Expansion" + (int)i + "NamePart");
        }
        return Data;
    }

    public void SetStartingData()
    {
        // The count is reset first so that repeated calls do not add onto an earlier total. Null
        // players, or a missing game instance, leave it at 0.
        OriginalStartingHumanPlayers = 0;
        if (Game.Instance != null && Game.Instance.players != null)
        {
            foreach (Player P in Game.Instance.players)
            {
                if (P == null) continue;
                if (P.Type == PlayerType.Player) OriginalStartingHumanPlayers++;
            }
        }

        // Only null slots are filled with defaults. Values that are already set are kept.
        if (Performance == null) Performance = PerformanceModeData.DefaultData;
        if (UnitCapScale == null) UnitCapScale = UnitCapScaleData.DefaultData;
        if (Campaign == null) Campaign = CampaignTypeData.DefaultData;
    }

    public void RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction MainFaction, params AIMinorFaction[] FactionsToRemove)
    {
        // This only does something when the main faction is active. Listed factions are then set
        // to 0, and missing entries are left alone.
        if (AIMinorFactions[(int)MainFaction] >= 1)
        {
            foreach (AIMinorFaction F in FactionsToRemove)
            {
                if (AIMinorFactions[(int)F] >= 1)
                {
                    AIMinorFactions[(int)F] = 0;
                }
            }
        }
    }

    /// <summary>
    /// A function that creates a compressed string representation of the CurrentOptions. The format used is hardcoded is:
    /// UseShipCap + "," + AutoAIProgressAmount + "," + AutoAIProgressMinutes + "," + FowType + "," + Convert.ToInt32(AIModStrings) + "," + AvailableShips + "," + CurrentCombatStyle + "," + DisableSpecialHuman + "," + HasCloaking + "," + HasTeleporting + "," + HasHeavyDefense + "," + HasMines + "," + HasParasites + "," + HasStarships + "," + HasTurrets + "," + HasTractorBeams + "," + EnableCheats + "," + ParasitesSkipShipCap + "," + OriginalStartingHumanPlayers + "," + MapStyle + "," + GameOverSecond + "," + HasUsedCheats + "," + EnabledExpansions
    /// </summary>
    /// <returns>A compressed string representation of the CurrentOptions.</returns>
    /// 
    public void CreateStateString(StringBuilder Builder)
    {
        // Each array is flattened into a '-'-separated field first, so that no comma appears
        // inside a field.
        string AIModStrings = GetStringFromAIMods(AIMods);

        string FirstAIPlotString = GetStringFromAIPlots(FirstAIPlayerPlots);
        string SecondAIPlotString = GetStringFromAIPlots(SecondAIPlayerPlots);
        string EnabledExpansionsString = GetStringFromEnabledExpansions(EnabledExpansions);
        string MinorFactionsString = GetStringFromAIMinorFactions(AIMinorFactions);

        // Field positions are fixed, and ReadStateString reads them by index. New fields may only
        // go on the end, and no existing slot may be removed or reordered.
        Builder.Append(Configuration.WriteBool(UseShipCap)).Append(",");
        Builder.Append(AutoAIProgressAmount).Append(",");
        Builder.Append(AutoAIProgressMinutes).Append(",");
        Builder.Append((int)FowType).Append(",");
        Builder.Append(AIModStrings).Append(",");
        Builder.Append((int)AvailableShips).Append(",");
        Builder.Append((int)CurrentCombatStyle).Append(",");
        // Slot 7 is always written as false. The reader still acts on true values found in older
        // strings.
        Builder.Append(Configuration.WriteBool(false)).Append(","); // Is a legacy value, and is retained for compatibility, though it is not in use anymore.
        Builder.Append(Configuration.WriteBool(HasCloaking)).Append(",");
        Builder.Append(Configuration.WriteBool(HasTeleporting)).Append(",");
        Builder.Append(Configuration.WriteBool(HasHeavyDefense)).Append(",");
        Builder.Append(Configuration.WriteBool(HasMines)).Append(",");
        Builder.Append(Configuration.WriteBool(HasParasites)).Append(",");
        Builder.Append(Configuration.WriteBool(HasStarships)).Append(",");
        Builder.Append(Configuration.WriteBool(HasTurrets)).Append(",");
        Builder.Append(Configuration.WriteBool(HasTractorBeams)).Append(",");
        Builder.Append(Configuration.WriteBool(EnableCheats)).Append(",");
        Builder.Append(Configuration.WriteBool(ParasitesSkipShipCap)).Append(",");
        Builder.Append(OriginalStartingHumanPlayers).Append(",");
        Builder.Append((int)MapStyle).Append(",");
        Builder.Append(GameOverSecond).Append(",");
        // This slot uses Append with a bare bool, not WriteBool. The reader matches this by
        // parsing it with Convert.ToBoolean.
        Builder.Append(HasUsedCheats).Append(",");
        Builder.Append(EnabledExpansionsString).Append(",");
        // Slots 23 to 25 are written empty, so the old-format readers skip them. The data now
        // lives in slots 32 to 34.
        Builder.Append("").Append(","); // Is a legacy value, and is retained for compatibility, though it is not in use anymore, and is replaced by AIMinorPlotsString.
        Builder.Append("").Append(","); // Is a legacy value, and is retained for compatibility, though it is not in use anymore, and is replaced by AIFactionPlotString.
        Builder.Append("").Append(","); // Is a legacy value, and is retained for compatibility, though it is not in use anymore.
        Builder.Append(Configuration.WriteBool(ShowsNonScoutedWormholeLinks)).Append(",");
        // Performance can be null here, so it falls back to the default mode. UnitCapScale and
        // Campaign have no such fallback and must be set before this is called.
        Builder.Append((int)(Performance == null ? PerformanceModeData.Default : Performance.Mode)).Append(",");
        Builder.Append((int)UnitCapScale.Type).Append(",");
        Builder.Append((int)Campaign.Type).Append(",");
        Builder.Append(Configuration.WriteBool(HasCoreShieldGenerators)).Append(",");
        Builder.Append(Configuration.WriteBool(HasSwallowers)).Append(",");
        Builder.Append(MinorFactionsString).Append(",");
        Builder.Append(FirstAIPlotString).Append(",");
        Builder.Append(SecondAIPlotString).Append(",");
        Builder.Append(Configuration.WriteBool(HideMinorFactionsOnGalaxyStats)).Append(",");
        Builder.Append(Configuration.WriteBool(HideAIModifiersOnGalaxyStats)).Append(",");
        Builder.Append(Configuration.WriteBool(HideAutoAIPOnGalaxyStats)).Append(",");
        Builder.Append(Configuration.WriteBool(HideFirstAIPlayerPlotsOnGalaxyStats)).Append(",");
        Builder.Append(Configuration.WriteBool(HideSecondAIPlayerPlotsOnGalaxyStats)).Append(",");
        Builder.Append(Configuration.WriteBool(HasFastDrones)).Append(",");
        // The string ends with a trailing comma, so splitting it yields one extra empty element.
        // The length checks that follow rely on this.
        Builder.Append(Configuration.WriteBool(HasDireGuardianLairs)).Append(",");
    }

    /// <summary>
    /// This function will take a given compressed string representation of a set of CurrentOptions and set the current options to it. It will check if each option is there before trying to look for it. The format used is hardcoded is:
    /// UseShipCap + "," + AutoAIProgressAmount + "," + AutoAIProgressMinutes + "," + FowType + "," + Convert.ToInt32(AIModStrings) + "," + AvailableShips + "," + CurrentCombatStyle + "," + DisableSpecialHuman + "," + HasCloaking + "," + HasTeleporting + "," + HasHeavyDefense + "," + HasMines + "," + HasParasites + "," + HasStarships + "," + HasTurrets + "," + HasTractorBeams + "," + EnableCheats + "," + ParasitesSkipShipCap + "," + OriginalStartingHumanPlayers + "," + MapStyle + "," + GameOverSecond + "," + HasUsedCheats + "," + EnabledExpansions
    /// </summary>
    /// <param name="StateString">A string in the format, as given by the CreateStateString function</param>
    public void ReadStateString(string StateString, bool UpdateLobby)
    {
        // An empty string leaves every option unchanged. Slots 0 to 16 are read without length
        // checks, so any non-empty string must have at least 17 fields.
        if (StateString == "") return;
        string[] StateArray = StateString.Split(new char[] { ',' });
        UseShipCap = Configuration.ReadBool(StateArray[0]);
        AutoAIProgressAmount = Convert.ToInt32(StateArray[1]);
        AutoAIProgressMinutes = Convert.ToInt32(StateArray[2]);
        FowType = (FogOfWarType)Convert.ToInt32(StateArray[3]);
        AvailableShips = (ShipDifficulty)Convert.ToInt32(StateArray[5]);
        CurrentCombatStyle = (CombatStyle)Convert.ToInt32(StateArray[6]);
        bool DSH = Configuration.ReadBool(StateArray[7]);
        HasCloaking = Configuration.ReadBool(StateArray[8]);
        HasTeleporting = Configuration.ReadBool(StateArray[9]);
        HasHeavyDefense = Configuration.ReadBool(StateArray[10]);
        HasMines = Configuration.ReadBool(StateArray[11]);
        HasParasites = Configuration.ReadBool(StateArray[12]);
        HasStarships = Configuration.ReadBool(StateArray[13]);
        HasTurrets = Configuration.ReadBool(StateArray[14]);
        HasTractorBeams = Configuration.ReadBool(StateArray[15]);
        EnableCheats = Configuration.ReadBool(StateArray[16]);
        // Each later slot is read only if the string is long enough. Otherwise a default suited to
        // older saves is used. A missing slot 18 recounts the humans from the current players.
        if (StateArray.Length > 17) ParasitesSkipShipCap = Configuration.ReadBool(StateArray[17]);
        if (StateArray.Length > 18) OriginalStartingHumanPlayers = Convert.ToInt32(StateArray[18]);
        else SetStartingData();
        if (StateArray.Length > 19) MapStyle = (MapStyle)Convert.ToInt32(StateArray[19]);
        else MapStyle = MapStyle.Unknown;
        if (StateArray.Length > 20) GameOverSecond = Convert.ToInt32(StateArray[20]);
        else GameOverSecond = -1;
        // When the slot is missing, past cheat use is inferred from the current cheat flag.
        if (StateArray.Length > 21) HasUsedCheats = Convert.ToBoolean(StateArray[21]);
        else HasUsedCheats = EnableCheats;
        // Arrays are cleared before parsing, so flags from earlier options do not survive when a
        // field is empty or missing.
        for (int i = 0; i < AIMods.Length; i++) AIMods[i] = false;
        if (StateArray.Length > 4) GetAIModsFromString(AIMods, StateArray[4]);
        Array.Clear(EnabledExpansions, 0, EnabledExpansions.Length);
        if (StateArray.Length > 22) GetEnabledExpansionsFromString(EnabledExpansions, StateArray[22]);
        // This runs every time, even when the expansions did not change, so the role list matches
        // the loaded expansions.
        DoOnEnabledExpansionsPossiblyChangedLogic();

        // We clear the old-style minor faction array (which is still in place for backwards saving-loading compatability) and the new
        // minor faction array here so that if one (or both) are missing, but containing default data already, it is cleared out.
        for (int i = 0; i < AIMinorFactions.Length; i++) AIMinorFactions[i] = 0;

        // The old-format slots are read first and the new slots 32 to 34 afterwards. When both are
        // present, the new intensities overwrite the old defaults.
        if (StateArray.Length > 23) GetAIMinorFactionsFromString_Old(AIMinorFactions, StateArray[23]);
        for (int i = 0; i < FirstAIPlayerPlots.Length; i++) FirstAIPlayerPlots[i] = 0; // Need to reset if we change a game state that DIDN'T have these values to then have some values that aren't 0 default.
        if (StateArray.Length > 24) GetAIPlotsFromString_Old(FirstAIPlayerPlots, StateArray[24]);
        for (int i = 0; i < SecondAIPlayerPlots.Length; i++) SecondAIPlayerPlots[i] = 0; // Need to reset if we change a game state that DIDN'T have these values to then have some values that aren't 0 default.
        if (StateArray.Length > 25) GetAIPlotsFromString_Old(SecondAIPlayerPlots, StateArray[25]);

        if (StateArray.Length > 26) ShowsNonScoutedWormholeLinks = Configuration.ReadBool(StateArray[26]);

        // An unknown mode number makes the dictionary lookup throw. Only the campaign slot has a
        // fallback.
        if (StateArray.Length > 27) Performance = PerformanceModeData.Dictionary[Convert.ToInt32(StateArray[27])];
        else Performance = PerformanceModeData.DefaultData;

        if (StateArray.Length > 28) UnitCapScale = UnitCapScaleData.Dictionary[Convert.ToInt32(StateArray[28])];
        else UnitCapScale = UnitCapScaleData.DefaultData;

        // A campaign number that is unknown or cannot be parsed falls back to Conquest. A missing
        // slot does the same.
        if (StateArray.Length > 29)
        {
            try
            {
                CampaignType tempType = (CampaignType)Convert.ToInt32(StateArray[29]);
                if (CampaignTypeData.Dictionary.ContainsKey(tempType)) Campaign = CampaignTypeData.Dictionary[tempType];
                else Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];
            }
            catch
            {
                Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];
            }
        }
        else Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];

        // Older strings without slot 30 turn core shield generators off, while a missing slot 31
        // turns swallowers on.
        if (StateArray.Length > 30) HasCoreShieldGenerators = Configuration.ReadBool(StateArray[30]);
        else HasCoreShieldGenerators = false;

        if (StateArray.Length > 31) HasSwallowers = Configuration.ReadBool(StateArray[31]);
        else HasSwallowers = true;

        if (StateArray.Length > 32) GetAIMinorFactionsFromString_New(AIMinorFactions, StateArray[32]);
        if (StateArray.Length > 33) GetAIPlotsFromString_New(FirstAIPlayerPlots, StateArray[33]);
        if (StateArray.Length > 34) GetAIPlotsFromString_New(SecondAIPlayerPlots, StateArray[34]);

        // The five hide flags are only read when slot 39 exists, so they are set or reset
        // together.
        if (StateArray.Length > 39)
        {
            HideMinorFactionsOnGalaxyStats = Configuration.ReadBool(StateArray[35]);
            HideAIModifiersOnGalaxyStats = Configuration.ReadBool(StateArray[36]);
            HideAutoAIPOnGalaxyStats = Configuration.ReadBool(StateArray[37]);
            HideFirstAIPlayerPlotsOnGalaxyStats = Configuration.ReadBool(StateArray[38]);
            HideSecondAIPlayerPlotsOnGalaxyStats = Configuration.ReadBool(StateArray[39]);
        }
        else
        {
            HideMinorFactionsOnGalaxyStats = false;
            HideAIModifiersOnGalaxyStats = false;
            HideAutoAIPOnGalaxyStats = false;
            HideFirstAIPlayerPlotsOnGalaxyStats = false;
            HideSecondAIPlayerPlotsOnGalaxyStats = false;
        }

        // Fast drones and dire guardian lairs are likewise read as a pair, and both default to on.
        if (StateArray.Length > 41)
        {
            HasFastDrones = Configuration.ReadBool(StateArray[40]);
            HasDireGuardianLairs = Configuration.ReadBool(StateArray[41]);
        }
        else
        {
            HasFastDrones = true;
            HasDireGuardianLairs = true;
        }

        // To be backwards compatible, we have to go back to this modification that was made to AIMods, in the case of 1.23 or before, after most releases of 1.23 had gone out.
        if (DSH)
        {
            if (FirstAIPlayerPlots[(int)AIPlot.AggressiveSpread] < AIPlotData.Dictionary[(int)AIPlot.AggressiveSpread].DefaultIntensity) FirstAIPlayerPlots[(int)AIPlot.AggressiveSpread] = AIPlotData.Dictionary[(int)AIPlot.AggressiveSpread].DefaultIntensity;
            if (SecondAIPlayerPlots[(int)AIPlot.AggressiveSpread] < AIPlotData.Dictionary[(int)AIPlot.AggressiveSpread].DefaultIntensity) SecondAIPlayerPlots[(int)AIPlot.AggressiveSpread] = AIPlotData.Dictionary[(int)AIPlot.AggressiveSpread].DefaultIntensity;
        }

        // To be backwards compatible, to the new organization, any game created BEFORE this new organization takes the Great Power-style
        // minor factions (noët and Parasites) and impliments them on 1.28.
        // Do not remove this.
        if (AIMods[(int)AIModifier.ExtraMajorFactions])
        {
            AIMods[(int)AIModifier.ExtraMajorFactions] = false;
            AIMinorFactions[(int)AIMinorFaction.ParasitesGreatPower] = 1;
            AIMinorFactions[(int)AIMinorFaction.NoetGreatPower] = 1;
        }

        // The lobby is refreshed only after every field, including the compatibility fixes, has
        // been applied.
        if (UpdateLobby) LobbyOptions.Instance.PopulateFromGameOptions();
    }

    public static string GetStringFromAIMods(bool[] AIMods)
    {
        string RetVal = "";
        if (AIMods != null)
        {
            for (int i = 0; i < AIMods.Length; i++)
            {
                if (!AIMods[i]) continue;
                // Index None is never written. The reader skips it as well.
                if (i == (int)AIModifier.None) continue; //This shouldn't be done, but this is here so everything stays in step.
                if (RetVal != "") RetVal += "-";
                RetVal += i;
            }
        }
        return RetVal;
    }
    public static void GetAIModsFromString(bool[] AIMods, string Data)
    {
        for (int i = 0; i < AIMods.Length; i++) AIMods[i] = false;
        if (Data != "")
        {
            string[] StrAIMods = Data.Split(new char[] { '-' });
            if (StrAIMods.Length > 0)
            {
                for (int i = 0; i < StrAIMods.Length; i++)
                {
                    AIModifier Mod = (AIModifier)Convert.ToInt32(StrAIMods[i]);
                    if (Mod == AIModifier.None) continue;
                    AIMods[(int)Mod] = true;
                }
            }
        }
    }

    public static string GetStringFromAIPlots(int[] AIPlots)
    {
        string RetVal = "";
        if (AIPlots != null)
        {
            for (int i = 0; i < AIPlots.Length; i++)
            {
                // Only positive intensities are written, as index and value pairs. For example,
                // plot 3 at intensity 2 becomes "3-2".
                if (AIPlots[i] <= 0) continue;
                if (RetVal != "") RetVal += "-";
                RetVal += i + "-" + AIPlots[i];
            }
        }
        return RetVal;
    }
    /// <summary>
    /// For retrocompatibility reasons, this function creates a structure that is completely unable
    /// to record information about any other plot, except that which was records in the previous
    /// format. This also causes all plot intensitities saved in this mode to turn into the default
    /// intensities from when they didn't have adjustable intensities. However, this is how it is kept
    /// handling these things in a way that is compatible with before.
    /// </summary>
    /// <param name="AIPlots"></param>
    /// <param name="Data"></param>
    public static void GetAIPlotsFromString_Old(int[] AIPlots, string Data)
    {
        if (Data != "")
        {
            string[] StrAIPlots = Data.Split(new char[] { '-' });
            if (StrAIPlots.Length > 0)
            {
                AIPlot Plot;
                for (int i = 0; i < StrAIPlots.Length; i++)
                {
                    // The old format lists plot indexes only, and each gets its default intensity.
                    // Values that are not already present are not cleared here.
                    Plot = (AIPlot)Convert.ToInt32(StrAIPlots[i]);
                    AIPlots[(int)Plot] = AIPlotData.Dictionary[(int)Plot].DefaultIntensity;
                }
            }
        }
    }
    public static void GetAIPlotsFromString_New(int[] AIPlots, string Data)
    {
        if (Data != "")
        {
            string[] StrAIPlots = Data.Split(new char[] { '-' });
            if (StrAIPlots.Length > 0)
            {
                AIPlot Plot;
                // Tokens are read in pairs. A trailing unpaired token is ignored.
                for (int i = 0; i + 1 < StrAIPlots.Length; i += 2)
                {
                    Plot = (AIPlot)Convert.ToInt32(StrAIPlots[i]);
                    AIPlots[(int)Plot] = Convert.ToInt32(StrAIPlots[i + 1]);
                }
            }
        }
    }

    public static string GetStringFromAIMinorFactions(int[] AIMinorFactions)
    {
        string RetVal = "";
        if (AIMinorFactions != null)
        {
            for (int i = 0; i < AIMinorFactions.Length; i++)
            {
                if (AIMinorFactions[i] <= 0) continue;
                if (RetVal != "") RetVal += "-";
                RetVal += i + "-" + AIMinorFactions[i];
            }
        }
        return RetVal;
    }
    /// <summary>
    /// For retrocompatibility reasons, this function creates a structure that is completely unable
    /// to record information about any other faction, except that which was records in the previous
    /// format. This also causes all plot intensitities saved in this mode to turn into the default
    /// intensities from when they didn't have adjustable intensities. However, this is how it is kept
    /// handling these things in a way that is compatible with before.
    /// </summary>
    /// <param name="AIMinorFactions"></param>
    /// <param name="Data"></param>
    public static void GetAIMinorFactionsFromString_Old(int[] AIMinorFactions, string Data)
    {
        if (Data != "")
        {
            string[] StrAIMinorFactions = Data.Split(new char[] { '-' });
            if (StrAIMinorFactions.Length > 0)
            {
                AIMinorFaction Faction;
                for (int i = 0; i < StrAIMinorFactions.Length; i++)
                {
                    Faction = (AIMinorFaction)Convert.ToInt32(StrAIMinorFactions[i]);
                    // Each listed faction gets its default intensity instead of a saved value.
                    AIMinorFactions[(int)Faction] = AIMinorFactionData.Dictionary[(int)Faction].DefaultIntensity;
                }
            }
        }
    }
    public static void GetAIMinorFactionsFromString_New(int[] AIMinorFactions, string Data)
    {
        if (Data != "")
        {
            string[] StrAIMinorFactions = Data.Split(new char[] { '-' });
            if (StrAIMinorFactions.Length > 0)
            {
                AIMinorFaction Faction;
                // Pairs are faction index then intensity. A duplicated index keeps the last value.
                for (int i = 0; i + 1 < StrAIMinorFactions.Length; i += 2)
                {
                    Faction = (AIMinorFaction)Convert.ToInt32(StrAIMinorFactions[i]);
                    AIMinorFactions[(int)Faction] = Convert.ToInt32(StrAIMinorFactions[i + 1]);
                }
            }
        }
    }

    public static string GetStringFromEnabledExpansions(bool[] EnabledExpansions)
    {
        string RetVal = "";
        if (EnabledExpansions != null)
        {
            // The flags are written as '-'-joined indexes, such as "1-3".
            for (Expansion i = Expansion.None; i < Expansion.Length; i++)
            {
                if (!EnabledExpansions[(int)i]) continue;
                if (RetVal != "") RetVal += "-";
                RetVal += (int)i;
            }
        }
        return RetVal;
    }
    public static void GetEnabledExpansionsFromString(bool[] EnabledExpansions, string Data)
    {
        for (int i = 0; i < EnabledExpansions.Length; i++) EnabledExpansions[i] = false;
        if (Data != "")
        {
            string[] StrEnabledExpansions = Data.Split(new char[] { '-' });
            if (StrEnabledExpansions.Length > 0)
            {
                for (int i = 0; i < StrEnabledExpansions.Length; i++)
                {
                    int ExpansionIndex = Convert.ToInt32(StrEnabledExpansions[i]);
                    // An index outside the array throws. Only this parser clears the array itself
                    // before it sets flags.
                    EnabledExpansions[ExpansionIndex] = true;
                }
            }
        }
    }

    public void DoOnEnabledExpansionsPossiblyChangedLogic()
    {
        HumanPlayerRoleData.ReinitializeListForEnabledExpansions();
    }

    public bool GetHasPlot(AIPlot plot)
    {
        if (FirstAIPlayerPlots[(int)plot] > 0)
        {
            return true;
        }
        else if (SecondAIPlayerPlots[(int)plot] > 0)
        {
            return true;
        }
        return false;
    }
    public bool GetHasMinorFaction(AIMinorFaction faction)
    {
        return AIMinorFactions[(int)faction] > 0;
    }
}
