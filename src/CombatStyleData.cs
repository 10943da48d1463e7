/*
 * Wraps each combat style with its localized name and lobby description, and registers the records
 * in a list and a keyed lookup once Initialize runs.
 */
using System;
using System.Collections.Generic;

public class CombatStyleData
{
	public readonly CombatStyle Type;
	public readonly string Text;
	public readonly string Description;

	public CombatStyleData(CombatStyle Type)
	{
		this.Type = Type;
        switch (Type)
        {
            case CombatStyle.Normal:
                Text = Language.Current.GetValue("NormalSpeed");
                Description = Language.Current.GetValue("NLobbyCombatNormal");
                break;
            case CombatStyle.FastAndDangerous:
                Text = Language.Current.GetValue("FastAndDangerous");
                Description = Language.Current.GetValue("NLobbyCombatFast");
                break;
            case CombatStyle.Blitz:
                Text = Language.Current.GetValue("Blitz");
                Description = Language.Current.GetValue("NLobbyCombatBlitz");
                break;
            // Any style outside the three handled cases gets the same fixed placeholder text for
            // both its name and its description, with no lookup.
            default:
                Text = "Missing Loca";
                Description = Text;
                break;
        }
	}

	public static readonly Dictionary<CombatStyle, CombatStyleData> Dictionary = new Dictionary<CombatStyle, CombatStyleData>();
    public static readonly List<CombatStyleData> List = new List<CombatStyleData>();

    public static void Initialize()
    {
        CombatStyleData type;
        // Covers styles from Normal up to the one whose integer value is 2, so a new style needs
        // this bound raised as well as its own case above.
        for (CombatStyle value = CombatStyle.Normal; (int)value <= 2; value++)
        {
            type = new CombatStyleData(value);
            List.Add(type);
            Dictionary.Add(value, type);
        }
    }
	
}
