/*
 * Records the expansion each human player role needs, and keeps lists of the roles usable with the
 * currently enabled expansions. Initialize builds one record per role into Lookup, then calls
 * ReinitializeListForEnabledExpansions to build the two filtered lists. That method can be called
 * again later to rebuild them.
 */
using System.Collections.Generic;

/// <summary>
/// This is static data that is specific to HumanPlayerRoles, but all are runtime only and not generated ahead of time (thus no StaticData)
/// </summary>
public class HumanPlayerRoleData
{
    //fields
    public readonly HumanPlayerRole Role;
    public readonly Expansion AssociatedExpansion;

    /// <summary>
    /// Throws for any role without a case, so a new role value needs a case here before Initialize
    /// can finish.
    /// </summary>
    private HumanPlayerRoleData(HumanPlayerRole Role)
    {
        this.Role = Role;
        AssociatedExpansion = Expansion.None;
        switch(Role)
        {
            case HumanPlayerRole.None:
                break;
            case HumanPlayerRole.Normal:
                break;
            case HumanPlayerRole.HelperOnly:
                break;
            case HumanPlayerRole.FreeAgent:
            case HumanPlayerRole.NormalAndFreeAgent:
                AssociatedExpansion = Expansion.AncientShadows;
                break;
            default:
                throw new System.Exception("HumanPlayerRoleData: no case defined for " + Role);
        }
    }

    //static methods
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;

        HumanPlayerRoleData Datum;
        for (HumanPlayerRole Role = HumanPlayerRole.None; Role < HumanPlayerRole.Length; Role++)
        {
            Datum = new HumanPlayerRoleData(Role);
            Lookup[(int)Role] = Datum;
        }

        ReinitializeListForEnabledExpansions();
    }
    public static void ReinitializeListForEnabledExpansions()
    {
        if (!HasInitialized)
            return;
        // Without game options, both lists are left as they were.
        if (Game.Instance.Options == null)
            return;//we're not running a game
        // Both lists are cleared first, so repeated calls never duplicate entries.
        ListForEnabledExpansions.Clear();
        ListForEnabledExpansionsWithoutNoneOption.Clear();
        HumanPlayerRoleData Data;
        for (int i = 0; i < Lookup.Length; i++)
        {
            Data = Lookup[i];
            // A role with no associated expansion is always kept. Otherwise its expansion must be
            // enabled.
            if (Data.AssociatedExpansion != Expansion.None)
                if (!Game.Instance.Options.EnabledExpansions[(int)Data.AssociatedExpansion])
                    continue;
            ListForEnabledExpansions.Add(Data);
            // The second list is the first one with None left out, in the same Lookup order.
            if (Data.Role!=HumanPlayerRole.None)
                ListForEnabledExpansionsWithoutNoneOption.Add(Data);
        }
    }

    //static readonly
    public static readonly List<HumanPlayerRoleData> ListForEnabledExpansions = new List<HumanPlayerRoleData>(), ListForEnabledExpansionsWithoutNoneOption = new List<HumanPlayerRoleData>();
    public static readonly HumanPlayerRoleData[] Lookup = new HumanPlayerRoleData[(int)HumanPlayerRole.Length];

    //local fields
    private static bool HasInitialized = false;
}
