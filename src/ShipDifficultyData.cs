/*
 * Holds the localized name and description of each ship difficulty, read from keys built from the
 * difficulty's name with a Ships suffix, and lists the records for normal play and for trial play.
 */
using System;
using System.Collections.Generic;

public class ShipDifficultyData
{
	public readonly ShipDifficulty Type;
	public readonly string Text;
	public readonly string Description;

	public ShipDifficultyData(ShipDifficulty Type)
	{
		this.Type = Type;
        this.Text = Language.Current.GetValue(this.Type.ToString() + "Ships");
        this.Description = Language.Current.GetValue("N" + this.Type.ToString() + "Ships");
	}

	public static readonly Dictionary<ShipDifficulty, ShipDifficultyData> Dictionary = new Dictionary<ShipDifficulty, ShipDifficultyData>();
	public static readonly List<ShipDifficultyData> List = new List<ShipDifficultyData>();
    /// <summary>
    /// Initialize puts only the Simple entry here, while List and Dictionary get every difficulty
    /// up to integer value 2.
    /// </summary>
    public static readonly List<ShipDifficultyData> TrialList = new List<ShipDifficultyData>();

    public static void Initialize()
    {
        ShipDifficultyData type;
        for (ShipDifficulty value = ShipDifficulty.Simple; (int)value <= 2; value++)
        {
            type = new ShipDifficultyData(value);
            List.Add(type);
            Dictionary.Add(value, type);
            if (value == ShipDifficulty.Simple)
                TrialList.Add(type);
        }
    }

	
}
