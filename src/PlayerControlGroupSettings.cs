/*
 * Converts control-group settings to and from a comma-separated string of nine fields in a fixed
 * order, and reports whether two settings objects differ. SerializeToStringBuilder appends every
 * field. DeserializeFromString reads fields by position and leaves later fields at their defaults
 * when the string is shorter, so strings with fewer fields still load.
 */
using System;
using System.Text;

public class PlayerControlGroupSettings {
	/// <summary>
	/// Position in the string follows this call order, not declaration order: AutoFRDRebuilder sits
	/// at index 6 and the two booleans at 7 and 8. DeserializeFromString depends on these
	/// positions.
	/// </summary>
	public void SerializeToStringBuilder(StringBuilder Builder){
		Builder.Append((int)AutoFRDMilitary);
		Builder.Append(',').Append((int)AutoFRDEngineer);
		Builder.Append(',').Append((int)AutoKite);
		Builder.Append(',').Append((int)IsShipMovementGrouped);
		Builder.Append(',').Append((int)MakeFormationOffsetsSticky);
		Builder.Append(',').Append(SuspendBuildingIfMPlusCLessThan);
		Builder.Append(',').Append((int)AutoFRDRebuilder);
		Builder.Append(',').Append(Configuration.WriteBool(BatchAutoExplore));
		Builder.Append(',').Append(Configuration.WriteBool(BatchAutoScoutPicket));
	}
	
	public static PlayerControlGroupSettings DeserializeFromString(string Data){
		PlayerControlGroupSettings toReturn = new PlayerControlGroupSettings();
		// At least three fields are required, because indexes 0 to 2 are read unconditionally; a
		// non-numeric field makes Convert.ToInt32 throw a FormatException.
		string[] split = Data.Split(',');
		
		toReturn.AutoFRDMilitary = (TernarySetting)Convert.ToInt32(split[0]);
		toReturn.AutoFRDEngineer = (TernarySetting)Convert.ToInt32(split[1]);
		toReturn.AutoKite = (TernarySetting)Convert.ToInt32(split[2]);
		// Fields are read in length-gated groups: indexes 3 and 4 need at least five fields, so a
		// four-field string ignores index 3, and indexes 7 and 8 need nine. Example: "1,0,2,1,1,5"
		// sets the first six values and leaves the rest at defaults.
		if (split.Length > 4) {
			toReturn.IsShipMovementGrouped = (TernarySetting)Convert.ToInt32(split[3]);
			toReturn.MakeFormationOffsetsSticky = (TernarySetting)Convert.ToInt32(split[4]);
		}
		if (split.Length > 5) {
			toReturn.SuspendBuildingIfMPlusCLessThan = Convert.ToInt32(split[5]);
		}
		if (split.Length > 6) {
			toReturn.AutoFRDRebuilder = (TernarySetting)Convert.ToInt32(split[6]);
		}
		if (split.Length > 8) {
			toReturn.BatchAutoExplore = Configuration.ReadBool(split[7]);
			toReturn.BatchAutoScoutPicket = Configuration.ReadBool(split[8]);
		}
		return toReturn;
	}
	
	/// <summary>
	/// Compares all nine fields in any order of significance; Other must not be null.
	/// </summary>
	public bool GetHasNonShipDesignDifferencesWith(PlayerControlGroupSettings Other) {
		if (AutoFRDMilitary != Other.AutoFRDMilitary)
			return true;
		if (AutoFRDEngineer != Other.AutoFRDEngineer)
			return true;
		if (AutoFRDRebuilder != Other.AutoFRDRebuilder)
			return true;
		if (AutoKite != Other.AutoKite)
			return true;
		if (IsShipMovementGrouped != Other.IsShipMovementGrouped)
			return true;
		if (MakeFormationOffsetsSticky != Other.MakeFormationOffsetsSticky)
			return true;
		if (SuspendBuildingIfMPlusCLessThan != Other.SuspendBuildingIfMPlusCLessThan)
			return true;
		if (BatchAutoExplore != Other.BatchAutoExplore)
			return true;
		if (BatchAutoScoutPicket != Other.BatchAutoScoutPicket)
			return true;
		return false;
	}
	
	public TernarySetting AutoFRDMilitary = TernarySetting.UseDefault;
	public TernarySetting AutoFRDEngineer = TernarySetting.UseDefault;
	public TernarySetting AutoFRDRebuilder = TernarySetting.UseDefault;
	public TernarySetting AutoKite = TernarySetting.UseDefault;
	public TernarySetting IsShipMovementGrouped = TernarySetting.UseDefault;
	public TernarySetting MakeFormationOffsetsSticky = TernarySetting.UseDefault;
	public int SuspendBuildingIfMPlusCLessThan = 0;
	public bool BatchAutoExplore = false;
	public bool BatchAutoScoutPicket = false;
}
