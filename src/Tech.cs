using System;
using System.Collections.Generic;

/// <summary>
/// One research entry, either a single unlock or a category that groups sub-techs on the tech
/// menu. DatabaseContent holds one prototype per TechType in TechPrototypes and fills the fields
/// below when it loads the tech data.
/// </summary>
public class Tech
{
    public readonly TechType Type;
    /// <summary>
    /// The tech that must be unlocked first; None when there is none.
    /// </summary>
    public TechType Prerequisite = TechType.None;
    /// <summary>
    /// Knowledge, or module unlock points when CostsHeroUnlockPointsInsteadOfKnowledge is set.
    /// </summary>
    public int PurchaseCost = 0;
    public bool CostsHeroUnlockPointsInsteadOfKnowledge = false;
    /// <summary>
    /// Research group whose last opened category the tech menu remembers; None for ungrouped.
    /// </summary>
    public TechGroup Group = TechGroup.None;
    /// <summary>
    /// Image under Tech/ used for the menu button.
    /// </summary>
    public string ImageName = "";
    /// <summary>
    /// For a category: the techs listed under it, in menu order.
    /// </summary>
    public readonly List<TechType> SubTypes = new List<TechType>();
    /// <summary>
    /// Drawn in the row under the entry before it instead of in a new column.
    /// </summary>
    public bool IsStackedOnPriorBuyEntry = false;

    public Tech( TechType Type )
    {
        this.Type = Type;
        if ( Type != TechType.None && Type != TechType.Length )
            this.ImageName = Type.ToString();
    }

    /// <summary>
    /// Fills this tech from its name and the unit it unlocks (DatabaseContent.TechUnitTypes, so it
    /// runs once those are known, in TechType order). The prerequisite is the next lower mark of
    /// the same name (Mark I written "I" or bare). Champion techs ("UnlockHero...",
    /// "UnlockProjectedShadow...") cost one module unlock point per mark of their unit and are
    /// bought from the per-player controls; every other tech costs 2,000 knowledge per mark and
    /// joins the category its unit implies, under its prerequisite when that is listed there. The
    /// techs the enum lists under CategoryAdvancedSpireTechnology are the Spire's; the first tech
    /// of each bonus ship type is also offered by hacking that type's design.
    /// </summary>
    public void InitializeType()
    {
        string name = this.Type.ToString();
        bool spire = this.Type >= TechType.CategoryAdvancedSpireTechnology && this.Type < TechType.CategoryUnlockShipDesignHackedBonusTypes;
        this.Group = spire ? TechGroup.Spire : TechGroup.Human;
        if ( name.StartsWith( "Category" ) )
            return;
        string[] suffixes = { "", "II", "III", "IV", "V" };
        int mark = name.EndsWith( "IV" ) ? 4 : name.EndsWith( "V" ) ? 5 : name.EndsWith( "III" ) ? 3 : name.EndsWith( "II" ) ? 2 : 1;
        string family = name.Substring( 0, name.Length - suffixes[mark - 1].Length );
        for ( int lower = mark - 1; lower >= 1 && this.Prerequisite == TechType.None; lower-- )
        {
            // The laser turret's lower marks are spelled "Lazer" (UnlockLazerTurretIII, then UnlockLaserTurretIV).
            string[] candidates = lower == 1 ? new string[] { family + "I", family } : new string[] { family + suffixes[lower - 1], family.Replace( "Laser", "Lazer" ) + suffixes[lower - 1] };
            for ( int i = 0; i < candidates.Length && this.Prerequisite == TechType.None; i++ )
                if ( Enum.IsDefined( typeof( TechType ), candidates[i] ) )
                    this.Prerequisite = (TechType)Enum.Parse( typeof( TechType ), candidates[i] );
        }

        ForegroundUnitType unit = DatabaseContent.TechUnitTypes[(int)this.Type];
        if ( unit == null )
            return;
        ForegroundUnitTypeImmutable immutable = unit.Immutable;
        if ( name.StartsWith( "UnlockHero" ) || name.StartsWith( "UnlockProjectedShadow" ) )
        {
            this.CostsHeroUnlockPointsInsteadOfKnowledge = true;
            this.PurchaseCost = immutable.ShipLevel;
            return;
        }
        this.PurchaseCost = 2000 * immutable.ShipLevel;
        TechType category;
        if ( spire )
            category = TechType.CategoryAdvancedSpireTechnology;
        else if ( immutable.IsStarship )
            category = TechType.CategoryStarship;
        else if ( immutable.IsTriangleOrBonusFleetShip || immutable.ShipType == ShipType.Scout )
            category = TechType.CategoryIIthruIII;
        else if ( immutable.IsTurret )
            category = TechType.CategoryTurret;
        else if ( immutable.ShipType == ShipType.Command_Station )
            category = TechType.CategoryControlNodes;
        else if ( immutable.BaseMetalProduction > 0 || name.StartsWith( "UnlockEngineerDrone" ) )
            category = TechType.CategoryEconomy;
        else
            category = TechType.CategoryDefense;
        this.AddToCategory( category );
        if ( immutable.IsNonTriangleBonusFleetShip && this.Prerequisite == TechType.None )
            this.AddToCategory( TechType.CategoryUnlockShipDesignHackedBonusTypes );
    }

