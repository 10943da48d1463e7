/*
 * Holds a titled list of unit placements, each pairing a point with an object type, and turns it
 * into a pipe-delimited string and back. WriteStateToStringBuilder writes the title, then one
 * "X,Y,type|" entry per placement. ReadFromStateString parses that same layout, so the two methods
 * must change together.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ConstructionTemplate
{
	public string Title = null;

	public readonly List<RefPair<ZenmevelPoint, ForegroundObjectType>> UnitPlacements = new List<RefPair<ZenmevelPoint, ForegroundObjectType>>();

	public ConstructionTemplate()
	{
	}

	public void WriteStateToStringBuilder(StringBuilder Builder)
	{
		// The sanitized title is stored back into Title, so writing changes the object as well as
		// the output.
		Title = Configuration.GetSanitizedStringForStringBasedSerialization(Title);
		Builder.Append(Title).Append('|');
		foreach (RefPair<ZenmevelPoint, ForegroundObjectType> unitPlacement in UnitPlacements)
		{
			// The type is written as its integer value. For example, a placement at (3,-2) with
			// type value 7 becomes "3,-2,7|".
			Builder.Append(unitPlacement.LeftItem.X).Append(",").Append(unitPlacement.LeftItem.Y)
				.Append(",")
				.Append((int)unitPlacement.RightItem)
				.Append('|');
		}
	}

	public static ConstructionTemplate ReadFromStateString(string StateString)
	{
		// Segment 0 is the title. The '|' after the last entry leaves an empty final segment,
		// which the length check below skips.
		string[] array = StateString.Split('|');
		ConstructionTemplate constructionTemplate = new ConstructionTemplate();
		constructionTemplate.Title = array[0];
		for (int i = 1; i < array.Length; i++)
		{
			string[] array2 = array[i].Split(',');
			if (array2.Length > 2)
			{
				ZenmevelPoint zeroPoint = Mat.ZeroPoint;
				// int.Parse throws on a non-numeric field, so one malformed entry fails the whole
				// read.
				zeroPoint.X = int.Parse(array2[0]);
				zeroPoint.Y = int.Parse(array2[1]);
				ForegroundObjectType rightItem = (ForegroundObjectType)int.Parse(array2[2]);
				RefPair<ZenmevelPoint, ForegroundObjectType> item = new RefPair<ZenmevelPoint, ForegroundObjectType>(zeroPoint, rightItem);
				constructionTemplate.UnitPlacements.Add(item);
			}
		}
		return constructionTemplate;
	}
}
