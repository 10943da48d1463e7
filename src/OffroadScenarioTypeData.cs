using System.Collections.Generic;
using System;

/// <summary>
/// Static catalogue of optional challenge scenarios; one entry per enum value, indexed by the
/// enum's integer in Lookup.
/// </summary>
public class OffroadScenarioTypeData
{
    /// <summary>
    /// Defaults to Length as a sentinel; the constructor always overwrites it with a real value.
    /// </summary>
    public OffroadScenarioType Type = OffroadScenarioType.Length;

    public Expansion AssociatedExpansion = Expansion.None;

    /// <summary>
    /// An entry here of X means it will not show up in the list until we've played at least X scenarios total.
    /// Note that this is played scenarios, NOT won or lost, because we want to start off by playing some early game stuff
    /// then get into the meat of the expansion.
    /// Also, make sure to safety-check this value against the number available for that expansion, so that you don't need tweak this every time you add a new scenario.
    /// </summary>
    int DoesNotShowUpUntilXScenariosGenerated = 0;

    /// <summary>
    /// An entry here means it will not show up in the list until the scenarios in this list have been completed.  If it is one of these scenarios, it will not show.
    /// </summary>
    readonly List<OffroadScenarioType> DoesNotShowUpUntilTheseScenariosCompleted = new List<OffroadScenarioType>();

    /// <summary>
    /// Used for the BalanceTestReport thing only
    /// </summary>
    public int TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;

    /// <summary>
    /// Types without a case keep no expansion and no gating, so they show whenever the other
    /// filters allow.
    /// </summary>
    public OffroadScenarioTypeData( OffroadScenarioType Type)
    {
        this.Type = Type;

        switch ( this.Type )
        {
            #region Ancient Shadows

            case OffroadScenarioType.HumanMinersVsHumanMarauders:
                this.AssociatedExpansion = Expansion.AncientShadows;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;
                break;

            case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                this.AssociatedExpansion = Expansion.AncientShadows;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;
                break;

            case OffroadScenarioType.MournersArcade:
                this.AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilXScenariosGenerated = 1;
                // Mirrors the generated-count gate so balance tests assume at least as many prior
                // wins as needed to unlock it.
                TestOnly_BalanceTestAssumeThisManyPreviousWins = this.DoesNotShowUpUntilXScenariosGenerated;
                break;

            #region Gray Spire

            case OffroadScenarioType.GraySpireArcade:
                this.AssociatedExpansion = Expansion.AncientShadows;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;
                break;

            case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                this.AssociatedExpansion = Expansion.AncientShadows;
                // Gated on GraySpireArcade being completed, so it only unlocks after that one is
                // done.
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.GraySpireArcade );
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 1;
                break;

            #endregion Gray Spire

            #region Humans Rebels and Nezaals

            case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                this.AssociatedExpansion = Expansion.AncientShadows;
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.MournersArcade );
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 2;
                break;

