/*
 * Tracks how much hacking has been done in a game and turns those tallies into costs, an
 * antagonism score and random outcomes for the AI's responses, all in fixed-point FInt math.
 * Record methods bump per-category counters and note which constructor and ship types were hit.
 * Each cost method rebuilds its spent total from its counter as a series that grows by 1.5 per
 * use. GetTotalHackingAntagonism weighs that total against progress earned, read from one player's
 * AIProgressionLevelTotal, and the spawn-strength, multiplier, roll-count and roll-result methods
 * all build on that score. Detailed traces go to a shared static buffer only when advanced logging
 * is on and the static debug flag is raised around the call. State lives on the single Instance,
 * is wiped by PerformClearEntireGameLogic and round-trips through a comma-separated, versioned
 * string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

//note that this is in the Common area, not the Unity area, and should be entirely devoid of Unity code!  It is purely computational and doesn't know anything about the front end
public class HackingLogic
{
    /// <summary>
    /// Single shared instance; the constructor is private, so every caller works on this one object
    /// and its counters.
    /// </summary>
    public static HackingLogic Instance = new HackingLogic();

    //note that this is also used in serialization, so if it changes the serialization also has to change
    private const int CurrentSerializationVersion = 9;

    //the actual values
    private int TotalNumberOfSuperTerminalTicks = 0;
    private int TotalAmountOfKnowledgeRaided = 0;
    private int TotalShipDesignHacks = 0;
    private int TotalFabricatorHacks = 0;
    private int TotalAdvancedConstructorHacks = 0;
    private int TotalDesignCorruptions = 0;
    private int TotalDesignDownloads = 0;
    private int TotalUnitSabotages = 0;
    private int TotalSensorHacks = 0;
    private int TotalBeaconHacks = 0;
    private int TotalExileSurveys = 0;

    /// <summary>
    /// Each constructor type hacked, stored once however often it was hacked; fabricator and
    /// advanced constructor hacks share this one list.
    /// </summary>
    public readonly List<ForegroundObjectType> HackedConstructorTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// Ship types whose designs were downloaded, each stored once; the download counter still
    /// counts repeats.
    /// </summary>
    public readonly List<ShipType> DownloadedDesigns = new List<ShipType>();

    /// <summary>
    /// Set by GetTotalHackingAntagonism when a sim-side call sees remaining progress below -9000.
    /// It stays set until PerformClearEntireGameLogic or a load that reads it as false, and while
    /// set every CheckForPunishTheNumericTransgressor call on the host's non-sim side requests a
    /// spawn.
    /// </summary>
    public bool PlayerHasTransgressedInTheForbiddenNumbers = false;

    /// <summary>
    /// Shared static text buffer for the advanced-logging traces written throughout this class;
    /// within this class only PerformClearEntireGameLogic empties it.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer temp_HackingResponseLoggingBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Static per-type integer lookup, cleared along with the rest of the game state.
    /// </summary>
    public static readonly ZenmevelSparseLookup<ForegroundObjectType, int> temp_HackingResponseTypesSpawned = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    /// <summary>
    /// Gate for the detailed antagonism trace. The two multiplier methods raise it only around
    /// their GetTotalHackingAntagonism call, so the earned and per-category cost methods reached
    /// from inside also log; the same methods called by anything else write no detailed trace.
    /// </summary>
    private static bool debug_GetTotalHackingAntagonism = false;

    /// <summary>
    /// Private so that Instance stays the only object of this type.
    /// </summary>
    private HackingLogic()
    {
    }

    /// <summary>
    /// Resets every counter, both lists, the transgression flag and both static scratch buffers.
    /// ReadStateFromString appends to the lists and leaves newer fields untouched for older
    /// versions, so this is what gives it a clean base.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        TotalNumberOfSuperTerminalTicks = 0;
        TotalAmountOfKnowledgeRaided = 0;
        TotalShipDesignHacks = 0;
        TotalFabricatorHacks = 0;
        TotalAdvancedConstructorHacks = 0;
        TotalDesignCorruptions = 0;
        TotalDesignDownloads = 0;
        TotalUnitSabotages = 0;
        TotalSensorHacks = 0;
        TotalBeaconHacks = 0;
        TotalExileSurveys = 0;
        PlayerHasTransgressedInTheForbiddenNumbers = false;
        HackedConstructorTypes.Clear();
        DownloadedDesigns.Clear();

        temp_HackingResponseLoggingBuffer.Clear();
        temp_HackingResponseTypesSpawned.Clear();
    }

    /// <summary>
    /// Writes the state as comma-separated integers with no trailing comma: version, the first five
    /// counters, the hacked-constructor count followed by that many enum values, the flag through
    /// Configuration.WriteBool, the next six counters, then the download count and its enum values.
    /// Each list's count comes before its entries so the reader knows how many fields to consume.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(this.TotalNumberOfSuperTerminalTicks);
        Builder.Append(',').Append(this.TotalAmountOfKnowledgeRaided);
        Builder.Append(',').Append(this.TotalShipDesignHacks);
        Builder.Append(',').Append(this.TotalFabricatorHacks);
        Builder.Append(',').Append(this.TotalAdvancedConstructorHacks);
        Builder.Append(',').Append(HackedConstructorTypes.Count);
        for (int i = 0; i < HackedConstructorTypes.Count; i++)
            Builder.Append(',').Append((int)HackedConstructorTypes[i]);
        Builder.Append(',').Append(Configuration.WriteBool(this.PlayerHasTransgressedInTheForbiddenNumbers));
        Builder.Append(',').Append(this.TotalDesignCorruptions);
        Builder.Append(',').Append(this.TotalDesignDownloads);
        Builder.Append(',').Append(this.TotalUnitSabotages);
        Builder.Append(',').Append(this.TotalSensorHacks);
        Builder.Append(',').Append(this.TotalBeaconHacks);
        Builder.Append(',').Append(this.TotalExileSurveys);
        Builder.Append(',').Append(DownloadedDesigns.Count);
        for (int i = 0; i < DownloadedDesigns.Count; i++)
            Builder.Append(',').Append((int)DownloadedDesigns[i]);
    }
    /// <summary>
    /// Parses what SerializeStateToStringBuilder writes, walking one cursor through the fields.
    /// Fields that later versions added are read only when the stored version is at least the one
    /// that introduced them, so an older save leaves those members at whatever value they already
    /// held. A malformed number throws from Convert.ToInt32 and a short string throws on the array
    /// index; neither is caught here.
    /// </summary>
    public void ReadStateFromString( string SerializedString )
    {
        string[] msgs = SerializedString.Split(new char[] { ',' });
        int version = System.Convert.ToInt32(msgs[0]);
        this.TotalNumberOfSuperTerminalTicks = System.Convert.ToInt32(msgs[1]);
        this.TotalAmountOfKnowledgeRaided = System.Convert.ToInt32(msgs[2]);
        this.TotalShipDesignHacks = System.Convert.ToInt32(msgs[3]);
        // From here on the field count depends on the version and the stored list lengths, so
        // every later read advances position instead of using a fixed index.
        int position = 4;
        if ( version >= 2 )
        {
            this.TotalFabricatorHacks = System.Convert.ToInt32(msgs[position++]);
            this.TotalAdvancedConstructorHacks = System.Convert.ToInt32(msgs[position++]);

            // Count first, then exactly that many enum values; a wrong count would shift every
            // field after it.
            int HackConstructorCount = System.Convert.ToInt32(msgs[position++]);
            for (int i = 0; i < HackConstructorCount; i++)
                HackedConstructorTypes.Add((ForegroundObjectType)System.Convert.ToInt32(msgs[position++]));
        }
        if ( version >= 3 )
            this.PlayerHasTransgressedInTheForbiddenNumbers = Configuration.ReadBool(msgs[position++]);
        if ( version >= 4 )
        {
            this.TotalDesignCorruptions = System.Convert.ToInt32(msgs[position++]);
            this.TotalDesignDownloads = System.Convert.ToInt32(msgs[position++]);
        }
        if ( version >= 5 )
            this.TotalUnitSabotages = System.Convert.ToInt32(msgs[position++]);
        if ( version >= 6 )
            this.TotalSensorHacks = System.Convert.ToInt32(msgs[position++]);
        // The checks follow write order, not numeric order: beacon and exile survey counts are
        // written before the downloaded-design list, so they are read before the version 7 block
        // even though their versions are higher.
        if ( version >= 8 )
            this.TotalBeaconHacks = System.Convert.ToInt32(msgs[position++]);
        if ( version >= 9 )
            this.TotalExileSurveys = System.Convert.ToInt32(msgs[position++]);
        if ( version >= 7 )
        {
            int DownloadedDesignsCount = System.Convert.ToInt32(msgs[position++]);
            for (int i = 0; i < DownloadedDesignsCount; i++)
                DownloadedDesigns.Add((ShipType)System.Convert.ToInt32(msgs[position++]));
        }
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
    }

    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
    }

    /// <summary>
    /// One tick per call; both the superterminal cost and GetSuperterminalHackSpawnStrength derive
    /// from this count.
    /// </summary>
    public void RecordSuperTerminalTick()
    {
        this.TotalNumberOfSuperTerminalTicks++;
    }
    /// <summary>
    /// Adds the raw amount with no check, so a negative amount lowers the knowledge total and with
    /// it the knowledge cost.
    /// </summary>
    public void RecordKnowledgeRaided(int Amount)
    {
        this.TotalAmountOfKnowledgeRaided += Amount;
    }
    public void RecordShipDesignHack()
    {
        this.TotalShipDesignHacks++;
    }
    /// <summary>
    /// Counts every hack, repeats included, but adds the type to the shared list only the first
    /// time.
    /// </summary>
    public void RecordFabricatorHack(ForegroundObjectType FabricatorType)
    {
        this.TotalFabricatorHacks++;
        if ( !HackedConstructorTypes.Contains( FabricatorType ) ) HackedConstructorTypes.Add( FabricatorType );
    }
    public void RecordAdvancedConstructorHack(ForegroundObjectType AdvancedConstructorType)
    {
        this.TotalAdvancedConstructorHacks++;
        if (!HackedConstructorTypes.Contains(AdvancedConstructorType)) HackedConstructorTypes.Add(AdvancedConstructorType);
    }
    public void RecordDesignCorruption()
    {
        this.TotalDesignCorruptions++;
    }
    /// <summary>
    /// Same pattern for designs: the type is stored once and the count rises on every call, so
    /// GetHackingProgressSpentOnDesignDownloading charges for repeats too.
    /// </summary>
    public void RecordDesignDownload(ShipType BonusShipType)
    {
        if (!DownloadedDesigns.Contains(BonusShipType)) DownloadedDesigns.Add(BonusShipType);
        this.TotalDesignDownloads++;
    }
    public void RecordUnitSabotage()
    {
        this.TotalUnitSabotages++;
    }
    public void RecordSensorHack()
    {
        this.TotalSensorHacks++;
    }
    public void RecordBeaconHack()
    {
        this.TotalBeaconHacks++;
    }
    public void RecordExileSurvey()
    {
        this.TotalExileSurveys++;
    }
    /// <summary>
    /// Turns hacking progress spent into an integer antagonism score. Up to 100 spent it counts one
    /// for one. Above that, the excess goes through an approximate power-1.1 curve, is offset by
    /// 200 minus progress earned, and is floored at 100 plus a tenth of the excess. The result is
    /// then scaled up or reduced by a negative remaining balance, depending on IsForPostResponse,
    /// and finally floored at 10, except for the fixed 9000 return.
    /// </summary>
    public int GetTotalHackingAntagonism( bool IsFromSim, bool IsForPostResponse )
    {
        // With nothing spent the base is 0, and scaling 0 still gives 0, so the result is the
        // floor of 10 unless the -9000 return fires first.
        FInt BaseHackingAntagonism = GetTotalHackingProgressSpent(IsFromSim);
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("BaseHackingAntagonism = GetTotalHackingProgressSpent() = ").Add(BaseHackingAntagonism.ReadableString);
        }
        // Worked example: 400 spent and 150 earned give an excess of 300, index 3 and no fraction,
        // so the factor is 531. The alternate is 200 - 150 + 531 = 581, which beats the floor of
        // 100 + 300 / 10 = 130, so the base becomes 581.
        FInt linearityThreshold = 100;
        if (BaseHackingAntagonism > linearityThreshold)
        {
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("since hacking spent > ").Add(linearityThreshold.IntValue).Add(", applying alternate formula to part above that");
            }
            // Earned progress is subtracted next, so above the threshold a higher
            // AIProgressionLevelTotal lowers the score.
            FInt alternateResult = linearityThreshold * 2;
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("alternateResult = linearityThreshold * 2 = ").Add(alternateResult.ReadableString);
            }
            alternateResult -= GetHackingProgressEarned(IsFromSim);
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("alternateResult -= Total_hacking_earned = ").Add(alternateResult.ReadableString);
            }
            FInt partOverLinearityThreshold = BaseHackingAntagonism - linearityThreshold;
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("partOverLinearityThreshold = hackingSpent - linearityThreshold = ").Add(partOverLinearityThreshold.ReadableString );
            }
            // Splits the excess into whole hundreds, used as the table index, and a fraction
            // between 0 and 1 used for interpolation; an excess of 250 gives 2 and 0.5.
            int roughFactorByHundreds = (partOverLinearityThreshold / 100).IntValue;
            FInt partBetweenRoughAndNextFactorByHundreds = ((partOverLinearityThreshold / 100) - roughFactorByHundreds);

            int roughFactorByHundredsToUse;
            // Past the last table entry (excess of 3200 or more) the index is clamped, so the
            // factor stops growing at 7172 and only the floor term keeps rising with spending. The
            // test is on the excess itself: past about 214 billion its hundreds wrap as an int.
            if (partOverLinearityThreshold / 100 < HackingLogic.hackingExponentialFactorsByHundreds.Length )
                roughFactorByHundredsToUse = roughFactorByHundreds;
            else
                roughFactorByHundredsToUse = HackingLogic.hackingExponentialFactorsByHundreds.Length - 1;
                    
            int exponentialFactor = HackingLogic.hackingExponentialFactorsByHundreds[roughFactorByHundredsToUse];
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("now approximating partOverLinearityThreshold ^ 1.1 without using floating point (since that's non-deterministic between platforms and thus forbidden due to MP sync)");
            }
            // At the last index there is no following entry to read, so the clamped value is used
            // as is; every lower index interpolates toward the next entry.
            if (roughFactorByHundredsToUse >= HackingLogic.hackingExponentialFactorsByHundreds.Length - 1)
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
                {
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("but since it's over the highest value we have an approximation for (").Add((HackingLogic.hackingExponentialFactorsByHundreds.Length - 1)*100).Add("), just using the highest approximation,").Add(Environment.NewLine).Add("so exponentialFactor = ").Add(exponentialFactor);
                }
            }
            else
            {
                int exponentialFactorForNextLevelToUse = HackingLogic.hackingExponentialFactorsByHundreds[roughFactorByHundredsToUse+1];
                // Linear interpolation between neighbouring entries: an excess of 250 reads 340
                // and 531 and adds half of the 191 gap, about 95, for roughly 435.
                exponentialFactor += ((exponentialFactorForNextLevelToUse - exponentialFactor) * partBetweenRoughAndNextFactorByHundreds).IntValue;
                if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
                {
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("the approximation for ").Add(roughFactorByHundreds*100).Add(" is ").Add(HackingLogic.hackingExponentialFactorsByHundreds[roughFactorByHundredsToUse]).Add(" and the approximation for ").Add((roughFactorByHundreds + 1) * 100).Add(" is ").Add(exponentialFactorForNextLevelToUse).Add(Environment.NewLine).Add("so exponentialFactor = the linear interpolation = ").Add(exponentialFactor);
                }
            }
            alternateResult += exponentialFactor;
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("alternateResult += exponentialFactor = ").Add(alternateResult.ReadableString);
            }
            // Earned progress was subtracted above, so alternateResult can fall low or even
            // negative when earned is large; this floor bounds it. 1100 spent gives an excess of
            // 1000 and a floor of 200.
            FInt minimumResult = linearityThreshold + ((BaseHackingAntagonism - linearityThreshold) / 10);
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("minimumResult = linearityThreshold + ( ( hackingSpent - linearityThreshold ) / 10 ) = ").Add(minimumResult.ReadableString );
            }
            if (alternateResult < minimumResult)
                alternateResult = minimumResult;
            BaseHackingAntagonism = alternateResult;
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("BaseHackingAntagonism = Max(alternateResult,minimumResult) = ").Add(BaseHackingAntagonism.ReadableString);
            }
        }                     

        // Remaining balance is earned minus spent, recomputed here through
        // GetHackingProgressResourceValue instead of reusing the values above.
        FInt HackingProgress = GetHackingProgressResourceValue(IsFromSim);
        // Normal calls punish a negative balance by scaling the score up; post-response calls
        // instead lower the score, and skip both the -9000 check and the flag.
        if ( !IsForPostResponse )
        {
            // At -9000 the multiplier below would already be 1 + 900 = 901, so the method stops
            // scaling and returns a fixed 9000, which also skips the floor of 10 at the end.
            if (HackingProgress < (FInt)(-9000))
            {
                HackingProgress = (FInt)(-9000);
                if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism)
                {
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("Sigh.  HaP is Under Negative Nine Thousand?!? This is going to get arithmetically out of hand.  You will pay for this!  Returning 9000.");
                }
                // Only sim-side calls mark the transgression, which
                // CheckForPunishTheNumericTransgressor then acts on.
                if (IsFromSim)
                    this.PlayerHasTransgressedInTheForbiddenNumbers = true;
                return 9000;
            }                   
            if (HackingProgress < Mat.Zero)
            {
                // The multiplier grows by 0.1 per point of deficit: a balance of -20 gives 1 + 2 =
                // 3, so a base of 150 becomes 450.
                FInt negativeHackingProgressMultiplier = Mat.One + (Mat.Zero - HackingProgress) / 10;
                if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
                {
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("negativeHackingProgressMultiplier = Mat.One + ( (-HackingProgress) / 10 ) = ").Add(negativeHackingProgressMultiplier.ReadableString);
                }
                BaseHackingAntagonism *= negativeHackingProgressMultiplier;
                if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
                {
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("BaseHackingAntagonism = BaseHackingAntagonism * negativeHackingProgressMultiplier = ").Add(BaseHackingAntagonism.ReadableString);
                }
            }
        }
        else
        {
            if (HackingProgress < 0)
            {
                // A base of 150 with a balance of -60 drops to 90; a large enough deficit pushes
                // it below zero, which the floor of 10 below then catches.
                BaseHackingAntagonism += HackingProgress;//subtraction, effectively
                if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism)
                {
                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("since this is a post-response and HaP is actually negative, show some mercy in case they just simul-hacked their way into the negative thousands: BaseHackingAntagonism += hackingProgress = ").Add(BaseHackingAntagonism.ReadableString);
                }
            }
        }
        // Every path except the 9000 return ends here, so the returned score is at least 10, and
        // IntValue drops any fractional part.
        if (BaseHackingAntagonism < (FInt)10)
        {
            BaseHackingAntagonism = (FInt)10;
            if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism)
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("BaseHackingAntagonism = Max(10,BaseHackingAntagonism) = ").Add(BaseHackingAntagonism.ReadableString);
            }
        }
        return BaseHackingAntagonism.IntValue;
    }
    /// <summary>
    /// Buckets the normal (non-post-response) antagonism into seven levels: below 40 is 1, 40-99 is
    /// 2, 100-199 is 3, 200-299 is 4, 300-399 is 5, 400-624 is 6 and 625 or more is 7, so 250 gives
    /// 4. Because it passes IsForPostResponse as false, a sim-side call can also set the
    /// transgression flag.
    /// </summary>
    public int GetDescriptorOrdinalForHackingAntagonism(bool IsFromSim)
    {
        int HackingAntagonism = GetTotalHackingAntagonism(IsFromSim, false);
        int DescriptorToShow = 1;
        if (HackingAntagonism < 40)
            DescriptorToShow = 1;
        else if (HackingAntagonism < 100)
            DescriptorToShow = 2;
        else if (HackingAntagonism < 200)
            DescriptorToShow = 3;
        else if (HackingAntagonism < 300)
            DescriptorToShow = 4;
        else if (HackingAntagonism < 400)
            DescriptorToShow = 5;
        else if (HackingAntagonism < 625)
            DescriptorToShow = 6;
        else
            DescriptorToShow = 7;
        return DescriptorToShow;
    }
    /// <summary>
    /// Knowledge-raid spawn multiplier: 1 at or below 100 antagonism, then 1 + (antagonism - 100) /
    /// 200, so 300 gives 2 and 500 gives 3. The debug flag is raised only for the antagonism call,
    /// so that call's trace lands in the logging buffer when advanced logging is on.
    /// </summary>
    public FInt GetMultiplierForKnowledgeRaidSpawns(bool IsFromSim, bool IsForPostResponse)
    {
        FInt multiplierForSabotageResponseSpawn = Mat.One;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("multiplierForSabotageResponseSpawn = 1 = ").Add(multiplierForSabotageResponseSpawn.ReadableString);
        }
        int totalAntagonism;
        HackingLogic.debug_GetTotalHackingAntagonism = true;
        totalAntagonism = GetTotalHackingAntagonism(IsFromSim, IsForPostResponse);
        // Lowered straight after, so later calls from elsewhere don't write the detailed trace.
        HackingLogic.debug_GetTotalHackingAntagonism = false;
        if (totalAntagonism > 100 )
        {
            multiplierForSabotageResponseSpawn += (FInt)(totalAntagonism - 100) / (FInt)200; //so +0.01 for every 2 antagonism over 100
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("since totalAntagonism > 100, multiplierForSabotageResponseSpawn += ( totalAntagonism - 100 ) / 200 = ").Add(multiplierForSabotageResponseSpawn.ReadableString);
            }
        }
        return multiplierForSabotageResponseSpawn;
    }
    /// <summary>
    /// Upper bound on wild rolls for a knowledge-raid spawn: antagonism / 50 with integer division,
    /// capped at 100. The minimum score of 10 gives 0, 260 gives 5, and the cap is reached at 5000.
    /// </summary>
    public int GetMaxNumberOfRollsForKnowledgeRaidingSpawn(Player ForPlayer, bool IsFromSim, bool IsForPostResponse)
    {                      
        int maximumNumberOfWildRolls = 0;
        
        int totalHackingAntagonism = GetTotalHackingAntagonism(IsFromSim, IsForPostResponse);

        maximumNumberOfWildRolls += totalHackingAntagonism / 50;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("maximumNumberOfWildRolls = 1 + (totalHackingAntagonism/50) = ").Add(maximumNumberOfWildRolls);
        if (maximumNumberOfWildRolls > 100)
        {
            maximumNumberOfWildRolls = 100;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("maximumNumberOfWildRolls = min(100,maximumNumberOfWildRolls) = ").Add(maximumNumberOfWildRolls);
        }
        return maximumNumberOfWildRolls;
    }
    /// <summary>
    /// Maps one roll from 1 to 100 onto a fixed table of outcomes, where each band's width is its
    /// chance in percent, as the range comments show. The 16-25 band is innocuous unless a cheese
    /// flag is set, and the 88-93 band draws twice more, weighted by the antagonism level.
    /// </summary>
    public Hacking_WildRollResultType GetKnowledgeRaidingSpawnRollResultType(bool IsFromSim, MersenneTwister RandomToUse, bool TackleOrBladeCheeseDetected, bool EngineDamageCheeseDetected)
    {
        // Both bounds are inclusive, so there are 100 equally likely values and a band of n values
        // is an n percent chance.
        int resultNumber = RandomToUse.NextWithInclusiveUpperBound(1, 100);
        if (resultNumber <= 15)
        {
            return Hacking_WildRollResultType.InnocuousRoll;
        }
        if (resultNumber <= 25) // 16 to 25
        {
            // The tackle-or-blade flag is checked first, so when both flags are set the gravity
            // guardian is chosen.
            if ( TackleOrBladeCheeseDetected )
                return Hacking_WildRollResultType.SwitchToGravityGuardianSpawn;
            if ( EngineDamageCheeseDetected  )
                return Hacking_WildRollResultType.SwitchToCombatGuardianSpawn;
            return Hacking_WildRollResultType.InnocuousRoll;
        }
        if (resultNumber <= 40) // 26 to 40
        {
            return Hacking_WildRollResultType.ShortRangeWarpJump;
        }
        if (resultNumber <= 50) //41 to 50
        {
            return Hacking_WildRollResultType.PickNeighboringAIPlanet;
        }
        if (resultNumber <= 60) //51 to 60
        {
            return Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesOne;
        }
        if (resultNumber <= 70) //61 to 70
        {
            return Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesTwo;
        }
        if (resultNumber <= 75) //71 to 75
        {
            return Hacking_WildRollResultType.SwitchToZombieGuardianSpawn;
        }
        if (resultNumber <= 81) // 76 to 81
        {
            return Hacking_WildRollResultType.SwitchToRaidStarshipSpawn;
        }
        // A single value, so a 1 percent chance.
        if (resultNumber <= 82) //82
        {
            return Hacking_WildRollResultType.TachyonPulse;
        }
        if (resultNumber <= 87) // 83 to 87
        {
            return Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesThree;
        }
        if (resultNumber <= 93) // 88 to 93
        {
            // A second roll decides whether the escalation happens at all (the chance is tier
            // times 10 percent, so 10 to 70 percent). A fresh roll then picks the outcome, so the
            // percentage comments show cut points on the full 1 to 100 range.
            int contributePercent = RandomToUse.NextWithInclusiveUpperBound(1, 100);
            // This goes through GetTotalHackingAntagonism, so a sim-side call here can also set
            // the transgression flag.
            int antagonismOrdinal = GetDescriptorOrdinalForHackingAntagonism(IsFromSim);
            if (contributePercent > antagonismOrdinal * 10)
            {
                return Hacking_WildRollResultType.SwitchBackToNormalSpawn;
            }
            contributePercent = RandomToUse.NextWithInclusiveUpperBound(1, 100);
            // Level 1 returns a planet wave whatever the new roll was; the roll is still drawn, so
            // every escalating path through this band uses three draws.
            if (antagonismOrdinal <= 1)
            {
                return Hacking_WildRollResultType.TriggerWaveOnPlanet;
            }
            else if (antagonismOrdinal <= 2)
            {
                if (contributePercent <= 50) //50% chance
                {
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                }
                else
                {
                    return Hacking_WildRollResultType.TriggerNormalWave;
                }
            }
            else if (antagonismOrdinal <= 3)
            {
                if (contributePercent <= 35) //35% chance
                {
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                }
                else if (contributePercent <= 70) //35% chance
                {
                    return Hacking_WildRollResultType.TriggerNormalWave;
                }
                else //30% chance
                {
                    return Hacking_WildRollResultType.TriggerCounterWave;
                }
            }
            else if (antagonismOrdinal <= 4)
            {
                if (contributePercent <= 25) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                }
                else if (contributePercent <= 50) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerNormalWave;
                }
                else if (contributePercent <= 75) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerCounterWave;
                }
                else //25% chance
                {
                    return Hacking_WildRollResultType.TriggerMiniExo;
                }
            }
            else if (antagonismOrdinal <= 5)
            {
                // Same four equal quarters as level 4.
                if (contributePercent <= 25) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                }
                else if (contributePercent <= 50) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerNormalWave;
                }
                else if (contributePercent <= 75) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerCounterWave;
                }
                else //25% chance
                {
                    return Hacking_WildRollResultType.TriggerMiniExo;
                }
            }
            //Level 6 or 7 at this point
            else if (antagonismOrdinal <= 6)
            {
                // Level 6 introduces full exos and EMP pulses, 30 percent together, with cut
                // points at 15, 30, 45, 70 and 90.
                if (contributePercent <= 15) //15% chance
                {
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                }
                else if (contributePercent <= 30) //15% chance
                {
                    return Hacking_WildRollResultType.TriggerNormalWave;
                }
                else if (contributePercent <= 45) //15% chance
                {
                    return Hacking_WildRollResultType.TriggerCounterWave;
                }
                else if (contributePercent <= 70) //25% chance
                {
                    return Hacking_WildRollResultType.TriggerMiniExo;
                }
                else if (contributePercent <= 90) //20% chance
                {
                    return Hacking_WildRollResultType.TriggerExo;
                }
                else //10% chance
                {
                    return Hacking_WildRollResultType.TriggerEMPPulse;
                }
            }
            else
            {
                // Level 7 shifts weight further toward the strongest outcomes: exo plus EMP is 50
                // percent here against 30 at level 6.
                if (contributePercent <= 10) //10% chance
                {
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                }
                else if (contributePercent <= 20) //10% chance
                {
                    return Hacking_WildRollResultType.TriggerNormalWave;
                }
                else if (contributePercent <= 30) //10% chance
                {
                    return Hacking_WildRollResultType.TriggerCounterWave;
                }
                else if (contributePercent <= 50) //20% chance
                {
                    return Hacking_WildRollResultType.TriggerMiniExo;
                }
                else if (contributePercent <= 80) //30% chance
                {
                    return Hacking_WildRollResultType.TriggerExo;
                }
                else //20% chance
                {
                    return Hacking_WildRollResultType.TriggerEMPPulse;
                }
            }
        }
        // From here down the bands depend only on the first roll, not on flags or antagonism.
        if (resultNumber <= 95) // 94 to 95
        {
            return Hacking_WildRollResultType.SwitchToGravityGuardianSpawn;
        }
        if (resultNumber <= 97) // 96 to 97
        {
            return Hacking_WildRollResultType.SwitchToCombatGuardianSpawn;
        }
        if (resultNumber <= 98) // 98
        {
            return Hacking_WildRollResultType.SwitchToSniperGuardianSpawn;
        }
        // 99 to 100
        return Hacking_WildRollResultType.QueueAnotherSpawnAfterThisOne;
    }
    /// <summary>
    /// Superterminal spawn strength: 12 per recorded tick, times the difficulty modifier, times the
    /// antagonism-based multiplier. 50 ticks start at 600; with a modifier of 1 and antagonism 200
    /// the multiplier is 2, giving 1200. This method's own trace is written only on sim-side calls.
    /// </summary>
    public FInt GetSuperterminalHackSpawnStrength(bool IsFromSim, bool IsPostResponse)
    {
        FInt spawnStrength = (FInt)this.TotalNumberOfSuperTerminalTicks * 12;
        if (Game.Instance.GameSettings.EnableAdvancedLogging && IsFromSim)
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine).Add("spawnStrength = TotalNumberOfSuperTerminalTicks * 4 = ").Add(spawnStrength.ReadableString);
        }
        spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier(true);
        if (Game.Instance.GameSettings.EnableAdvancedLogging && IsFromSim)
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier() = ").Add(spawnStrength.ReadableString);
        }
        // Passes true for IsFromSim regardless of this method's own argument, so the antagonism
        // computed inside is always the sim-side one and may set the transgression flag.
        FInt multiplierForSuperterminalHackResponseSpawn = this.GetMultiplierForSuperterminalHackSpawns(true, IsPostResponse);
        spawnStrength *= multiplierForSuperterminalHackResponseSpawn;
        if (Game.Instance.GameSettings.EnableAdvancedLogging && IsFromSim)
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add( Environment.NewLine).Add("spawnStrength *= multiplierForSuperterminalHackResponseSpawn = ").Add(spawnStrength.ReadableString);
        }
        return spawnStrength;
    }
    /// <summary>
    /// 1 + antagonism / 200 in FInt with no threshold, so the minimum antagonism of 10 gives 1.05
    /// and 400 gives 3. Like the knowledge-raid multiplier, it raises the debug flag only around
    /// the antagonism call.
    /// </summary>
    public FInt GetMultiplierForSuperterminalHackSpawns( bool IsFromSim, bool IsForPostResponse )
    {
        FInt multiplierForSuperterminalHackResponseSpawn = Mat.One;
        HackingLogic.debug_GetTotalHackingAntagonism = true;
        int totalHackingAntagonism = GetTotalHackingAntagonism( IsFromSim, IsForPostResponse );
        HackingLogic.debug_GetTotalHackingAntagonism = false;
        multiplierForSuperterminalHackResponseSpawn += (FInt)totalHackingAntagonism / (FInt)200;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("multiplierForSuperterminalHackResponseSpawn = 1 + (totalHackingAntagonism/200) = ").Add(multiplierForSuperterminalHackResponseSpawn.ReadableString);
        return multiplierForSuperterminalHackResponseSpawn;
    }
    /// <summary>
    /// One guaranteed roll plus one per 100 antagonism, capped at 100: a score of 10 gives 1, 250
    /// gives 3, and the cap is reached at 9900.
    /// </summary>
    public int GetMaxNumberOfRollsForSuperterminalHackSpawn(bool IsFromSim, bool IsForPostResponse)
    {
        int maximumNumberOfWildRolls = 1;//this will start as 1 since the normal roll is included
        
        int totalHackingAntagonism = GetTotalHackingAntagonism(IsFromSim, IsForPostResponse);

        maximumNumberOfWildRolls += totalHackingAntagonism / 100;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("maximumNumberOfWildRollsForSuperterminalHackSpawn = 1 + (totalHackingAntagonism/100) = ").Add(maximumNumberOfWildRolls);
        if (maximumNumberOfWildRolls > 100)
        {
            maximumNumberOfWildRolls = 100;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("maximumNumberOfWildRollsForSuperterminalHackSpawn = min(100,maximumNumberOfWildRollsForSuperterminalHackSpawn) = ").Add(maximumNumberOfWildRolls);
        }
        return maximumNumberOfWildRolls;
    }
    /// <summary>
    /// One draw from 1 to 100: 51-65 (15 percent) is a short warp jump, 66-75 (10 percent) a surge,
    /// and the other 75 values are innocuous, split across four bands that return the same result.
    /// </summary>
    public Hacking_WildRollResultType GetSuperterminalHackSpawnRollResultType(MersenneTwister RandomToUse, bool IsFromSim)
    {
        int resultNumber = RandomToUse.NextWithInclusiveUpperBound(1, 100);
        if (resultNumber <= 50)
        {
            return Hacking_WildRollResultType.InnocuousRoll;
        }
        if (resultNumber <= 65) // 51 to 65
        {
            return Hacking_WildRollResultType.ShortRangeWarpJump;
        }
        if (resultNumber <= 75) // 66 to 75
        {
            return Hacking_WildRollResultType.SuperterminalSurge;
        }
        if (resultNumber <= 80) // 76 to 80
        {
            return Hacking_WildRollResultType.InnocuousRoll;
        }
        if (resultNumber <= 85) //81 to 85
        {
            return Hacking_WildRollResultType.InnocuousRoll;
        }
        // 86 to 100
        return Hacking_WildRollResultType.InnocuousRoll;
    }
    /// <summary>
    /// Remaining hacking progress, earned minus spent. It goes negative once spending passes
    /// earnings, which GetTotalHackingAntagonism then punishes.
    /// </summary>
    public FInt GetHackingProgressResourceValue( bool IsFromSim )
    {
        return GetHackingProgressEarned(IsFromSim) - GetTotalHackingProgressSpent(IsFromSim);
    }
    /// <summary>
    /// Sum of all eleven category costs, each rebuilt from its own counter on every call, so the
    /// work grows with the counters.
    /// </summary>
    private FInt GetTotalHackingProgressSpent(bool IsFromSim)
    {
        FInt spent = Mat.Zero;
        spent += GetHackingProgressSpentOnShipDesignHacking(IsFromSim);
        spent += GetHackingProgressSpentOnKnowledgeHacking(IsFromSim);
        spent += GetHackingProgressSpentOnSuperterminalHacking(IsFromSim);
        spent += GetHackingProgressSpentOnFabricatorHacking(IsFromSim);
        spent += GetHackingProgressSpentOnAdvancedConstructorHacking(IsFromSim);
        spent += GetHackingProgressSpentOnDesignCorruption(IsFromSim);
        spent += GetHackingProgressSpentOnDesignDownloading(IsFromSim);
        spent += GetHackingProgressSpentOnUnitSabotage(IsFromSim);
        spent += GetHackingProgressSpentOnSensorHacks(IsFromSim);
        spent += GetHackingProgressSpentOnBeaconHacks(IsFromSim);
        spent += GetHackingProgressSpentOnExileSurveys(IsFromSim);
        return spent;
    }
    /// <summary>
    /// Earned progress is read straight from the AIProgressionLevelTotal of the player at index 8;
    /// this class neither stores nor caches it.
    /// </summary>
    public FInt GetHackingProgressEarned( bool IsFromSim )
    {                                             
        FInt earned = (FInt)Game.Instance.players[8].AIProgressionLevelTotal;
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
        {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("HackingProgressEarned = AIProgressionLevelTotal = ").Add(earned.ReadableString);
        }
        return earned;
    }      
    /// <summary>
    /// Total cost of all ship-design hacks so far: the first costs 35 and each later one 1.5 times
    /// the one before, so three hacks cost 35 + 52.5 + 78.75 = 166.25. The fabricator, advanced
    /// constructor, corruption, download, sabotage, sensor, beacon and exile survey methods below
    /// use the same summed series with other starting costs.
    /// </summary>
    public FInt GetHackingProgressSpentOnShipDesignHacking( bool IsFromSim )
    {
        FInt shipDesignHackingCost = Mat.Zero;
        FInt baseShipDesignHackCost = 35;
        for (int i = 0; i < this.TotalShipDesignHacks; i++)
        {
            shipDesignHackingCost += baseShipDesignHackCost;
            baseShipDesignHackCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("ShipDesignHackingCost = (for each hack, ").Add(baseShipDesignHackCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(shipDesignHackingCost.ReadableString);
        return shipDesignHackingCost;
    }
    /// <summary>
    /// Price of the next hack alone, 35 times 1.5 to the power of the number done. After three
    /// hacks that is 118.125, and adding it to the spent total gives the spent total after four;
    /// every cost-of-next method pairs with its spent method the same way.
    /// </summary>
    public FInt GetHackingProgressCostOfNextShipDesignHack( bool IsFromSim )
    {
        FInt baseShipDesignHackCost = 35;
        for (int i = 0; i < this.TotalShipDesignHacks; i++)
        {
            baseShipDesignHackCost *= HackingCostGrowthBase;
        }
        return baseShipDesignHackCost;
    }
    /// <summary>
    /// Knowledge is priced in blocks of 3000: the first block costs 0.01 per point, 30 in all, and
    /// each later block's per-point price is 1.5 times the previous. A partial block is charged at
    /// the current price for its fraction, and the total is split across the human players that get
    /// knowledge when there are any. Example: 4500 raided is one whole block (30) plus half a block
    /// at 0.015 per point (22.5), 52.5 in all, or 26.25 with two such players.
    /// </summary>
    public FInt GetHackingProgressSpentOnKnowledgeHacking( bool IsFromSim )
    {   
        FInt knowledgeHackingCost = Mat.Zero;
        int knowledgeRaidedInWholeHundreds = this.TotalAmountOfKnowledgeRaided / 3000;
        FInt knowledgeRaidedInExtraHundreds = ((FInt)this.TotalAmountOfKnowledgeRaided / (FInt)3000) - (FInt)knowledgeRaidedInWholeHundreds;
        FInt baseKnowledgeHackCost = FInt.FromParts(0, 10);//.01
        for (int i = 0; i < knowledgeRaidedInWholeHundreds; i++)
        {
            knowledgeHackingCost += baseKnowledgeHackCost * 3000;
            baseKnowledgeHackCost *= HackingCostGrowthBase;
        }
        if (knowledgeRaidedInExtraHundreds > Mat.Zero)
            knowledgeHackingCost += baseKnowledgeHackCost * 3000 * knowledgeRaidedInExtraHundreds;
        if (Game.Instance.Options.TotalHumanPlayersThatGetKnowledgeCount > 0)
            knowledgeHackingCost /= Game.Instance.Options.TotalHumanPlayersThatGetKnowledgeCount;
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("KnowledgeHackingCost = (for each ").Add(3000).Add(" knowledge hacked, ").Add((baseKnowledgeHackCost * 3000).ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the amount of knowledge hacked previously divided by ").Add(3000).Add(" and rounded down) = ").Add(knowledgeHackingCost.ReadableString);
        return knowledgeHackingCost;
    }
    /// <summary>
    /// Per-point price at the current block, 0.01 times 1.5 per whole block raided; unlike the
    /// spent total, it is not divided by the player count. At 4500 raided it is 0.015.
    /// </summary>
    public FInt GetHackingProgressCostOfNextPointOfKnowledgeHacking( bool IsFromSim )
    {
        int knowledgeRaidedInWholeHundreds = this.TotalAmountOfKnowledgeRaided / 3000;
        FInt baseKnowledgeHackCost = FInt.FromParts(0, 10);//.01
        for (int i = 0; i < knowledgeRaidedInWholeHundreds; i++)
            baseKnowledgeHackCost *= HackingCostGrowthBase;
        return baseKnowledgeHackCost;
    }
    /// <summary>
    /// Same block scheme as knowledge, but a block is 20 ticks and the first block costs 1 per
    /// tick, 20 in all; there is no division by player count. 30 ticks give 20 for the first block
    /// plus half of a 30-cost second block, 35 in total.
    /// </summary>
    public FInt GetHackingProgressSpentOnSuperterminalHacking( bool IsFromSim )
    {
        FInt SuperterminalHackingCost = Mat.Zero;
        int superTerminalTicksRequired = 20;
        int ticksInWholeHundreds = this.TotalNumberOfSuperTerminalTicks / superTerminalTicksRequired;
        FInt ticksInExtraHundreds = ((FInt)this.TotalNumberOfSuperTerminalTicks / (FInt)superTerminalTicksRequired) - (FInt)ticksInWholeHundreds;
        FInt baseSuperterminalTickCost = 1;
        for (int i = 0; i < ticksInWholeHundreds; i++)
        {
            SuperterminalHackingCost += baseSuperterminalTickCost * superTerminalTicksRequired;
            baseSuperterminalTickCost *= HackingCostGrowthBase;
        }
        if ( ticksInExtraHundreds > Mat.Zero )
            SuperterminalHackingCost += baseSuperterminalTickCost * superTerminalTicksRequired * ticksInExtraHundreds;
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism )
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("SuperterminalHackingCost = (for each ").Add(superTerminalTicksRequired).Add(" AIP hacked, ").Add((baseSuperterminalTickCost * 3000).ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the AIP hacked previously divided by ").Add(superTerminalTicksRequired).Add(" and rounded down) = ").Add(SuperterminalHackingCost.ReadableString);
        return SuperterminalHackingCost;
    }
    /// <summary>
    /// Per-tick price at the current block: 1 times 1.5 per completed 20 ticks, so 1.5 at 30 ticks.
    /// </summary>
    public FInt GetHackingProgressCostOfNextSuperterminalHackTick( bool IsFromSim )
    {
        int superTerminalTicksRequired = 20;
        int ticksInWholeHundreds = this.TotalNumberOfSuperTerminalTicks / superTerminalTicksRequired;
        FInt baseSuperterminalTickCost = 1;
        for (int i = 0; i < ticksInWholeHundreds; i++)
        {
            baseSuperterminalTickCost *= HackingCostGrowthBase;
        }
        return baseSuperterminalTickCost;
    }
    /// <summary>
    /// Fabricator hacks start at 30, then 45, 67.5 and so on, summed over every recorded hack,
    /// repeats of a type included.
    /// </summary>
    public FInt GetHackingProgressSpentOnFabricatorHacking( bool IsFromSim )
    {
        FInt fabricatorHackingCost = Mat.Zero;
        FInt baseFabricatorHackCost = 30;
        for (int i = 0; i < this.TotalFabricatorHacks; i++)
        {
            fabricatorHackingCost += baseFabricatorHackCost;
            baseFabricatorHackCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("FabricatorHackingCost = (for each hack, ").Add(baseFabricatorHackCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(fabricatorHackingCost.ReadableString);
        return fabricatorHackingCost;
    }
    /// <summary>
    /// The next fabricator hack alone: 30 times 1.5 per hack already done, so 67.5 after two.
    /// </summary>
    public FInt GetHackingProgressCostOfNextFabricatorHack( bool IsFromSim )
    {
        FInt baseFabricatorHackCost = 30;
        for (int i = 0; i < this.TotalFabricatorHacks; i++)
        {
            baseFabricatorHackCost *= HackingCostGrowthBase;
        }
        return baseFabricatorHackCost;
    }
    /// <summary>
    /// Advanced constructor hacks start at 100, so two hacks cost 100 + 150 = 250.
    /// </summary>
    public FInt GetHackingProgressSpentOnAdvancedConstructorHacking( bool IsFromSim )
    {
        FInt advancedConstructorHackingCost = Mat.Zero;
        FInt baseAdvancedConstructorHackCost = 100;
        for (int i = 0; i < this.TotalAdvancedConstructorHacks; i++)
        {
            advancedConstructorHackingCost += baseAdvancedConstructorHackCost;
            baseAdvancedConstructorHackCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("AdvancedConstructorHackingCost = (for each hack, ").Add(baseAdvancedConstructorHackCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(advancedConstructorHackingCost.ReadableString);
        return advancedConstructorHackingCost;
    }
    public FInt GetHackingProgressCostOfNextAdvancedConstructorHack( bool IsFromSim )
    {
        FInt baseAdvancedConstructorHackCost = 100;
        for (int i = 0; i < this.TotalAdvancedConstructorHacks; i++)
        {
            baseAdvancedConstructorHackCost *= HackingCostGrowthBase;
        }
        return baseAdvancedConstructorHackCost;
    }
    /// <summary>
    /// Design corruptions start at 20, so two cost 20 + 30 = 50.
    /// </summary>
    public FInt GetHackingProgressSpentOnDesignCorruption( bool IsFromSim )
    {
        FInt designCorruptionCost = Mat.Zero;
        FInt baseDesignCorruptionCost = 20;
        for (int i = 0; i < this.TotalDesignCorruptions; i++)
        {
            designCorruptionCost += baseDesignCorruptionCost;
            baseDesignCorruptionCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("DesignCorruptionCost = (for each hack, ").Add(baseDesignCorruptionCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(designCorruptionCost.ReadableString);
        return designCorruptionCost;
    }
    public FInt GetHackingProgressCostOfNextDesignCorruption( bool IsFromSim )
    {
        FInt baseDesignCorruptionCost = 20;
        for (int i = 0; i < this.TotalDesignCorruptions; i++)
        {
            baseDesignCorruptionCost *= HackingCostGrowthBase;
        }
        return baseDesignCorruptionCost;
    }
    /// <summary>
    /// Design downloads start at 50 and count every call to RecordDesignDownload, repeated ship
    /// types included; two cost 50 + 75 = 125.
    /// </summary>
    public FInt GetHackingProgressSpentOnDesignDownloading( bool IsFromSim )
    {
        FInt designDownloadingCost = Mat.Zero;
        FInt designDownloadingCorruptionCost = 50;
        for (int i = 0; i < this.TotalDesignDownloads; i++)
        {
            designDownloadingCost += designDownloadingCorruptionCost;
            designDownloadingCorruptionCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("DesignDownloadingCost = (for each hack, ").Add(designDownloadingCorruptionCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(designDownloadingCost.ReadableString);
        return designDownloadingCost;
    }
    public FInt GetHackingProgressCostOfNextDesignDownload( bool IsFromSim )
    {
        FInt designDownloadingCorruptionCost = 50;
        for (int i = 0; i < this.TotalDesignDownloads; i++)
        {
            designDownloadingCorruptionCost *= HackingCostGrowthBase;
        }
        return designDownloadingCorruptionCost;
    }
    /// <summary>
    /// Unit sabotages start at 5, the lowest starting cost of any category; ten cost 5 times
    /// (1.5^10 - 1) / 0.5, roughly 567.
    /// </summary>
    public FInt GetHackingProgressSpentOnUnitSabotage( bool IsFromSim )
    {
        FInt unitSabotageCost = Mat.Zero;
        FInt baseUnitSabotageCost = 5;
        for (int i = 0; i < this.TotalUnitSabotages; i++)
        {
            unitSabotageCost += baseUnitSabotageCost;
            baseUnitSabotageCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("UnitSabotagingCost = (for each hack, ").Add(baseUnitSabotageCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(unitSabotageCost.ReadableString);
        return unitSabotageCost;
    }
    public FInt GetHackingProgressCostOfNextUnitSabotage( bool IsFromSim )
    {
        FInt baseUnitSabotageCost = 5;
        for (int i = 0; i < this.TotalUnitSabotages; i++)
        {
            baseUnitSabotageCost *= HackingCostGrowthBase;
        }
        return baseUnitSabotageCost;
    }
    /// <summary>
    /// Sensor hacks start at 10, so three cost 10 + 15 + 22.5 = 47.5.
    /// </summary>
    public FInt GetHackingProgressSpentOnSensorHacks( bool IsFromSim )
    {
        FInt sensorHackCost = Mat.Zero;
        FInt baseSensorHackCost = 10;
        for (int i = 0; i < this.TotalSensorHacks; i++)
        {
            sensorHackCost += baseSensorHackCost;
            baseSensorHackCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("SensorHackCost = (for each hack, ").Add(baseSensorHackCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(sensorHackCost.ReadableString);
        return sensorHackCost;
    }
    public FInt GetHackingProgressCostOfNextSensorHack( bool IsFromSim )
    {
        FInt baseSensorHackCost = 10;
        for (int i = 0; i < this.TotalSensorHacks; i++)
        {
            baseSensorHackCost *= HackingCostGrowthBase;
        }
        return baseSensorHackCost;
    }
    /// <summary>
    /// Beacon hacks start at 100, the same as advanced constructor hacks.
    /// </summary>
    public FInt GetHackingProgressSpentOnBeaconHacks( bool IsFromSim )
    {
        FInt beaconHackCost = Mat.Zero;
        FInt baseBeaconHackCost = 100;
        for (int i = 0; i < this.TotalBeaconHacks; i++)
        {
            beaconHackCost += baseBeaconHackCost;
            baseBeaconHackCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("BeaconHackCost = (for each hack, ").Add(baseBeaconHackCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(beaconHackCost.ReadableString);
        return beaconHackCost;
    }
    public FInt GetHackingProgressCostOfNextBeaconHack( bool IsFromSim )
    {
        FInt baseBeaconHackCost = 100;
        for (int i = 0; i < this.TotalBeaconHacks; i++)
        {
            baseBeaconHackCost *= HackingCostGrowthBase;
        }
        return baseBeaconHackCost;
    }
    /// <summary>
    /// Exile surveys start at 10, the same as sensor hacks.
    /// </summary>
    public FInt GetHackingProgressSpentOnExileSurveys( bool IsFromSim )
    {
        FInt exileSurveyCost = Mat.Zero;
        FInt baseExileSurveyCost = 10;
        for (int i = 0; i < this.TotalExileSurveys; i++)
        {
            exileSurveyCost += baseExileSurveyCost;
            baseExileSurveyCost *= HackingCostGrowthBase;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && HackingLogic.debug_GetTotalHackingAntagonism ) HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("ExileSurveyCost = (for each hack, ").Add(baseExileSurveyCost.ReadableString).Add(" * ").Add(HackingCostGrowthBase.ReadableString).Add("^n, where n is the number of previous hacks) = ").Add(exileSurveyCost.ReadableString);
        return exileSurveyCost;
    }
    public FInt GetHackingProgressCostOfNextExileSurvey( bool IsFromSim )
    {
        FInt baseExileSurveyCost = 10;
        for (int i = 0; i < this.TotalExileSurveys; i++)
        {
            baseExileSurveyCost *= HackingCostGrowthBase;
        }
        return baseExileSurveyCost;
    }
                                         
    /// <summary>
    /// Shared growth rate for every category, applied once per earlier use or per completed block.
    /// Totals are recomputed from the counters, so changing it reprices every past hack too.
    /// </summary>
    private static readonly FInt HackingCostGrowthBase = FInt.FromParts(1, 500); //1.5

    //These numbers are the approximate results of n ^ 1.1, where n is the index times 100
    private static int[] hackingExponentialFactorsByHundreds = new int[] 
    {
        0,
        158,
        340,
        531,
        728,
        931,
        1138,
        1348,
        1561,
        1777,
        1995,
        2216,
        2438,
        2663,
        2889,
        3117,
        3346,
        3577,
        3809,
        4042,
        4277,
        4513,
        4750,
        4988,
        5227,
        5467,
        5708,
        5950,
        6193,
        6436,
        6681,
        6926,
        7172
    };

    /// <summary>
    /// Does nothing until the transgression flag is set. After that, each call on the host's
    /// non-sim side builds an AIBuyShip command for an Avenger for playerNumber at the given planet
    /// and point and submits it through RequestGameCommand; when IsGameHostNonSim is false nothing
    /// is requested. The flag is not cleared here, so every later call requests another spawn.
    /// </summary>
    public void CheckForPunishTheNumericTransgressor( Planet targetPlanet, ZenmevelPoint spawnLocation, int playerNumber )
    {
        if ( !this.PlayerHasTransgressedInTheForbiddenNumbers )
            return;

        if ( Game.Instance.IsGameHostNonSim )
        {
            GameCommand newCommand = GameCommand.Create( GameCommandType.AIBuyShip, false );
            newCommand.Fill( -1, (int)ForegroundObjectType.Avenger, playerNumber, targetPlanet.PlanetNumber, spawnLocation.X, spawnLocation.Y, -1 );
            Game.Instance.RequestGameCommand( newCommand );
        }
    }
}
