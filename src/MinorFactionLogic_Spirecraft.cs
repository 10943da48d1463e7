/*
 * Builds up a Spirecraft attack budget over game time and spends it on event attacks against human
 * targets. Each game minute after the two-minute mark adds the larger of two AIP minimums to
 * AccumulatedEventWaveCounter. When the counter passes NextRawEventWaveSize, or a CPA sync is
 * forced, targets are gathered, a difficulty-scaled attack is sent, and the threshold grows up to
 * 110000. These two counters are the only state; PerformClearEntireGameLogic resets them and they
 * are saved as a comma-separated string. CheckForAlertsToAdd reads the same counters to report
 * either a CPA countdown or the percent progress from the halfway point on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenmevel.Universal;

public class MinorFactionLogic_Spirecraft
{
    public static MinorFactionLogic_Spirecraft Instance = new MinorFactionLogic_Spirecraft();

    private MinorFactionLogic_Spirecraft() { }

    /// <summary>
    /// The threshold for the first wave, and the cap that every later threshold is clamped to.
    /// </summary>
    private const int StartingRawEventWaveSize = 26000;
    private const int MaximumAllowableRawEventWaveSize = 110000;

    /// <summary>
    /// The budget earned so far. It can go negative after a forced wave spends more than it held.
    /// </summary>
    private int AccumulatedEventWaveCounter = 0;
    private int NextRawEventWaveSize = StartingRawEventWaveSize;

    public void PerformClearEntireGameLogic()
    {
        AccumulatedEventWaveCounter = 0;
        NextRawEventWaveSize = StartingRawEventWaveSize;
    }

    private const int CurrentSerializationVersion = 1;

    /// <summary>
    /// Writes "version,counter,threshold", for example "1,12000,26000". ReadStateFromString expects
    /// the same three fields.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(",").Append(AccumulatedEventWaveCounter);
        Builder.Append(",").Append(NextRawEventWaveSize);
    }

    /// <summary>
    /// Needs at least three comma-separated fields, and Convert.ToInt32 throws on a field that is
    /// not numeric.
    /// </summary>
    public void ReadStateFromString(String SerializedString)
    {
        string[] Split = SerializedString.Split(new Char[] { ',' });
        int serializationVersion = Convert.ToInt32(Split[0]);
        AccumulatedEventWaveCounter = Convert.ToInt32(Split[1]);
        NextRawEventWaveSize = Convert.ToInt32(Split[2]);
        // Clamps the restored values: the threshold to 110000, and the counter to one below the
        // threshold, so loading alone never passes the counter > threshold test. For example,
        // "1,50000,40000" loads as counter 39999.
        if (NextRawEventWaveSize > MaximumAllowableRawEventWaveSize)
            NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
        if (AccumulatedEventWaveCounter >= NextRawEventWaveSize)
            AccumulatedEventWaveCounter = (NextRawEventWaveSize - 1);

        if (serializationVersion > 0)
        {
        }
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        // Each of these gates also returns before the CPA-sync check, so no wave fires while any
        // gate fails.
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire])
            return;

        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftHard] <= 0)
            return;

        if (Game.Instance.GameSecond < 120) //don't start the timer until a couple of minutes in
            return;

        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            return;

        // Runs once per game minute, at second 22 of the minute, so the first time is second 142,
        // then 202.
        if (Game.Instance.GameSecond % 60 == 22)
        {
            Player Spirecraft = Game.Instance.players[8];
            int normalMinimumEffectiveAIP = Spirecraft.AIProgressionLevelEffective;
            // The exo minimum works as a floor: with effective AIP 80 and an exo minimum of 120,
            // 120 is added.
            int exoMinimumEffectiveAIP = MinorFactionLogic_BrokenGolems.GetMinimumEffectiveAIPForGolemOrSpirecraftExo(Spirecraft.AIDifficulty);
            if (normalMinimumEffectiveAIP < exoMinimumEffectiveAIP)
                normalMinimumEffectiveAIP = exoMinimumEffectiveAIP;
            int resultAddition = (FInt.FromParts(1, 0) * normalMinimumEffectiveAIP).IntValue;
            AccumulatedEventWaveCounter += resultAddition;
        }

        // When this is true, a wave is sent even if the counter is at or below the threshold.
        bool forceSyncWithCPA = MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA(true, AccumulatedEventWaveCounter, NextRawEventWaveSize);

        if (AccumulatedEventWaveCounter > NextRawEventWaveSize || forceSyncWithCPA)
        {
            List<ForegroundObject> TargetList = new List<ForegroundObject>();
            EventAttackCompositionType compositionType;
            //We want to, where possible, reserve attacks for human irr perma ground stuff
            switch (Game.Instance.GameRandomSim.Next(0, 10)) //a fifth of all wave attacks will be a lead ship heavy one
            {
                case 0:
                case 1:
                    compositionType = EventAttackCompositionType.LeadShipHeavy;
                    // TargetList was just created, so the count test is true and short-circuits.
                    // NextBool is not drawn, and irreplaceables are always sought.
                    if (TargetList.Count <= 0 || Game.Instance.GameRandomSim.NextBool())
                        EventAttackLogic.Instance.GetSomeHumanIrreplaceables(50, 1, true, TargetList, Game.Instance.GameRandomSim);
                    break;
                default:
                    compositionType = EventAttackCompositionType.Normal;
                    if (TargetList.Count <= 0 || Game.Instance.GameRandomSim.NextBool())
                        EventAttackLogic.Instance.GetSomeHumanIrreplaceables(40, 2, true, TargetList, Game.Instance.GameRandomSim);
                    break;
            }
            // A Normal wave always adds the home command station and normal command stations. A
            // lead-ship wave uses them only when no irreplaceable target was found.
            if (TargetList.Count <= 0 || compositionType == EventAttackCompositionType.Normal)
            {
                ForegroundObject humanHome = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                if (humanHome != null)
                {
                    TargetList.Add(humanHome);
                }
            }
            if (TargetList.Count <= 0 || compositionType == EventAttackCompositionType.Normal)
                EventAttackLogic.Instance.GetSomeNormalHumanCommandStations(10, 2, TargetList, Game.Instance.GameRandomSim);
            if (TargetList.Count > 0)
            {
                // Spends the larger of threshold and counter. Counter 30000 with threshold 26000
                // spends 30000 and leaves 0. A forced wave at counter 10000 spends 26000 and
                // leaves -16000.
                int SizeToUse = Math.Max(NextRawEventWaveSize, AccumulatedEventWaveCounter);

                AccumulatedEventWaveCounter -= SizeToUse; //remove what it cost

                //modify based on the AI wave target sim difficulty
                switch (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftHard])
                {
                    case 1:
                        SizeToUse = SizeToUse >> 2;
                        break;
                    case 2:
                        SizeToUse = SizeToUse >> 1;
                        break;
                    case 3: //75%
                        SizeToUse = SizeToUse * 3;
                        SizeToUse = SizeToUse >> 2;
                        break;
                    case 4: //100%
                        break;
                    case 5: //150%
                        SizeToUse = SizeToUse * 3;
                        SizeToUse = SizeToUse >> 1;
                        break;
                    case 6: //200%
                        SizeToUse = SizeToUse << 1;
                        break;
                    case 7: //300%
                        SizeToUse = SizeToUse * 3;
                        break;
                    case 8: //400%
                        SizeToUse = SizeToUse << 2;
                        break;
                    case 9: //500%
                        SizeToUse = SizeToUse * 5;
                        break;
                    case 10: //600%
                        SizeToUse = SizeToUse * 6;
                        break;
                }

                EventAttackLogic.Instance.SendEventAttack(TargetList, SizeToUse,
                    false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, compositionType, Game.Instance.GameRandomSim);
            }

            // The threshold grows every time this branch runs, even when no target was found and
            // nothing was spent. It is multiplied by the FInt built from parts 1 and 250, then
            // capped at 110000.
            NextRawEventWaveSize = ((FInt.FromParts(1, 250)) * NextRawEventWaveSize).IntValue;

            if (NextRawEventWaveSize > MaximumAllowableRawEventWaveSize)
                NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
        }
    }

    /// <summary>
    /// Adds at most one alert: a CPA-sync countdown clamped at zero, or else a percent alert once
    /// the counter reaches half the threshold.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA(false, AccumulatedEventWaveCounter, NextRawEventWaveSize))
        {
            int countdown = MinorFactionLogic_BrokenGolems.Instance.SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
            AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttackSyncCPA") + " " + Configuration.ToMinutesString((countdown > 0) ? countdown : 0) + Language.Current.GetValue("IncomingEventAttack_SpirecraftRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
        }
        else
        {
            int halfwayMark = NextRawEventWaveSize >> 1; //this approximates half to within rounding error.  So overall halfway should be pretty accurate.  Meanwhile this means we avoid an FInt Divide call.
            bool isEventWaveAlertAtHalwayPoint = AccumulatedEventWaveCounter >= halfwayMark;
            if (isEventWaveAlertAtHalwayPoint)
            {
                // Integer percent. Counter 15000 against threshold 26000 passes the 13000 halfway
                // mark and shows 57%.
                int percentToNextWave = (AccumulatedEventWaveCounter * 100) / NextRawEventWaveSize;
                AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttack") + " (" + percentToNextWave + "%)" + Language.Current.GetValue("IncomingEventAttack_SpirecraftRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
            }
        }
    }
}
