using System;
using System.Collections.Generic;
using System.Linq;

//A Buy partially describes a kind of component (not counting its component type)
//A Buy can also be a cascading list of buy categories (see SubCategories)
public partial class Buy
{
    public string Name;
    public string Description;
    public string ButtonText;
    public string Group; //used for purchases GUI, placement within its button row--each group has their own button row
    public BuyCategory Type = BuyCategory.None;
    /// <summary>
    /// Readonly keeps the same list instance, but its contents can still be changed.
    /// </summary>
    public readonly List<ForegroundObjectType> SubTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// These readonly lists start null and are set only by the constructor, so code reading them
    /// must allow for null.
    /// </summary>
    public readonly List<ShipType> UnlockedBonusShipTypes = null;
    public readonly List<ShipType> CorruptedBonusShipTypes = null;
    public readonly List<ForegroundObjectType> UnlockedCoreBonusTypes = null;
    public readonly List<ForegroundObjectType> UnlockedSpecialTypes = null;
    public bool IsForAI = false;
    public bool IsForAIReinforcements = false; //This subrange of buys is allowed for additional buys that AI players can do on-the-fly (not at the start of battle)
    public FInt AIDifficulty = Mat.Zero;
    public AITypeData AIData = null;
    public bool IsHeroAbilityCategory = false;
    public ShipType OnlyShowsIfThisBonusTypeIsUnlocked = ShipType.None; //this buy (or its subcategories) only appears in the GUI after this faction bonus is unlocked. Not the same as not usable; it just doesn't appear
    /// <summary>
    /// Null means no hacked fab can make this entry show, leaving only the unlock rule.
    /// </summary>
    public List<ForegroundObjectType> AlsoShowsIfAnyOfTheseFabsHacked = null; //otherwise only shows/buyable if unlocked
    public bool OnlyShowsIfAnyCoreTurretControllerHeldByTeam = false;
    public BuyCategory OverflowCategory = BuyCategory.None; //used to describe weapons for weapon modules
    /// <summary>
    /// Zero keeps the entry on the first page of its tab.
    /// </summary>
    public int PageOffset = 0; //This can be used to for GUI pagination, if say a tab has too many buttons. For the buy categories or weapons at least, we account for it here. Faction passive maps (GenerateBonusButtons, etc.) were too messy to bother
    public int PlayerNumber;
    /// <summary>
    /// Entries that hold further categories fill these two arrays in place of being bought
    /// directly.
    /// </summary>
    public BuyCategory[] SubCategories;
    public Buy[] SubCategoryBuys; 
    

    //NOTE: If we ever expose this publicly, we need to protect collections somehow from outside threads that we don't want
    public Buy(BuyCategory Type, bool IsForAI, bool IsForAIReinforcements, FInt AIDifficulty, AITypeData AITypeData, int PlayerNumber, List<ShipType> UnlockedBonusShipTypes, List<ShipType> CorruptedBonusShipTypes, List<ForegroundObjectType> UnlockedCoreBonusTypes, List<ForegroundObjectType> UnlockedSpecialTypes)
    {
        this.Type = Type;
        this.IsForAI = IsForAI;
        this.AIDifficulty = AIDifficulty;
        this.PlayerNumber = PlayerNumber;
        this.IsForAIReinforcements = IsForAIReinforcements;
        // The four unlock lists are stored as passed, not copied, so later changes by the caller
        // show through here; a null list stays null.
        this.UnlockedBonusShipTypes = UnlockedBonusShipTypes;
        this.CorruptedBonusShipTypes = CorruptedBonusShipTypes;
        this.UnlockedCoreBonusTypes = UnlockedCoreBonusTypes;
        this.UnlockedSpecialTypes = UnlockedSpecialTypes;
        AIData = AITypeData;
        // Runs only after every field above is assigned, so the type setup can read Type,
        // PlayerNumber, the AI flags and the unlock lists.
        InitializeType();
    }
}
