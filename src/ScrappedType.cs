/// <summary>
/// Never change this or the numbers on the right, or you'll screw up save games!
/// </summary>
public enum ScrappedType : ushort //use ushort specifically to have the fastest possible reads when looking at if something is destroyed
{
    /// <summary>
    /// NotScrapped is 0, so a zeroed field means the object is still present. All other values are
    /// reasons for removal, so new reasons go after Decolonization, at 7.
    /// </summary>
    NotScrapped = 0,
    Scrapped = 1,
    Replaced = 2,
    DeathEffectsDisabled = 3,
    KilledByDevourerOrEnemyToAllEnclave = 4,
    ZeroHealthOnLoad = 5,
    Decolonization = 6
}