            case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                this.AssociatedExpansion = Expansion.AncientShadows;
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.HumanRebelsRoamingEnclaveRescue );
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips );
                // Needs both prerequisites completed and at least 4 scenarios generated; both
                // gates must pass.
                this.DoesNotShowUpUntilXScenariosGenerated = 4;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 4;
                break;

            #endregion Humans Rebels and Nezaals

            case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                this.AssociatedExpansion = Expansion.AncientShadows;
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.HumanMinersVsHumanMarauders );
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire );
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.GraySpireArcade );
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 4;
                break;

            case OffroadScenarioType.BrawlRoyale:
                this.AssociatedExpansion = Expansion.AncientShadows;
                // Final tier: requires both three-way scenarios done, which transitively requires
                // nearly every earlier one.
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire );
                this.DoesNotShowUpUntilTheseScenariosCompleted.Add( OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids );
                this.DoesNotShowUpUntilXScenariosGenerated = 4;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 8;
                break;

            #endregion Ancient Shadows


        }
    }

    /// <summary>
    /// Set to a real type to preview it; while set, every other non-pregame scenario is hidden from
    /// the list.
    /// </summary>
    public static readonly OffroadScenarioType TESTING_THIS_SCENARIO_TYPE = OffroadScenarioType.ScenarioNotYetSelected;


    //Global resources
    public static List<OffroadScenarioTypeData> WorkingList = new List<OffroadScenarioTypeData>();
    /// <summary>
    /// Sized by the enum's Length, so every value below Length gets exactly one entry after
    /// Initialize.
    /// </summary>
    public static OffroadScenarioTypeData[] Lookup = new OffroadScenarioTypeData[(int)OffroadScenarioType.Length];
    private static bool HasInitialized = false;

    public static void Initialize()
    {
        // Guards against rebuilding Lookup, which would replace entries other code may still
        // reference.
        if (HasInitialized)
            return; //do not double-init
        HasInitialized = true;

        // Walks the enum by integer, so it assumes values run contiguously from 0 up to Length.
        for (OffroadScenarioType type = (OffroadScenarioType)0; type < OffroadScenarioType.Length; type = (OffroadScenarioType)( (int)type + 1 ))
        {
            OffroadScenarioTypeData status = new OffroadScenarioTypeData(type);

            Lookup[(int)type] = status;
        }
    }

    /// <summary>
    /// This will populate the global WorkingList variable and filter it so that it only has the things which match the passed criteria.
    /// ALL 'get a list to choose from' things MUST use this function, and may not do their own sorting otherwise.  Implies ~Sim.
    /// </summary>
    public static void FillWorkingList(bool IsForPreGame)
    {
        WorkingList.Clear();
        // -1 means no candidate yet; afterwards it holds the lowest generated-count seen among
        // candidates.
        int smallestNumberGenerated = -1;
        for ( int i = 0; i < Lookup.Length; i++ )
        {
            OffroadScenarioTypeData data = Lookup[i];

            // Scenarios of a disabled expansion are skipped before any other check, including the
            // preview override.
            if ( data.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)data.AssociatedExpansion] )
                continue;

            // Pregame lists contain only ScenarioNotYetSelected; in-game lists never contain it.
            if ( IsForPreGame && data.Type != OffroadScenarioType.ScenarioNotYetSelected )
                continue;
            if ( !IsForPreGame && data.Type == OffroadScenarioType.ScenarioNotYetSelected )
                continue;
            // The previewed type skips every gate below, including the least-generated filter.
            if ( !IsForPreGame && TESTING_THIS_SCENARIO_TYPE != data.Type ) //if we're previewing this scenario, we want to see it in the list
            {
                if ( TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected )
                    continue; //we're previewing a scenario, but this one isn't the selected scenario so hide it while previewing
                
                //check various criteria to see if we can show this scenario
                if ( data.DoesNotShowUpUntilXScenariosGenerated > 0 && data.DoesNotShowUpUntilXScenariosGenerated > OffroadScenarioLogic.Instance.GetNumberOfScenariosGenerated() )
                    continue;

                bool hasIncompletePrerequisite = false;
                // Stops at the first incomplete prerequisite; an empty list passes.
                for ( int j = 0; j < data.DoesNotShowUpUntilTheseScenariosCompleted.Count; j++ )
                {
                    if ( OffroadScenarioLogic.Instance.GetHasThisTypeOfScenarioBeenCompleted( data.DoesNotShowUpUntilTheseScenariosCompleted[j] ) )
                        continue; //completed, this one is good

                    hasIncompletePrerequisite = true;
                    break;
                }
                if ( hasIncompletePrerequisite )
                    continue; //at least one thing had to be completed, and it wasn't, so we're not available

                int numberGenerated = OffroadScenarioLogic.Instance.GetNumberOfScenariosGeneratedOfType( data.Type );
                if ( !OffroadScenarioLogic.Instance.AllowDuplicateScenarios && numberGenerated > 0 )
                    continue; //we're counting duplicates, and this type of scenario has been already generated

                // Keeps only the least-played types: counts 2,0,1,0 leave just the two with 0. A
                // lower count empties the list and resets the minimum; an equal count is appended.
                if ( smallestNumberGenerated >= 0 && numberGenerated > smallestNumberGenerated )
                    continue; //too many in the set of existing
                else if ( smallestNumberGenerated < 0 || numberGenerated < smallestNumberGenerated )
                {
                    //means we found one of a lower number that what we had before, so clear it all away
                    WorkingList.Clear();
                    smallestNumberGenerated = numberGenerated;
                }
            }

            // Pregame and previewed entries reach here without touching smallestNumberGenerated.
            WorkingList.Add( data );
        }
    }
}
