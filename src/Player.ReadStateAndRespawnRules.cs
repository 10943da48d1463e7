/*
 * Restores a Player from a saved state string and answers role-based questions about what a human
 * player may do and what it respawns with. ReadStateString chooses the parser. A string not
 * starting with "00" is a fixed-position layout: PlayerNumberFromStateString picks the player and
 * ReadStateStringOld fills it. Otherwise the string is a list of tagged records, each a
 * two-character tag followed by a payload. Both paths end by choosing a default human role where
 * needed and calling ResetUnitTypes and DatabaseContent.ResetUnlockedShipTypes. The Get methods
 * return false or None for AI players first, then switch on HumanPlayerRole and throw for any role
 * value they don't list.
 */
using System;
using System.Collections.Generic;

public partial class Player {
    /// <summary>
    /// An empty string changes nothing. In the tagged format the string starts with "00", so its
    /// first record is the header that selects which player every later record writes to.
    /// </summary>
    public static void ReadStateString(string StateString) {
        if (StateString == "") return;
        if (!(StateString.StartsWith("00"))) {
            // Old layout: the first pipe-separated field is the index into Game.Instance.players,
            // and a negative result skips the read.
            int playerNumber = Player.PlayerNumberFromStateString(StateString);
            if (playerNumber >= 0) {
                Player player = Game.Instance.players[playerNumber];
                // ReadStateStringOld already sets the role and resets unit types, so only the AI
                // core unlocks are added afterwards.
                player.ReadStateStringOld(StateString);
                // AI players get these three core bonus types whatever the stored data listed.
                if (player.Type == PlayerType.AI) {
                    player.UnlockCoreBonusType(ForegroundObjectType.CoreFighter);
                    player.UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
                    player.UnlockCoreBonusType(ForegroundObjectType.CoreBattleCruiser);
                }
            }
        } else {
            // Each record is a two-character tag plus a payload, e.g. "073" is tag "07" with
            // payload "3", giving a handicap of 3.
            string[] records = StateString.Split('|');
            // payload lives outside the loop so the catch block can include the value being parsed
            // when it rethrows.
            string payload = "";
            string[] fields = null;
            // formatVersion comes from the header record and decides, after the loop, which
            // upgrade steps run for AI players.
            int formatVersion = 0;
            Player player = null;
            // Set when a "15" record supplies an explicit role, which stops the default role from
            // overriding it later.
            bool roleRead = false;
            foreach (string record in records) {
                // Records shorter than two characters, such as the empty text after a trailing
                // '|', carry no tag and are skipped.
                if (record.Length < 2) continue;
                try {
                    string tag = record.Substring(0, 2);
                    payload = record.Substring(2);
                    switch (tag) {
                    case "00": {
                        // Header fields in order: format version, player index, score, type, name,
                        // colour as an int, team.
                        fields = payload.Split(':');
                        formatVersion = Convert.ToInt32(fields[0]);
                        player = Game.Instance.players[Convert.ToInt32(fields[1])];
                        player.score = Convert.ToInt32(fields[2]);
                        player.Type = (PlayerType)Convert.ToInt32(fields[3]);
                        player.Name = fields[4];
                        player.Color = ColorMath.DeserializeFromInt(Convert.ToInt32(fields[5]));
                        player.Team = Convert.ToInt32(fields[6]);
                        // A player with a real name (not empty and not "???") or of type Player
                        // gets its score raised from 0 to 1, so later "Score > 0" checks treat it
                        // as an occupied slot.
                        if (((player.Name != "" && player.Name != "???") || player.Type == PlayerType.Player) && player.score == 0) player.score = 1;
                        break;
                    }
                    case "01": {
                        fields = payload.Split(':');
                        foreach (string techId in fields) player.ResearchTech((TechType)Convert.ToInt32(techId), true, false, true);
                        break;
                    }
                    case "02": {
                        fields = payload.Split(':');
                        foreach (string planetEntry in fields) {
                            string[] planetParts = planetEntry.Split(',');
                            // Each entry is "planet,amount"; a repeated planet key overwrites the
                            // earlier amount.
                            player.KnowledgeFromPlanets[Convert.ToInt32(planetParts[0])] = Convert.ToInt32(planetParts[1]);
                        }
                        break;
                    }
                    case "03": {
                        fields = payload.Split(':');
                        // Items are added to the existing collection without clearing it first, as
                        // in the "04", "05", "21", "24" and "25" records.
                        foreach (string unitType in fields) player.AIUnitCapturablePopulation.Add((ForegroundObjectType)Convert.ToInt32(unitType));
                        break;
                    }
                    case "04": {
                        fields = payload.Split(':');
                        foreach (string shipType in fields) player.UnlockedBonusShipTypes.Add((ShipType)Convert.ToInt32(shipType));
                        break;
                    }
                    case "05": {
                        fields = payload.Split(':');
                        foreach (string coreType in fields) player.UnlockedCoreBonusTypes.Add((ForegroundObjectType)Convert.ToInt32(coreType));
                        break;
                    }
                    case "06": {
                        fields = payload.Split(':');
                        // The stored number is a raw Int64 passed to FInt.Create, not a plain
                        // integer.
                        player.AIDifficulty = FInt.Create(Convert.ToInt64(fields[0]), false);
                        string[] aiTypeIds = fields[1].Split(',');
                        // A single id looks up a predefined entry in AITypeData.Dictionary; a
                        // comma list such as "3,7" builds a new AITypeData from those AIType
                        // values.
                        if (aiTypeIds.Length == 1) player.AITypeData = AITypeData.Dictionary[Convert.ToInt32(fields[1])];
                        else {
                            List<AIType> aiTypes = new List<AIType>();
                            for (int j = 0; j < aiTypeIds.Length; j++) aiTypes.Add((AIType)Convert.ToInt32(aiTypeIds[j]));
                            player.AITypeData = new AITypeData(aiTypes);
                        }
                        break;
                    }
                    case "07": player.HandicapInteger = Convert.ToInt32(payload); break;
                    case "08": {
                        fields = payload.Split(':');
                        // Metal is the sum of the first and third fields: "100:20:50" gives
                        // FInt.Create(100) plus FInt.Create(50), with knowledge 20.
                        player.storedMetal = FInt.Create(Convert.ToInt64(fields[0]), false);
                        player.storedKnowledge = Convert.ToInt32(fields[1]);
                        player.storedMetal += FInt.Create(Convert.ToInt64(fields[2]), false);
                        break;
                    }
                    case "09": {
                        fields = payload.Split(':');
                        // The first field of this record is not read.
                        player.ReinforcementCounter = Convert.ToInt32(fields[1]);
                        player.AIProgressionLevelTotal = Convert.ToInt32(fields[2]);
                        player.NegativeAIProgressionOffset = Convert.ToInt32(fields[3]);
                        // A four-field record leaves extraAIPFloor at its current value.
                        if (fields.Length > 4) player.extraAIPFloor = Convert.ToInt32(fields[4]);
                        break;
                    }
                    case "10": player.Stats = PlayerStats.ReadCommaString(payload); break;
                    case "11": {
                        fields = payload.Split(':');
                        // These write into the current GalaxySettings object; a later "13" record
                        // replaces that whole object and discards them.
                        player.GalaxySettings.PauseAllConstructors = Convert.ToBoolean(fields[0]);
                        player.GalaxySettings.IsShipMovementGrouped = Convert.ToBoolean(fields[1]);
                        player.LastHomeCoreLevel = Convert.ToInt32(fields[2]);
                        player.LastHomeCoreCreatedSecond = Convert.ToInt32(fields[3]);
                        break;
                    }
                    case "12": {
                        fields = payload.Split(':');
                        player.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Convert.ToInt32(fields[0]);
                        player.ResistanceFighterCounter = Convert.ToInt32(fields[1]);
                        player.MarauderCounter = Convert.ToInt32(fields[2]);
                        player.LastMiningGolemGameSecond = Convert.ToInt32(fields[3]);
                        player.LastRebelColonyGameSecond = Convert.ToInt32(fields[4]);
                        player.LastAutoAIProgressIncrementGameSecond = Convert.ToInt32(fields[5]);
                        player.LastAIScrapWaveGameSecond = Convert.ToInt32(fields[6]);
                        // Fields 7 to 10 are optional, and each is applied only if the record is
                        // long enough to hold it.
                        if (fields.Length > 7) player.PreservationWardenCounter = Convert.ToInt32(fields[7]);
                        if (fields.Length > 8) player.RoamingEnclaveCounter = Convert.ToInt32(fields[8]);
                        if (fields.Length > 9) player.ChampionCounter = Convert.ToInt32(fields[9]);
                        if (fields.Length > 10) player.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = Convert.ToInt32(fields[10]);
                        break;
                    }
                    case "13": player.GalaxySettings = PlayerGalaxySettings.DeserializeFromString(payload); break;
                    case "14": {
                        // Sections are separated by ';' and each is "planetKey:settings". The
                        // dictionary is cleared first so only the saved planets remain.
                        fields = payload.Split(';');
                        player.PerPlanetSettings.Clear();
                        string[] planetEntries = fields;
                        foreach (string planetEntry in planetEntries) {
                            string[] parts = planetEntry.Split(':');
                            int key = Convert.ToInt32(parts[0]);
                            player.PerPlanetSettings[key] = PlayerPlanetSettings.DeserializeFromString(parts[1]);
                        }
                        break;
                    }
                    // Recording that a role was read keeps the default-role step below from
                    // replacing it.
                    case "15": player.HumanPlayerRole = (HumanPlayerRole)Convert.ToInt32(payload); roleRead = true; break;
                    case "16": {
                        fields = payload.Split(':');
                        player.ExperiencePoints = Convert.ToInt32(fields[0]);
                        player.ExperienceLevel = Convert.ToInt32(fields[1]);
                        break;
                    }
                    case "17": {
                        fields = payload.Split(':');
                        player.HideAITypeOnGalaxyStats = Configuration.ReadBool(fields[0]);
                        player.HideAIDifficultyOnGalaxyStats = Configuration.ReadBool(fields[1]);
                        player.HideHandicapOnGalaxyStats = Configuration.ReadBool(fields[2]);
                        break;
                    }
                    case "18": player.SlotIsReservedInLobby = Configuration.ReadBool(payload); break;
                    case "19": player.SpentModuleUnlockPoints = Convert.ToInt32(payload); break;
                    case "20": player.CurrentlySelectedHeroUnitType = (ForegroundObjectType)Convert.ToInt32(payload); break;
                    case "21": {
                        fields = payload.Split(':');
                        for (int i = 0; i < fields.Length; i++) player.LastChosenHeroUnitModuleLoadout.Add((ForegroundObjectType)Convert.ToInt32(fields[i]));
                        break;
                    }
                    case "22": player.StoredShadowCapacitor = Convert.ToInt32(payload); break;
                    case "23": {
                        fields = payload.Split(';');
                        // The loop runs over the array length, so the payload needs at least that
                        // many ';' sections; any extra sections are ignored.
                        for (int i = 0; i < player.PerControlGroupSettings.Length; i++) player.PerControlGroupSettings[i] = PlayerControlGroupSettings.DeserializeFromString(fields[i]);
                        break;
                    }
                    case "24": {
                        fields = payload.Split(':');
                        string[] specialTypes = fields;
                        foreach (string specialType in specialTypes) player.UnlockedSpecialTypes.Add((ForegroundObjectType)Convert.ToInt32(specialType));
                        break;
                    }
                    case "25": {
                        fields = payload.Split(':');
                        string[] corruptedTypes = fields;
                        foreach (string shipType in corruptedTypes) player.CorruptedBonusShipTypes.Add((ShipType)Convert.ToInt32(shipType));
                        break;
                    }
                    case "26": {
                        fields = payload.Split(':');
                        player.AISalvage = Convert.ToInt64(fields[0]);
                        player.GameSecondOfLastTimeAISalvageIncreasedFromZero = Convert.ToInt32(fields[1]);
                        if (fields.Length > 2) player.GameSecondOfLastSalvageWave = Convert.ToInt32(fields[2]);
                        break;
                    }
                    // Tag "27" is accepted and ignored, and tags with no case fall through the
                    // switch without effect.
                    case "27": break;
                    case "28": {
                        fields = payload.Split(':');
                        player.SurplusWaveStrengthDonatedFromReinforcements = FInt.Create(Convert.ToInt64(fields[0]), false);
                        // The second and third fields are read only together, when at least three
                        // fields exist; a two-field record leaves both values unchanged.
                        if (fields.Length > 2) {
                            player.AccumulatedStrengthForNextWave = FInt.Create(Convert.ToInt64(fields[1]), false);
                            player.NumberOfEntryPointsDetectedAfterAnnouncingLastWave = Convert.ToInt32(fields[2]);
                        }
                        if (fields.Length > 3) player.WaitingBasedMultiplierForNextNormalWave = FInt.Create(Convert.ToInt64(fields[3]), false);
                        if (fields.Length > 4) player.CannotBuildWarheadFlaggedThingsUntil = Convert.ToInt32(fields[4]);
                        if (fields.Length > 5) player.SurplusCPAStrengthDonatedFromReinforcements = FInt.Create(Convert.ToInt64(fields[5]), false);
                        if (fields.Length > 6) player.TotalNormalWavesSentThusFar = Convert.ToInt32(fields[6]);
                        break;
                    }
                    case "29": {
                        // An empty payload leaves MimeSalvagedTypes untouched, and empty entries
                        // from doubled ':' separators are skipped below.
                        if (payload.Length <= 0) break;
                        fields = payload.Split(':');
                        string[] mimeEntries = fields;
                        foreach (string entry in mimeEntries) {
                            if (entry.Length <= 0) continue;
                            // Each entry is "type,count". Entries with fewer than two parts are
                            // skipped.
                            string[] parts = entry.Split(',');
                            if (parts.Length >= 2) player.MimeSalvagedTypes[(ForegroundObjectType)Convert.ToInt32(parts[0])] = Convert.ToInt32(parts[1]);
                        }
                        break;
                    }
                    }
                } catch (Exception ex) {
                    // Any parse or index error in a record is rethrown with the raw record and
                    // payload prepended, which makes the failing record visible.
                    throw new Exception(record + "\n" + payload + "\n" + ex);
                }
            }
            // Runs after every record is applied, so it sees the final type, AI types and
            // progression total.
            if (player.Type == PlayerType.AI) {
                player.UnlockCoreBonusType(ForegroundObjectType.CoreFighter);
                player.UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
                player.UnlockCoreBonusType(ForegroundObjectType.CoreBattleCruiser);
                // AI players never keep a human role, even if a "15" record set one.
                player.HumanPlayerRole = HumanPlayerRole.None;
                // For versions below 2, special types are picked with a generator seeded from
                // saved values, so the same save gives the same picks. For example, Number 2,
                // first AI type 5 and total 60 give seed 20 + 50 + 60 = 130, and then 20 draws are
                // discarded.
                if (formatVersion < 2) {
                    int seed = player.Number * 10 + ((int)player.AITypeData.AITypes[0] * 10) + player.aIProgressionLevelTotal;
                    MersenneTwister twister = new MersenneTwister(seed);
                    int skipCount = player.Number * 10;
                    for (int k = 0; k < skipCount; k++) twister.Next();
                    // With none unlocked, one type comes from MainCombatGuardiansI. The loop then
                    // calls AIGuardiansI once for each step from the current count up to 3, so a
                    // count of 1 gives two more calls.
                    if (player.UnlockedSpecialTypes.Count <= 0) player.UnlockRandomSpecialType(BuyCategory.MainCombatGuardiansI, twister);
                    for (int n = player.UnlockedSpecialTypes.Count; n < 3; n++) player.UnlockRandomSpecialType(BuyCategory.AIGuardiansI, twister);
                }
                // For versions below 3, three DireGuardians picks use the same seed formula but
                // discard Number * 13 draws, e.g. 26 for player 2, so the sequence differs from
                // the one above.
                if (formatVersion < 3) {
                    int seed2 = player.Number * 10 + ((int)player.AITypeData.AITypes[0] * 10) + player.aIProgressionLevelTotal;
                    MersenneTwister twister2 = new MersenneTwister(seed2);
                    int skipCount2 = player.Number * 13;
                    for (int k = 0; k < skipCount2; k++) twister2.Next();
                    for (int n = 0; n < 3; n++) player.UnlockRandomSpecialType(BuyCategory.DireGuardians, twister2);
                }
            } else if (!roleRead && (player.Type == PlayerType.Player || (player.Type == PlayerType.Closed && player.Score > 0))) {
                player.HumanPlayerRole = HumanPlayerRole.Normal;
            }
            // Ensures Stats is non-null even when no "10" record was present.
            if (player.Stats == null) player.Stats = new PlayerStats();
            // These resets come last so they work from the fully restored unlock lists.
            player.ResetUnitTypes();
            DatabaseContent.ResetUnlockedShipTypes();
        }
    }
    /// <summary>
    /// Fixed-position layout: field 0 is the player index, and fields 1 to 12 are read without
    /// length checks, so a shorter string throws. Fields 6 and 13 are not read, and later fields
    /// are optional with defaults.
    /// </summary>
    public void ReadStateStringOld(string StateString) {
        if (StateString == "") return;
        string[] fields = StateString.Split('|');
        score = Convert.ToInt32(fields[1]);
        Type = (PlayerType)Convert.ToInt32(fields[2]);
        Name = fields[3];
        Color = ColorMath.DeserializeFromInt(Convert.ToInt32(fields[4]));
        if (((Name != "" && Name != "???") || Type == PlayerType.Player) && score == 0) score = 1;
        if (fields[5] != "") {
            string[] techIds = fields[5].Split(':');
            foreach (string techId in techIds) ResearchTech((TechType)Convert.ToInt32(techId), true, false, true);
        }
        // A value containing "A" is a raw number for FInt.Create once the "A" is removed ("1500A"
        // becomes FInt.Create(1500)); otherwise it is an integer cast to FInt ("3" becomes
        // (FInt)3).
        if (fields[7].IndexOf("A") >= 0) AIDifficulty = FInt.Create(Convert.ToInt64(fields[7].Replace("A", "")), false);
        else AIDifficulty = (FInt)Convert.ToInt32(fields[7]);
        if (fields[10].IndexOf("A") >= 0) storedMetal = FInt.Create(Convert.ToInt64(fields[10].Replace("A", "")), false);
        else storedMetal = (FInt)Convert.ToInt32(fields[10]);
        if (fields.Length > 15) {
            if (fields[15].IndexOf("A") >= 0) storedMetal += FInt.Create(Convert.ToInt64(fields[15].Replace("A", "")), false);
            else storedMetal += (FInt)Convert.ToInt32(fields[15]);
        } else storedMetal += (FInt)5000;
        AITypeData = AITypeData.Dictionary[Convert.ToInt32(fields[8])];
        HandicapInteger = Convert.ToInt32(fields[9]);
        storedKnowledge = Convert.ToInt32(fields[11]);
        if (fields[12] != "") {
            string[] planetEntries = fields[12].Split(':');
            foreach (string planetEntry in planetEntries) {
                string[] planetParts = planetEntry.Split(',');
                KnowledgeFromPlanets[Convert.ToInt32(planetParts[0])] = Convert.ToInt32(planetParts[1]);
            }
        }
        if (fields.Length > 14) ReinforcementCounter = Convert.ToInt32(fields[14]);
        if (fields.Length > 20) {
            // An "A" value is stored as is; a plain value is multiplied by 10, so "6" becomes 60.
            // The default is 0.
            if (fields[20].IndexOf("A") >= 0) NegativeAIProgressionOffset = Convert.ToInt32(fields[20].Replace("A", ""));
            else NegativeAIProgressionOffset = Convert.ToInt32(fields[20]) * 10;
        } else NegativeAIProgressionOffset = 0;
        if (fields.Length > 16) {
            if (fields[16].IndexOf("A") >= 0) AIProgressionLevelTotal = Convert.ToInt32(fields[16].Replace("A", ""));
            else AIProgressionLevelTotal = Convert.ToInt32(fields[16]) * 10;
        } else AIProgressionLevelTotal = 60;
        if (fields.Length > 17) Stats = PlayerStats.ReadCommaString(fields[17]);
        else Stats = new PlayerStats();
        if (fields.Length > 18 && fields[18] != "") {
            string[] capturableTypes = fields[18].Split(':');
            foreach (string unitType in capturableTypes) AIUnitCapturablePopulation.Add((ForegroundObjectType)Convert.ToInt32(unitType));
        }
        // A "0" in field 19 is treated the same as an empty list.
        if (fields.Length > 19 && fields[19] != "" && fields[19] != "0") {
            string[] bonusShipTypes = fields[19].Split(':');
            foreach (string shipType in bonusShipTypes) UnlockedBonusShipTypes.Add((ShipType)Convert.ToInt32(shipType));
        }
        if (fields.Length > 21) Team = Convert.ToInt32(fields[21]);
        else Team = 1;
        if (fields.Length > 22 && fields[22] != "") {
            string[] coreBonusTypes = fields[22].Split(':');
            foreach (string coreType in coreBonusTypes) UnlockedCoreBonusTypes.Add((ForegroundObjectType)Convert.ToInt32(coreType));
        }
        // A fresh settings object is created, so both flags below have a value whether or not
        // their fields exist.
        GalaxySettings = new PlayerGalaxySettings();
        if (fields.Length > 24) GalaxySettings.PauseAllConstructors = Convert.ToBoolean(fields[24]);
        else GalaxySettings.PauseAllConstructors = false;
        if (fields.Length > 25) GalaxySettings.IsShipMovementGrouped = Convert.ToBoolean(fields[25]);
        else GalaxySettings.IsShipMovementGrouped = false;
        if (fields.Length > 28) LastCrossPlanetGameSecond_FirstAIPlayerOnly = Convert.ToInt32(fields[28]);
        int formatVersion = 0;
        if (fields.Length > 29) formatVersion = Convert.ToInt32(fields[29]);
        // Saves without field 29, or with version 0, get 25000 metal and 9000 knowledge added
        // through the StoredMetal and StoredKnowledge properties.
        if (formatVersion < 1) {
            StoredMetal += 25000;
            StoredKnowledge += 9000;
        }
        if (fields.Length > 30) LastHomeCoreLevel = Convert.ToInt32(fields[30]);
        if (fields.Length > 31) LastHomeCoreCreatedSecond = Convert.ToInt32(fields[31]);
        if (fields.Length > 32) MarauderCounter = Convert.ToInt32(fields[32]);
        if (fields.Length > 33) ResistanceFighterCounter = Convert.ToInt32(fields[33]);
        if (fields.Length > 34) LastMiningGolemGameSecond = Convert.ToInt32(fields[34]);
        if (fields.Length > 35) LastRebelColonyGameSecond = Convert.ToInt32(fields[35]);
        if (fields.Length > 36) LastAutoAIProgressIncrementGameSecond = Convert.ToInt32(fields[36]);
        // An empty field 37 is skipped rather than parsed, which would throw.
        if (fields.Length > 37 && fields[37].Length > 0) LastAIScrapWaveGameSecond = Convert.ToInt32(fields[37]);
        // This layout stores no role, so a human-type slot or a Closed slot with a positive score
        // is always set to Normal.
        if (Type == PlayerType.Player || (Type == PlayerType.Closed && Score > 0)) {
            HumanPlayerRole = HumanPlayerRole.Normal;
        }
        ResetUnitTypes();
        DatabaseContent.ResetUnlockedShipTypes();
    }
    /// <summary>
    /// Returns -1 only for an empty string; a non-numeric first field throws from Convert.ToInt32.
    /// </summary>
    public static int PlayerNumberFromStateString(string StateString) {
        if (StateString == "") return -1;
        string[] fields = StateString.Split('|');
        return Convert.ToInt32(fields[0]);
    }
    /// <summary>
    /// AI player types may never take a role. From None any role is allowed. Normal may change only
    /// to NormalAndFreeAgent. HelperOnly may change to Normal, FreeAgent or NormalAndFreeAgent.
    /// FreeAgent and NormalAndFreeAgent may not change at all.
    /// </summary>
    public bool GetMayChangeToRole(HumanPlayerRoleData ProposedRole, PlayerType ProposedPlayerType) {
        if (ProposedPlayerType == PlayerType.AI) return false;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.MayChangeToRole: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return true;
        case HumanPlayerRole.Normal: return ProposedRole.Role == HumanPlayerRole.NormalAndFreeAgent;
        case HumanPlayerRole.FreeAgent: return false;
        case HumanPlayerRole.NormalAndFreeAgent: return false;
        case HumanPlayerRole.HelperOnly: {
            if (ProposedRole.Role != HumanPlayerRole.Normal && ProposedRole.Role != HumanPlayerRole.FreeAgent)
                return ProposedRole.Role == HumanPlayerRole.NormalAndFreeAgent;
            return true;
        }
        }
    }
    /// <summary>
    /// Only Normal and NormalAndFreeAgent roles can receive resources or ships. A Closed slot needs
    /// Score above 1, so a slot whose score was only raised from 0 to 1 at load does not qualify.
    /// </summary>
    public bool GetMayBeGivenResourcesOrShips() {
        if (Type == PlayerType.AI) return false;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.MayBeGivenResourcesOrShips: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return false;
        case HumanPlayerRole.Normal:
        case HumanPlayerRole.NormalAndFreeAgent: {
            if (Type != PlayerType.Player)
                return Type == PlayerType.Closed && Score > 1;
            return true;
        }
        case HumanPlayerRole.FreeAgent: return false;
        case HumanPlayerRole.HelperOnly: return false;
        }
    }
    /// <summary>
    /// For non-AI players this depends only on role: the Normal and NormalAndFreeAgent roles start
    /// with a home station.
    /// </summary>
    public bool GetStartsWithHumanHomeCommandStation() {
        if (Type == PlayerType.AI) return false;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.GetsHumanHomeCommandStation: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return false;
        case HumanPlayerRole.Normal:
        case HumanPlayerRole.NormalAndFreeAgent: return true;
        case HumanPlayerRole.FreeAgent: return false;
        case HumanPlayerRole.HelperOnly: return false;
        }
    }
    /// <summary>
    /// Only the free-agent roles start with a hero, namely the currently selected hero type, which
    /// may itself be None.
    /// </summary>
    public ForegroundObjectType GetStartingHeroUnitType() {
        if (Type == PlayerType.AI) return ForegroundObjectType.None;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.GetStartingHeroUnitType: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return ForegroundObjectType.None;
        case HumanPlayerRole.Normal: return ForegroundObjectType.None;
        case HumanPlayerRole.FreeAgent:
        case HumanPlayerRole.NormalAndFreeAgent: return CurrentlySelectedHeroUnitType;
        case HumanPlayerRole.HelperOnly: return ForegroundObjectType.None;
        }
    }
    /// <summary>
    /// A Normal or NormalAndFreeAgent player qualifies when every condition holds: it is type
    /// Player or a Closed slot with Score above 1, it has no command station cores and no home
    /// stations, its last home core was created before the current game second, the game is not
    /// over, and the campaign is not in defender mode.
    /// </summary>
    public bool GetShouldRespawnHumanHomeCommandStation() {
        if (Type == PlayerType.AI) return false;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.GetShouldRespawnHumanHomeCommandStation: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return false;
        case HumanPlayerRole.Normal:
        case HumanPlayerRole.NormalAndFreeAgent:
            if ((Type == PlayerType.Player || (Type == PlayerType.Closed && Score > 1)) && CommandStationCores.Count == 0 && CommandStationsHome.Count == 0 && LastHomeCoreCreatedSecond < Game.Instance.GameSecond && !Game.Instance.IsGameOver && !Game.Instance.Options.Campaign.IsDefender) {
                return true;
            }
            return false;
        case HumanPlayerRole.FreeAgent: return false;
        case HumanPlayerRole.HelperOnly: return false;
        }
    }
    /// <summary>
    /// A free-agent player respawns a hero only with no hero ships alive and a
    /// StoredShadowCapacitor of at least 100; at 99 it waits.
    /// </summary>
    public bool GetShouldRespawnHeroUnit() {
        if (Type == PlayerType.AI) return false;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.GetShouldRespawnHeroUnit: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return false;
        case HumanPlayerRole.Normal: return false;
        case HumanPlayerRole.FreeAgent:
        case HumanPlayerRole.NormalAndFreeAgent:
            if (HumanHeroShips.Count > 0) return false;
            if (StoredShadowCapacitor < 100) return false;
            return true;
        case HumanPlayerRole.HelperOnly: return false;
        }
    }
    /// <summary>
    /// Uses the same type checks as GetMayBeGivenResourcesOrShips, then picks a station tier from
    /// the highest AITechLevel among AI players (at least 1).
    /// </summary>
    public ForegroundObjectType GetRespawnHomeCommandStationType() {
        if (Type == PlayerType.AI) return ForegroundObjectType.None;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.GetRespawnUnitType: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return ForegroundObjectType.None;
        case HumanPlayerRole.Normal:
        case HumanPlayerRole.NormalAndFreeAgent: {
            if (Type != PlayerType.Player && (Type != PlayerType.Closed || Score <= 1))
                return ForegroundObjectType.None;
            ForegroundObjectType result = ForegroundObjectType.OrbitalCommandStationHomeCore;
            int highestTechLevel = 1;
            Player[] players = Game.Instance.players;
            foreach (Player player in players) {
                if (player.Type == PlayerType.AI && player.AITechLevel > highestTechLevel) highestTechLevel = player.AITechLevel;
            }
            // This raises the stored LastHomeCoreLevel as a side effect and never lowers it. With
            // AI tech levels 2 and 4, the level becomes 4 and the result is the III station.
            if (LastHomeCoreLevel < highestTechLevel) LastHomeCoreLevel = highestTechLevel;
            if (LastHomeCoreLevel >= 3) result = ForegroundObjectType.OrbitalCommandStationHomeCoreIII;
            else if (LastHomeCoreLevel == 2) result = ForegroundObjectType.OrbitalCommandStationHomeCoreII;
            return result;
        }
        case HumanPlayerRole.FreeAgent: return ForegroundObjectType.None;
        case HumanPlayerRole.HelperOnly: return ForegroundObjectType.None;
        }
    }
    /// <summary>
    /// Uses the same role mapping as GetStartingHeroUnitType: only the free-agent roles return the
    /// selected hero type.
    /// </summary>
    public ForegroundObjectType GetRespawnHeroType() {
        if (Type == PlayerType.AI) return ForegroundObjectType.None;
        switch (HumanPlayerRole) {
        default: throw new Exception("Player.GetRespawnUnitType: unexpected current role: " + HumanPlayerRole);
        case HumanPlayerRole.None: return ForegroundObjectType.None;
        case HumanPlayerRole.Normal: return ForegroundObjectType.None;
        case HumanPlayerRole.FreeAgent:
        case HumanPlayerRole.NormalAndFreeAgent: return CurrentlySelectedHeroUnitType;
        case HumanPlayerRole.HelperOnly: return ForegroundObjectType.None;
        }
    }
}
