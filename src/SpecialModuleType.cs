public enum SpecialModuleType
{
	/// <summary>
	/// None is 0, so Length counts it too; with four real module types Length is 5.
	/// </summary>
	None,
	HeroSmall,
	HeroLarge,
	CorvetteSmall,
	CorvetteLarge,

	#region *** SECTION DIVIDER - STATIC CONSTANT VARIABLES [ONLY ADD NEW ENTRIES ABOVE ME] ***
	/// <summary>Automatically sets itself to the length of this enumerated type.</summary>
	Length
	#endregion
}
