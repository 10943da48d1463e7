public static class SpecialModuleTypeExtensionMethods
{
    /// <summary>
    /// True for the hero module classes, small and large.
    /// </summary>
    public static bool GetIsHeroType( this SpecialModuleType Type )
    {
        return Type == SpecialModuleType.HeroSmall || Type == SpecialModuleType.HeroLarge;
    }

    /// <summary>
    /// Special modules come in tech chains, so every kind of them stays off the buy menu while
    /// its prerequisite is locked (unless the step before it is unlocked).
    /// </summary>
    public static bool GetShouldNotShowOnBuyMenuIfPrereqLocked( this SpecialModuleType Type )
    {
        return Type != SpecialModuleType.None && Type != SpecialModuleType.Length;
    }

    /// <summary>
    /// Hero modules are superseded by their higher marks, so a lower mark is hidden from the ship
    /// design window once the higher one can be used.
    /// </summary>
    public static bool GetShouldNotShowOnShipDesignWindowIfHigherMarkEligible( this SpecialModuleType Type )
    {
        return Type.GetIsHeroType();
    }
}
