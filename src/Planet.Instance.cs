/*
 * Builds the planet's intel tooltip as a list of styled text lines, and answers unit-count and
 * proximity queries for the planet. GetPlanetSummary makes several passes over AllUnitLists. Each
 * pass filters units by owner, health, removal flag and, for units outside the viewer's team,
 * scouting time. It tallies them into the shared WorkingShipCount or WorkingShipLevelCount
 * dictionary-plus-list pairs and renders the tallies into wrapped strings. Those working
 * collections are cleared before each pass, so their contents only mean something within one pass.
 * The finished list is cached per game second in planetSummary, while the HasAny and GetCount
 * methods scan FgPlayerUnits, the count methods also FgColdStorageUnits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;


public partial class Planet
{
  /// <summary>
  /// Rebuilds the summary at most once per game second and always hands back the same planetSummary
  /// list object, so a caller's reference is cleared and refilled in place on the next rebuild.
  /// Sections are appended in order: name, notes, own ships, allied ships, enemy ships and levels,
  /// scouting or income, reinforcement, supply, priority, knowledge and resources. Icon rows are
  /// inserted afterwards just below the name.
  /// </summary>
  public List<TextLine> GetPlanetSummary(UnityRenderer R)
  {
    if (this.planetSummary == null) this.planetSummary = new List<TextLine>();
    // A summary already built during this game second, or stamped with a later second, is returned
    // unchanged without any rescan.
    if (LastSummaryGenerationSecond >= Game.Instance.GameSecond)
    {
      return this.planetSummary;
    }
    // The icon indexes and lists are filled by the icon pass further down and rendered at the end;
    // clearing them here stops counts from the previous rebuild from accumulating.
    this.IntelSummaryTopIndex.Clear();
    this.IntelSummaryTopList.Clear();
    this.IntelSummaryBottomIndex.Clear();
    this.IntelSummaryBottomList.Clear();
    planetSummary.Clear();
    // isOwned means the controlling player is on the local viewer's team, not necessarily the
    // viewer.
    bool isOwned = Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
    // A LastScoutedGameSecond of 0 reads as never scouted; a planet held by the viewer's team
    // always counts as scouted.
    bool isScouted = LastScoutedGameSecond > 0 || isOwned;
    // For a never-scouted planet this is the whole elapsed game time, which then only affects the
    // colour of the last-scouted line.
    int secondsSinceScouted = Game.Instance.GameSecond - this.LastScoutedGameSecond;
    this.planetSummary.Add(new TextLine("Nm", Language.Current.GetValue("PlanetIntel1") + this.Name + Language.Current.GetValue("PlanetIntel2"), FontType.MediumTooltip, ColorMath.A150Gray, 450));
    if (this.Notes != "")
    {
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("PlanetNotes"), FontType.MediumTooltip, ColorMath.White, 450));
      this.planetSummary.Add(new TextLine("", this.Notes, FontType.SmallInfo, ColorMath.White, 450));
    }
    // Own-ships pass: only the viewer's own live, non-minor-faction units, counted per
    // IntelShipTypeMyTeam. Units flagged ShowIconOnIntelSummary are left out because they appear
    // in the icon rows instead.
    this.WorkingShipCountData.Clear();
    this.WorkingShipCountList.Clear();
    List<ForegroundObject> searchList = null;
    for (int i = 0; i < this.AllUnitLists.Length; i++)
    {
      searchList = this.AllUnitLists[i];
      foreach (ForegroundObject FG in searchList)
      {
        if (FG.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ||
          FG.ActionStatus == ActionStatus.MinorFaction ||
          FG.Health <= 0 ||
          FG.ToBeRemoved ||
          FG.UnitData.Immutable.ShowIconOnIntelSummary)
        {
          continue;
        }
        // The dictionary gives lookup by type and the list gives a sortable view of the same
        // ShipCountData objects, so each type appears once in the list and repeats only bump that
        // shared object's ShipCount.
        if (this.WorkingShipCountData.ContainsKey(FG.UnitData.Immutable.IntelShipTypeMyTeam)) this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam].ShipCount++;
        else
        {
          ShipCountData Data = new ShipCountData(FG.UnitData.Immutable.IntelShipTypeMyTeam);
          this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam] = Data;
          this.WorkingShipCountList.Add(Data);
        }
      }
    }
    // Alphabetical by display string, so the output order does not depend on the order of the unit
    // lists.
    this.WorkingShipCountList.Sort((s1, s2) => s1.ShipTypeString.CompareTo(s2.ShipTypeString));

    string sSelfUnits = "";
    string sOtherUnits = "";
    int countSelfUnits = 0;
    int countOtherUnits = 0;

    // Entries split into mobile military types and everything else, joined by four spaces. Mobile
    // entries wrap after every 5 and others after every 4. With six mobile types A to F, the
    // counter reaches 5 on the first line; the sixth entry resets it to 0 and appends "\n", giving
    // "A: n    B: n    C: n    D: n    E: n\nF: n".
    foreach (ShipCountData Data in this.WorkingShipCountList)
    {
      if (DatabaseContent.MobileMilitaryShipTypes[(int)Data.ShipType])
      {
        if (sSelfUnits != "")
        {
          if (countSelfUnits == 5)
          {
            countSelfUnits = 0;
            sSelfUnits += "\n";
          }
          else
            sSelfUnits += "    ";
        }
        sSelfUnits += Data.ShipTypeString + ": " + Data.ShipCount;
        countSelfUnits++;
      }
      else
      {
        if (sOtherUnits != "")
        {
          if (countOtherUnits == 4)
          {
            countOtherUnits = 0;
            sOtherUnits += "\n";
          }
          else
            sOtherUnits += "    ";
        }
        sOtherUnits += Data.ShipTypeString + ": " + Data.ShipCount;
        countOtherUnits++;
      }
    }

    // A blank TinyBold black line serves as vertical spacing before each section heading.
    if (sSelfUnits != "")
    {
      this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("YourShips"), FontType.MediumTooltip, ColorMath.YouBlue, 450));
      this.planetSummary.Add(new TextLine("", sSelfUnits, FontType.MediumSmallerInfo, ColorMath.YouBlue, 450));
    }
    // The heading is added here only when the mobile part did not already add it, so "YourShips"
    // appears at most once.
    if (sOtherUnits != "")
    {
      if (sSelfUnits == "")
      {
        this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
        this.planetSummary.Add(new TextLine("", Language.Current.GetValue("YourShips"), FontType.MediumTooltip, ColorMath.YouBlue, 450));
      }
      this.planetSummary.Add(new TextLine("", sOtherUnits, FontType.MediumSmallerInfo, ColorMath.YouBlue, 450));
    }
    
    // The allied pass reuses the same working collections, so they are cleared again first.
    this.WorkingShipCountData.Clear();
    this.WorkingShipCountList.Clear();
    searchList = null;
    for (int i = 0; i < this.AllUnitLists.Length; i++)
    {
      searchList = this.AllUnitLists[i];
      foreach (ForegroundObject FG in searchList)
      {
        if (FG.Health <= 0 ||
          FG.ToBeRemoved ||
          FG.UnitData.Immutable.ShowIconOnIntelSummary)
        {
          continue;
        }
        // A minor-faction unit counts as allied only if the planet is scouted, the unit existed at
        // or before the last scout, and its stance is PlayerAlly.
        if (FG.ActionStatus == ActionStatus.MinorFaction)
        {
          if (!isScouted ||
            FG.ExistedSinceGameSecond > LastScoutedGameSecond)
          {
            continue;
          }
          MinorFactionStance Stance = FG.UnitData.Immutable.MinorFactionStance;
          if (Stance != MinorFactionStance.PlayerAlly) continue;
        }
        else
        {
          // A non-minor unit counts as allied only when a different player on the viewer's team
          // owns it; the viewer's own units were handled by the first pass. No scouting cutoff
          // applies to these.
          if (FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ||
              !Player.AreSameTeam(FG.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
          {
            continue;
          }
        }
        if (this.WorkingShipCountData.ContainsKey(FG.UnitData.Immutable.IntelShipTypeMyTeam)) this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam].ShipCount++;
        else
        {
          ShipCountData Data = new ShipCountData(FG.UnitData.Immutable.IntelShipTypeMyTeam);
          this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam] = Data;
          this.WorkingShipCountList.Add(Data);
        }
      }
    }
    this.WorkingShipCountList.Sort((s1, s2) =>  s1.ShipTypeString.CompareTo(s2.ShipTypeString));

    string sSelfUnits2 = "";
    string sOtherUnits2 = "";
    int countSelfUnits2 = 0;
    int countOtherUnits2 = 0;

    foreach (ShipCountData Data in this.WorkingShipCountList)
    {
      if (DatabaseContent.MobileMilitaryShipTypes[(int)Data.ShipType])
      {
        if (sSelfUnits2 != "")
        {
          if (countSelfUnits2 == 5)
          {
            countSelfUnits2 = 0;
            sSelfUnits2 += "\n";
          }
          else
            sSelfUnits2 += "    ";
        }
        sSelfUnits2 += Data.ShipTypeString + ": " + Data.ShipCount;
        countSelfUnits2++;
      }
      else
      {
        if (sOtherUnits2 != "")
        {
          if (countOtherUnits2 == 4)
          {
            countOtherUnits2 = 0;
            sOtherUnits2 += "\n";
          }
          else
            sOtherUnits2 += "    ";
        }
        sOtherUnits2 += Data.ShipTypeString + ": " + Data.ShipCount;
        countOtherUnits2++;
      }
    }

    if (sSelfUnits2 != "")
    {
      this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("AlliedShips"), FontType.MediumTooltip, ColorMath.AlliesYellow, 450));
      this.planetSummary.Add(new TextLine("", sSelfUnits2, FontType.MediumSmallerInfo, ColorMath.AlliesYellow, 450));
    }
    if (sOtherUnits2 != "")
    {
      if (sSelfUnits2 == "")
      {
        this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
        this.planetSummary.Add(new TextLine("", Language.Current.GetValue("AlliedShips"), FontType.MediumTooltip, ColorMath.AlliesYellow, 450));
      }
      this.planetSummary.Add(new TextLine("", sOtherUnits2, FontType.MediumSmallerInfo, ColorMath.AlliesYellow, 450));
    }

    // These strings stay empty when the planet is neither scouted nor owned, which selects the
    // "Unscouted" text below. Since isScouted already includes isOwned, isScoutedOrDetected ends
    // up equal to isScouted.
    string sMobileEnemyUnits = "";
    string sImmobileEnemyUnits = "";
    string sLevels = "";
    bool isScoutedOrDetected = false;
    if (isScouted || isOwned)
    {
      isScoutedOrDetected = true;
      // Any enemy planetary cloaker recorded in TeamUnits[0] masks the type of every enemy counted
      // below.
      bool hasEnemyPlanetaryCloakers = TeamUnits[0].EnemyPlanetaryCloakers.Count > 0;
      //ENEMY SHIPS's MOBILE LIST
      this.WorkingShipCountData.Clear();
      this.WorkingShipCountList.Clear();
      searchList = null;
      for (int i = 0; i < this.AllUnitLists.Length; i++)
      {
        searchList = this.AllUnitLists[i];
        foreach (ForegroundObject FG in searchList)
        {
          // On planets not held by the viewer's team, units that appeared after the last scout are
          // hidden, so the list shows what was present at scouting time.
          if (
            (isOwned == false && FG.ExistedSinceGameSecond > LastScoutedGameSecond) ||
            FG.Health <= 0 ||
            FG.ToBeRemoved ||
            FG.UnitData.Immutable.ShowIconOnIntelSummary)
          {
            continue;
          }
          // Minor-faction units count as enemies unless their stance is PlayerAlly; non-minor
          // units on the viewer's team are skipped.
          if (FG.ActionStatus == ActionStatus.MinorFaction)
          {
            MinorFactionStance Stance = FG.UnitData.Immutable.MinorFactionStance;
            if (Stance == MinorFactionStance.PlayerAlly)
              continue;
          }
          else
          {
            if (Player.AreSameTeam(FG.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
            {
              continue;
            }
          }

          // Type precedence: tachyon-immune units always report as PermaCloaked. Otherwise, with
          // an enemy planetary cloaker present, every unit reports as Cloaked and they collapse
          // into one count. Failing both, the enemy-facing intel type is used.
          ShipType reportedShipType;
          if (FG.UnitData.Immutable.IsImmuneToTachyonBeams) reportedShipType = ShipType.PermaCloaked;
          else reportedShipType = hasEnemyPlanetaryCloakers ? ShipType.Cloaked : FG.UnitData.Immutable.IntelShipTypeEnemyTeam;

          if (this.WorkingShipCountData.ContainsKey(reportedShipType)) this.WorkingShipCountData[reportedShipType].ShipCount++;
          else
          {
            ShipCountData Data = new ShipCountData(reportedShipType);
            this.WorkingShipCountData[reportedShipType] = Data;
            this.WorkingShipCountList.Add(Data);
          }
        }
      }
      this.WorkingShipCountList.Sort((s1, s2) => s1.ShipTypeString.CompareTo(s2.ShipTypeString));
      int countSelfUnits3 = 0;
      int countOtherUnits3 = 0;

      // Same layout as the earlier lists, except that both the mobile and the immobile enemy
      // strings wrap after every 5 entries.
      foreach (ShipCountData Data in this.WorkingShipCountList)
      {
        if (DatabaseContent.MobileMilitaryShipTypes[(int)Data.ShipType])
        {
          if (sMobileEnemyUnits != "")
          {
            if (countSelfUnits3 == 5)
            {
              countSelfUnits3 = 0;
              sMobileEnemyUnits += "\n";
            }
            else
              sMobileEnemyUnits += "    ";
          }
          sMobileEnemyUnits += Data.ShipTypeString + ": " + Data.ShipCount;
          countSelfUnits3++;
        }
        else
        {
          if (sImmobileEnemyUnits != "")
          {
            if (countOtherUnits3 == 5)
            {
              countOtherUnits3 = 0;
              sImmobileEnemyUnits += "\n";
            }
            else
              sImmobileEnemyUnits += "    ";
          }
          sImmobileEnemyUnits += Data.ShipTypeString + ": " + Data.ShipCount;
          countOtherUnits3++;
        }

      }

      //ENEMY SHIPS's LEVELS
      this.WorkingShipLevelCountData.Clear();
      this.WorkingShipLevelCountList.Clear();
      searchList = null;
      // Level tally: every live unit whose player is not on the viewer's team, counted per
      // ShipLevel under the same scout-time cutoff. Unlike the type pass, it has no minor-faction
      // stance check and no icon-flag exclusion.
      for (int i = 0; i < this.AllUnitLists.Length; i++)
      {
        searchList = this.AllUnitLists[i];
        foreach (ForegroundObject FG in searchList)
        {
          if (Player.AreSameTeam(FG.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) ||
            (isOwned == false && FG.ExistedSinceGameSecond > LastScoutedGameSecond) ||
            FG.Health <= 0 ||
            FG.ToBeRemoved)
          {
            continue;
          }
          if (this.WorkingShipLevelCountData.ContainsKey(FG.UnitData.Immutable.ShipLevel)) this.WorkingShipLevelCountData[FG.UnitData.Immutable.ShipLevel].ShipCount++;
          else
          {
            ShipLevelCountData Data = new ShipLevelCountData(FG.UnitData.Immutable.ShipLevel);
            this.WorkingShipLevelCountData[FG.UnitData.Immutable.ShipLevel] = Data;
            this.WorkingShipLevelCountList.Add(Data);
          }
        }
      }
      // Sorted with the highest level first.
      this.WorkingShipLevelCountList.Sort((s1, s2) => s2.ShipLevel.CompareTo(s1.ShipLevel));
      int countSelfUnits4 = 0;
      // Wraps after every 4 entries. Label and count are concatenated with no separator, so any
      // gap between them has to come from ShipLevelString.
      foreach (ShipLevelCountData Data in this.WorkingShipLevelCountList)
      {
        if (sLevels != "")
        {
          if (countSelfUnits4 == 4)
          {
            countSelfUnits4 = 0;
            sLevels += "\n";
          }
          else
            sLevels += "    ";
        }
        sLevels += Data.ShipLevelString + Data.ShipCount;
        countSelfUnits4++;
      }
    }
    
    // Icon pass: only uncloaked units flagged ShowIconOnIntelSummary. Non-minor units on the
    // viewer's team are always included. All others need a scouted or owned planet and must have
    // existed at or before the last scout; that cutoff applies even on owned planets.
    searchList = null;
    for (int i = 0; i < this.AllUnitLists.Length; i++)
    {
      searchList = this.AllUnitLists[i];
      foreach (ForegroundObject FG in searchList)
      {
        if (
          FG.UnitData.Immutable.ShowIconOnIntelSummary == false ||
          FG.CloakingLevel != CloakingLevel.None)
        {
          continue;
        }
        if (Player.AreSameTeam(FG.UnitData.Player.Number, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) &&
          FG.ActionStatus != ActionStatus.MinorFaction)
        {
        }else
        {
          if ((isScouted == false && isOwned == false) ||
            FG.ExistedSinceGameSecond > LastScoutedGameSecond)
          {
            continue;
          }
        }
        
        // Command stations, posts and cores, guardians, wormhole guard posts and AI sentinels go
        // to the bottom row, and every other type goes to the top row. Entries are keyed by
        // Animator, so units sharing an animator merge into one entry whose Count grows.
        switch (FG.UnitData.Immutable.ShipType)
        {
          case ShipType.Command_Station:
          case ShipType.Command_Post:
          case ShipType.Command_Station_Core:
          case ShipType.Guardian:
          case ShipType.WormholeGuardPost:
          case ShipType.AISentinel:
            if (this.IntelSummaryBottomIndex.ContainsKey(FG.UnitData.Immutable.Animator)) this.IntelSummaryBottomIndex[FG.UnitData.Immutable.Animator].Count++;
            else
            {
              // The new entry's Count starts at 1, and Count is incremented for each repeat unit;
              // the 0 is the niche image's vertical offset.
              this.IntelSummaryBottomIndex[FG.UnitData.Immutable.Animator] = new ForegroundObjectAnimatorDisplay(FG.UnitData.Immutable.Animator, FG.UnitData.Immutable.NicheImage, 0, FG.UnitData.GetPlayerColor(FG.ActionStatus == ActionStatus.MinorFaction), FG.UnitData.Immutable.ShortName);
              this.IntelSummaryBottomList.Add(this.IntelSummaryBottomIndex[FG.UnitData.Immutable.Animator]);
            }
            break;
          default:
            if (this.IntelSummaryTopIndex.ContainsKey(FG.UnitData.Immutable.Animator)) this.IntelSummaryTopIndex[FG.UnitData.Immutable.Animator].Count++;
            else
            {
              this.IntelSummaryTopIndex[FG.UnitData.Immutable.Animator] = new ForegroundObjectAnimatorDisplay(FG.UnitData.Immutable.Animator, FG.UnitData.Immutable.NicheImage, 0, FG.UnitData.GetPlayerColor(FG.ActionStatus == ActionStatus.MinorFaction), FG.UnitData.Immutable.ShortName);
              this.IntelSummaryTopList.Add(this.IntelSummaryTopIndex[FG.UnitData.Immutable.Animator]);
            }
            break;
        }
      }
    }

    // The enemy section appears whenever there is something to list, and always on planets not
    // held by the viewer's team, so that "Unscouted" or "EnemyNone" can be shown there.
    if (sMobileEnemyUnits != "" || sImmobileEnemyUnits != "" || isOwned == false)
    {
      this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
      this.planetSummary.Add(new TextLine("", Language.EnemyShips, FontType.MediumTooltip, ColorMath.EnemyRed, 450));
      // An unscouted planet replaces both lists with the unscouted text; a scouted planet with
      // nothing listed shows the none text.
      if (isScoutedOrDetected == false)
      {
        sMobileEnemyUnits = Language.Current.GetValue("Unscouted");
        sImmobileEnemyUnits = "";
      }
      else if (sMobileEnemyUnits == "" && sImmobileEnemyUnits == "")
      {
        sMobileEnemyUnits = Language.Current.GetValue("EnemyNone");
      }
      if (sMobileEnemyUnits != "")
        this.planetSummary.Add(new TextLine("", sMobileEnemyUnits, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
      if (sImmobileEnemyUnits != "")
        this.planetSummary.Add(new TextLine("", sImmobileEnemyUnits, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
      if (sLevels != "")
      {
        this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
        this.planetSummary.Add(new TextLine("", Language.Current.GetValue("EnemyShipLevels"), FontType.MediumTooltip, ColorMath.EnemyRed, 450));
        this.planetSummary.Add(new TextLine("", sLevels, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
      }
    }
    this.planetSummary.Add(new TextLine("", "", FontType.TinyBold, ColorMath.Black));
    // On a planet held by another team, the time since scouting is printed through TimeSpan; for
    // example, 125 seconds prints "00:02:05". The colour is light green under 30 seconds, light
    // orange under 300, and light red beyond that.
    if (!isOwned)
    {
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("LastScouted1") + (isScouted == false ? Language.Current.GetValue("LastScouted2A") : new TimeSpan(0, 0, secondsSinceScouted).ToString() + Language.Current.GetValue("LastScouted2B")), FontType.MediumSmallerInfo, secondsSinceScouted < 30 ? ColorMath.LightGreen : (secondsSinceScouted < 300 ? ColorMath.LightOrange : ColorMath.LightRed), 450));
    }
    else
    {
      // On a held planet, sums the last metal and energy produced by the viewer's own non-minor
      // producers whose buy queue is enabled. Values of zero or above get a "+" and digit
      // grouping, so 1234 prints "+1,234" and -50 prints "-50".
      int metalIncome = 0;
      int energyIncome = 0;
      foreach (ForegroundObject FG in this.FgMetalProducers)
      {
        if (FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
          if (FG.ActionStatus != ActionStatus.MinorFaction)
            if (FG.IsBuyQueueEnabled)
              metalIncome += FG.LastMetalProduced;
      }
      foreach (ForegroundObject FG in this.FgEnergyProducers)
      {
        if (FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
          if (FG.ActionStatus != ActionStatus.MinorFaction)
            if (FG.IsBuyQueueEnabled)
              energyIncome += FG.LastEnergyProduced;
      }
      this.planetSummary.Add(new TextLine("", 
        Language.Current.GetValue("YourIncome1") + (metalIncome >= 0 ? "+" : "") + metalIncome.ToString("#,##0") +
        Language.Current.GetValue("YourIncome2") + (energyIncome >= 0 ? "+" : "") + energyIncome.ToString("#,##0") +
        Language.Current.GetValue("YourIncome4")
        , FontType.MediumSmallerInfo, ColorMath.White, 450));
    }
    // The reinforcement line needs the planet to be KnownToHumans, plus either likely
    // reinforcement or a controller (ControllingPlayer >= 0) outside the viewer's team. It is
    // orange when reinforcement is likely and green otherwise.
    bool isLikelyToReinforce = IsLikelyToReinforce;
    if ((isLikelyToReinforce || (ControllingPlayer >= 0 && !isOwned)) && this.KnownToHumans())
    {
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("AIReinforcement1") + (isLikelyToReinforce ? Language.Current.GetValue("AIReinforcement2A") : Language.Current.GetValue("AIReinforcement2B")), FontType.MediumSmallerInfo, isLikelyToReinforce ? ColorMath.LightOrange : ColorMath.LightGreen, 450));
    }
    
    // Supply state is read from TeamUnits[0]; the line is green when supplied and orange when not.
    bool planetHasSupply = TeamUnits[0].PlanetHasSupply;
    if (this.KnownToHumans())
    {
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("PlayerSupply1") + (planetHasSupply ? Language.Current.GetValue("PlayerSupply2A") : Language.Current.GetValue("PlayerSupply2B")), FontType.MediumSmallerInfo, planetHasSupply ? ColorMath.LightGreen : ColorMath.LightOrange, 450));
    }
    // The priority arrays are indexed by the viewer's player number. The line shows only when both
    // the priority and its setter are non-negative. The priority also indexes
    // PlanetPriorityColorsInner, so it must lie within that array.
    int selfPlanetPriority = this.PlanetPriorities[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
    int selfPlanetPriorityLastSetBy = this.PlanetPriorityLastSetBy[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
    if (selfPlanetPriority >= 0 && selfPlanetPriorityLastSetBy >= 0)
    {
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("PlanetPriority1") + selfPlanetPriority + Language.Current.GetValue("PlanetPriority2") + Game.Instance.players[selfPlanetPriorityLastSetBy].Name + Language.Current.GetValue("PlanetPriority3"), FontType.MediumSmallerInfo, Planet.PlanetPriorityColorsInner[selfPlanetPriority], 450));
    }
    // The viewer's knowledge from this planet is printed with digit grouping, next to the fixed
    // literal 3000 printed the same way as "3,000".
    this.planetSummary.Add(new TextLine("", Language.Current.GetValue("KnowledgeFound1") + Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GetKnowledgeFromPlanet(this.PlanetNumber).ToString("#,##0")+ Language.Current.GetValue("KnowledgeFound2")+ 3000.ToString("#,##0")+ Language.Current.GetValue("KnowledgeFound3"), FontType.MediumSmallerInfo, ColorMath.White, 450));
    
    // Counts only collectors and converters owned by the viewer, not those of allies.
    string sKnownResources = "";
    int numEnergyCollectors = 0;
    foreach (ForegroundObject FG in this.FgEnergyCollectors)
    {
      if (FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
        numEnergyCollectors++;
    }
    int numMatterConverters = 0;
    foreach (ForegroundObject FG in this.FgMatterConverters)
    {
      if (FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
        numMatterConverters++;
    }
    sKnownResources = Language.Current.GetValue("TotalResources4");
    sKnownResources += numEnergyCollectors + Language.Current.GetValue("TotalResources4E1") + ",    ";
    sKnownResources += numMatterConverters + Language.Current.GetValue("TotalResources4E2");
    
    this.planetSummary.Add(new TextLine("", sKnownResources, FontType.MediumSmallerInfo, ColorMath.White, 450));

    // A held planet shows metal harvesters over energy capsules. A planet held by another team
    // shows only the capsule count, and only once it has been scouted.
    if (isOwned)
    {
      this.planetSummary.Add(new TextLine("", Language.Current.GetValue("TotalResources1") + Language.Current.GetValue("TotalResources2") + this.FgMetalHarvesters.Count + "/" + this.FgEnergyCapsules.Count, FontType.MediumSmallerInfo, ColorMath.White, 450));
    }
    else
    {
      if (isScouted)
      {
        this.planetSummary.Add(new TextLine("", Language.Current.GetValue("TotalResources1") + (isScouted == false ? Language.Current.GetValue("UnknownResources") : Language.Current.GetValue("TotalResources2") + this.FgEnergyCapsules.Count), FontType.MediumSmallerInfo, ColorMath.White, 450));
      }
    }
    // Icon rows are built last because they are inserted at index 1, right after the name line.
    // The bottom row goes in first and the top row after it, so the final order is name, top row,
    // bottom row, then notes and the rest. Each row is sorted by ShortName, wraps after every 4
    // entries, uses six-space gaps and prints ShortName + " x" + Count.
    if (this.IntelSummaryBottomList.Count > 0)
    {
      this.IntelSummaryBottomList.Sort((s1, s2) => s1.ShortName.CompareTo(s2.ShortName));
      string sFactions = "";
      int countFactions = 0;
      foreach (ForegroundObjectAnimatorDisplay D in this.IntelSummaryBottomList)
      {
        if (sFactions != "")
        {
          if (countFactions == 4)
          {
            countFactions = 0;
            sFactions += "\n";
          }
          else
            sFactions += "      ";
        }
        sFactions += D.ShortName + " x" + D.Count;
        countFactions++;
      }
      if (sFactions != "") this.planetSummary.Insert(1, new TextLine("ISB", sFactions, FontType.SmallInfo, ColorMath.LightViolet, 450));
    }
    if (this.IntelSummaryTopList.Count > 0)
    {
      this.IntelSummaryTopList.Sort((s1, s2) => s1.ShortName.CompareTo(s2.ShortName));
      string sFactions = "";
      int countFactions = 0;
      foreach (ForegroundObjectAnimatorDisplay D in this.IntelSummaryTopList)
      {
        if (sFactions != "")
        {
          if (countFactions == 4)
          {
            countFactions = 0;
            sFactions += "\n";
          }
          else
            sFactions += "      ";
        }
        sFactions += D.ShortName + " x" + D.Count;
        countFactions++;
      }
      if (sFactions != "") this.planetSummary.Insert(1, new TextLine("IST", sFactions, FontType.SmallInfo, ColorMath.LightViolet, 450));
    }

    // Stamped only after a full rebuild, so the cache check at the top serves this list until the
    // game second advances.
    this.LastSummaryGenerationSecond = Game.Instance.GameSecond;
    return this.planetSummary;
  }

  /// <summary>
  /// Looks only in FgPlayerUnits, not in cold storage as the count methods do. Returns on the first
  /// match and gives false for an empty list.
  /// </summary>
  public bool HasAnyOfType(ForegroundObjectType FGType)
  {
    for (int i = 0; i < this.FgPlayerUnits.Count; i++)
    {
      if (this.FgPlayerUnits[i].UnitData.Immutable.Type == FGType)
        return true;
    }
    return false;
  }

  /// <summary>
  /// True when any unit of the given type lies within Distance of Point by the approximate measure.
  /// The comparison is inclusive, so a unit exactly Distance away counts.
  /// </summary>
  public bool HasAnyOfTypeWithinDistanceOfPoint(ForegroundObjectType FGType, int Distance, ZenmevelPoint Point)
  {
    ForegroundObject FG;
    for (int i = 0; i < this.FgPlayerUnits.Count; i++)
    {
      FG = this.FgPlayerUnits[i];
      if (FG.UnitData.Immutable.Type == FGType)
      {
        // Point to Point
        if (Mat.ApproxDistanceBetweenPointsFast(Point, FG.LocationCenter, Distance) <= Distance)
          return true;
      }
    }
    return false;
  }
  /// <summary>
  /// Same inclusive distance test without a type filter: any unit in FgPlayerUnits qualifies.
  /// </summary>
  public bool HasAnyOfCollidableWithinDistanceOfPoint(int Distance, ZenmevelPoint Point)
  {
    ForegroundObject FG;
    for (int i = 0; i < this.FgPlayerUnits.Count; i++)
    {
      FG = this.FgPlayerUnits[i];
      // Point to Point
      if (Mat.ApproxDistanceBetweenPointsFast(Point, FG.LocationCenter, Distance) <= Distance)
        return true;
    }
    return false;
  }


  /// <summary>
  /// Counts units of every side with no cutoff, by way of the params overload.
  /// </summary>
  public int GetCountOfType(ForegroundObjectType FGType)
  {
    return this.GetCountOfTypes(FGType);
  }
  public int GetCountOfType(bool IncludeAIShips, bool IncludeMyShips, bool IncludeAllyShips, int doNotShowEnemiesIfMobileOrCreatedAfterSecond, ForegroundObjectType FGType)
  {
    return this.GetCountOfTypes(IncludeAIShips, IncludeMyShips, IncludeAllyShips, doNotShowEnemiesIfMobileOrCreatedAfterSecond, FGType);
  }
  /// <summary>
  /// The defaults include all sides and pass -1, which switches off the enemy mobility and age
  /// cutoff.
  /// </summary>
  public int GetCountOfTypes(params ForegroundObjectType[] FGTypes)
  {
    return this.GetCountOfTypes(true, true, true, -1, FGTypes);
  }
  /// <summary>
  /// Classifies each unit relative to the viewer: allies are other players on the viewer's team,
  /// and enemies are anyone not on it. With a cutoff of 0 or more, enemies that can move or
  /// appeared after that second are skipped; cutoff 100 hides an enemy created at second 120 and
  /// every mobile enemy. Because of the break, a unit counts once even if its type is listed twice.
  /// </summary>
  public int GetCountOfTypes(bool IncludeAIShips, bool IncludeMyShips, bool IncludeAllyShips, int doNotShowEnemiesIfMobileOrCreatedAfterSecond, params ForegroundObjectType[] FGTypes)
  {
    int count = 0;

    int mylocalPlayer = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
    ForegroundObject FG;
    ForegroundObjectType FGType;
    bool isEnemy;
    for (int i = 0; i < this.FgPlayerUnits.Count; i++)
    {
      FG = this.FgPlayerUnits[i];
      FGType = FG.UnitData.Immutable.Type;
      if (IncludeAllyShips == false && FG.UnitData.PlayerNumber != mylocalPlayer && FG.GetIsOnPlayersTeam(mylocalPlayer)) continue;
      if (IncludeMyShips == false && FG.UnitData.PlayerNumber == mylocalPlayer) continue;
      isEnemy = FG.GetIsOnPlayersTeam(mylocalPlayer) == false;
      if (IncludeAIShips == false && isEnemy == true) continue; //Important logic.
      if (doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 && isEnemy == true && (FG.UnitData.Immutable.BaseMoveSpeed > 0 || FG.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond)) continue;

      for (int iType = 0; iType < FGTypes.Length; iType++)
      {
        if (FGType == FGTypes[iType])
        {
          count++;
          break;
        }
      }
    }

    // Cold storage is optional; when the list exists, its units pass the same filters and add to
    // the same count.
    if (this.FgColdStorageUnits != null)
    {
      for (int i = 0; i < this.FgColdStorageUnits.Count; i++)
      {
        FG = this.FgColdStorageUnits[i];
        FGType = FG.UnitData.Immutable.Type;
        if (IncludeAllyShips == false && FG.UnitData.PlayerNumber != mylocalPlayer && FG.GetIsOnPlayersTeam(mylocalPlayer)) continue;
        if (IncludeMyShips == false && FG.UnitData.PlayerNumber == mylocalPlayer) continue;
        isEnemy = FG.GetIsOnPlayersTeam(mylocalPlayer) == false;
        if (IncludeAIShips == false && isEnemy == true) continue; //Important logic.
        if (doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 && isEnemy == true && (FG.UnitData.Immutable.BaseMoveSpeed > 0 || FG.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond)) continue;

        for (int iType = 0; iType < FGTypes.Length; iType++)
        {
          if (FGType == FGTypes[iType])
          {
            count++;
            break;
          }
        }
      }
    }
    return count;
  }
  /// <summary>
  /// Applies no side or time filters: it counts, once per unit, every unit in FgPlayerUnits and
  /// cold storage whose type appears in the list.
  /// </summary>
  public int GetCountOfTypes(List<ForegroundObjectType> FGTypes)
  {
    int count = 0;

    ForegroundObjectType FGType;
    for (int i = 0; i < this.FgPlayerUnits.Count; i++)
    {
      FGType = this.FgPlayerUnits[i].UnitData.Immutable.Type;

      for (int iType = 0; iType < FGTypes.Count; iType++)
      {
        if (FGType == FGTypes[iType])
        {
          count++;
          break;
        }
      }
    }

    if (this.FgColdStorageUnits != null)
    {
      for (int i = 0; i < this.FgColdStorageUnits.Count; i++)
      {
        FGType = this.FgColdStorageUnits[i].UnitData.Immutable.Type;

        for (int iType = 0; iType < FGTypes.Count; iType++)
        {
          if (FGType == FGTypes[iType])
          {
            count++;
            break;
          }
        }
      }
    }

    return count;
  }
}
