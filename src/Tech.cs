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
        get { return GetText( this.Type.ToString() + "_Description", "" ); }
    }

    private static string GetText( string Key, string Fallback )
    {
        if ( Language.CurrentTechs != null && Language.CurrentTechs.Contains( Key ) )
            return Language.CurrentTechs.GetValue( Key );
        return Fallback;
    }

    /// <summary>
    /// For the ship-design hacking category: only the sub-techs whose bonus ship type has its AI
    /// design tied to that planet. Other categories return all their sub-techs.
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
            if ( shipType != ShipType.None && Planet.AIBonusTypesTiedToThisPlanet.Contains( shipType ) )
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