    /// <summary>
    /// Lists this tech in the category, stacked under its prerequisite, or above an already
    /// listed tech that needs this one.
    /// </summary>
    private void AddToCategory( TechType Category )
    {
        List<TechType> subTypes = DatabaseContent.TechPrototypes[(int)Category].SubTypes;
        int at = subTypes.IndexOf( this.Prerequisite ) + 1;
        this.IsStackedOnPriorBuyEntry = at > 0;
        if ( at == 0 )
        {
            at = subTypes.FindIndex( delegate( TechType Listed ) { return DatabaseContent.TechPrototypes[(int)Listed].Prerequisite == this.Type; } );
            if ( at >= 0 )
                DatabaseContent.TechPrototypes[(int)subTypes[at]].IsStackedOnPriorBuyEntry = true;
            else
                at = subTypes.Count;
        }
        subTypes.Insert( at, this.Type );
    }

    /// <summary>
    /// The category of bonus types unlocked by hacking AI ship designs on a planet.
    /// </summary>
    public bool IsShipDesignHackingCategory
    {
        get { return this.Type == TechType.CategoryUnlockShipDesignHackedBonusTypes; }
    }

    public string NameFull
    {
        get { return GetText( this.Type.ToString(), this.Type.ToString() ); }
    }

    /// <summary>
    /// Text on the category button; the full name when no shorter one is given.
    /// </summary>
    public string ButtonText
    {
        get { return GetText( this.Type.ToString() + "_Button", this.NameFull ); }
    }

    public string CategoryDescription
    {
        get { return GetText( this.Type.ToString() + "_Desc", "" ); }
    }

    private static string GetText( string Key, string Fallback )
    {
        if ( Language.CurrentTechs != null && Language.CurrentTechs.Contains( Key ) )
            return Language.CurrentTechs.GetValue( Key );
        return Fallback;
    }

    /// <summary>
    /// For the ship-design hacking category: only the sub-techs whose bonus ship type the planet's
    /// advanced research stations offer (Planet.AvailableBonusTypes, which a ship design hack
    /// opens). Other categories return all their sub-techs.
    /// </summary>
    public List<TechType> GetEffectiveSubTypeListForPlanet( Planet Planet )
    {
        if ( !this.IsShipDesignHackingCategory )
            return this.SubTypes;
        List<TechType> result = new List<TechType>();
        if ( Planet == null )
            return result;
        for ( int i = 0; i < this.SubTypes.Count; i++ )
        {
            ShipType shipType = DatabaseContent.TechShipTypes[(int)this.SubTypes[i]];
            if ( shipType != ShipType.None && Planet.AvailableBonusTypes.Contains( shipType ) )
                result.Add( this.SubTypes[i] );
        }
        return result;
    }

    public bool GetHasSubTypesAvailableForPlanet( Planet Planet )
    {
        return this.GetEffectiveSubTypeListForPlanet( Planet ).Count > 0;
    }

    public override string ToString()
    {
        return this.NameFull;
    }
}
