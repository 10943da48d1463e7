/// <summary>a tech's research group [rev1]</summary>
public enum TechGroup
{
	/// <summary>
	/// Length is 3 with None included, so lookups sized by Length keep a slot for None.
	/// </summary>
	None,
	Human,
	Spire,

#region ********************  SECTION DIVIDER - STATIC CONSTANT VARIABLES  ********************
	/// <summary>Automatically sets itself to the length of this enumerated type.</summary>
	Length,
	#endregion
}
