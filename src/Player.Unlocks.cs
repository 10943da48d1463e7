using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Player
{
    #region Unit types
    /// <summary>
    /// Brings this player's unit types up to date: existing ones are reinitialized in place, so
    /// units that hold them see the new values, and missing ones are created. The buy categories
    /// are then rebuilt from the current unlocks, difficulty and AI type.
    /// </summary>
    public void ResetUnitTypes()
    {
        ForegroundUnitTypeImmutable[] immutables = DatabaseContent.ImmutableUnitTypes;
        for ( int i = 0; i < immutables.Length; i++ )
        {
            ForegroundUnitTypeImmutable immutable = immutables[i];
            if ( immutable == null )
                continue;
            int index = (int)immutable.Type;
            if ( this.UnitTypes[index] == null )
                this.UnitTypes[index] = new ForegroundUnitType( immutable, this.Number, false );
            else
                this.UnitTypes[index].PerformAnyNecessaryReinitialization();
        }

        bool isAI = this.Type == PlayerType.AI;
        for ( int c = 0; c < (int)BuyCategory.Length; c++ )
        {
            this.AIBuyCategoriesBase[c] = new Buy( (BuyCategory)c, isAI, false, this.AIDifficulty, this.AITypeData, this.Number,
                this.UnlockedBonusShipTypes, this.CorruptedBonusShipTypes, this.UnlockedCoreBonusTypes, this.UnlockedSpecialTypes );
            this.AIBuyCategoriesWave[c] = new Buy( (BuyCategory)c, isAI, true, this.AIDifficulty, this.AITypeData, this.Number,
                this.UnlockedBonusShipTypes, this.CorruptedBonusShipTypes, this.UnlockedCoreBonusTypes, this.UnlockedSpecialTypes );
        }
    }

    /// <summary>
    /// Lists (once each) the types this player's builders offer. Without IncludeLocked, types
    /// whose tech is not researched or whose bonus type is not usable are left out. With
    /// IncludeHeroShips the hero ships, which are never bought from a builder, are added too.
    /// </summary>
    public void FillListWithTypesBuildableByThisPlayer( List<ForegroundObjectType> List, bool IncludeLocked, bool IncludeHeroShips )
    {
        bool[] categoryDone = new bool[(int)BuyCategory.Length];
        List<Planet> planets = Game.Instance.planets;
        for ( int p = 0; p < planets.Count; p++ )
        {
            List<ForegroundObject> units = planets[p].FgPlayerUnits;
            for ( int u = 0; u < units.Count; u++ )
            {
                ForegroundObject unit = units[u];
                if ( unit.UnitData.PlayerNumber != this.Number || unit.UnitData.Immutable.BuyCategories == null )
                    continue;
                for ( int c = 0; c < unit.UnitData.Immutable.BuyCategories.Length; c++ )
                    this.Helper_AddBuildableTypesOfCategory( List, unit.UnitData.Immutable.BuyCategories[c], categoryDone, IncludeLocked );
            }
        }

        if ( IncludeHeroShips )
        {
            for ( int i = 0; i < this.UnitTypes.Length; i++ )
            {
                ForegroundUnitType unitType = this.UnitTypes[i];
                if ( unitType == null || !unitType.Immutable.IsHeroShip )
                    continue;
                if ( !IncludeLocked && !unitType.Immutable.GetDoesPlayerHavePrerequisite( this ) )
                    continue;
                if ( !List.Contains( unitType.Immutable.Type ) )
                    List.Add( unitType.Immutable.Type );
            }
        }
    }

    private void Helper_AddBuildableTypesOfCategory( List<ForegroundObjectType> List, BuyCategory Category, bool[] CategoryDone, bool IncludeLocked )
    {
        if ( CategoryDone[(int)Category] )
            return;
        CategoryDone[(int)Category] = true;
        Buy buy = DatabaseContent.BuyCategories[(int)Category];
        if ( buy == null )
            return;
        for ( int i = 0; i < buy.SubTypes.Count; i++ )
        {
            ForegroundObjectType type = buy.SubTypes[i];
            ForegroundUnitType unitType = this.UnitTypes[(int)type];
            if ( unitType == null || List.Contains( type ) )
                continue;
            if ( !IncludeLocked && !this.GetMayBuildUnlockedType( unitType ) )
                continue;
            List.Add( type );
        }
        if ( buy.SubCategories != null )
        {
            for ( int i = 0; i < buy.SubCategories.Length; i++ )
                this.Helper_AddBuildableTypesOfCategory( List, buy.SubCategories[i], CategoryDone, IncludeLocked );
        }
    }

    /// <summary>
    /// The tech is researched, and a bonus ship type below mark V is unlocked and not corrupted
    /// (mercenaries are exempt), as on the buy menu.
    /// </summary>
    private bool GetMayBuildUnlockedType( ForegroundUnitType UnitType )
    {
        if ( !UnitType.Immutable.GetDoesPlayerHavePrerequisite( this ) )
            return false;
        if ( UnitType.Immutable.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary[(int)UnitType.Immutable.ShipType]
            && !this.GetCanUseBonusType( UnitType.Immutable.ShipType ) && !UnitType.Immutable.IsMercenaryShip )
            return false;
        return true;
    }

    /// <summary>
    /// Whether this player may place one more of the type on the planet now; if not,
    /// ErrorMessage says why (locked, cap reached, not enough energy). Omnipotent players may
    /// always.
    /// </summary>
    public bool CanBuildTypeOnPlanet( ForegroundUnitType UnitType, Planet Planet, out string ErrorMessage )
    {
        ErrorMessage = "";
        if ( this.IsOmnipotent )
            return true;
        if ( !this.GetMayBuildUnlockedType( UnitType ) )
        {
            ErrorMessage = Language.Locked;
            return false;
        }
        if ( UnitType.GetShipCapRemaining( Planet ) <= 0 )
        {
            ErrorMessage = UnitType.Immutable.HumanPerPlanetShipCap >= 0 ? Language.Place_OnePerPlanet : Language.Current.GetValue( "ShipCapReached" );
            return false;
        }
        if ( this.HasHadResourceEvent && UnitType.EnergyUse > 0 && UnitType.EnergyUse > this.GetNetEnergyMinusBuffer() )
        {
            ErrorMessage = Language.InsufEnergy;
            return false;
        }
        return true;
    }

    /// <summary>
    /// A ship passes when its hull and every module on it have their techs researched.
    /// </summary>
    public bool GetHasTechForShip( ForegroundObject Ship )
    {
        if ( !Ship.UnitData.Immutable.GetDoesPlayerHavePrerequisite( this ) )
            return false;
        if ( Ship.Modules != null )
        {
            for ( int i = 0; i < Ship.Modules.Length; i++ )
            {
                ForegroundObject module = Ship.Modules[i];
                if ( module != null && !module.UnitData.Immutable.GetDoesPlayerHavePrerequisite( this ) )
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A template index of -1 means the plain hull; any other index is resolved to the built-in
    /// template or player design it stands for.
    /// </summary>
    public bool GetHasTechForShipDesign( ForegroundUnitType UnitData, int TemplateIndex )
    {
        if ( TemplateIndex == -1 )
            return UnitData.Immutable.GetDoesPlayerHavePrerequisite( this );
        return this.GetHasTechForShipDesign( UnitData, ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex( UnitData, TemplateIndex ) );
    }

    /// <summary>
    /// The hull and every module type the design puts on it must have their techs researched.
    /// </summary>
    public bool GetHasTechForShipDesign( ForegroundUnitType UnitData, ModularShipTemplate Design )
    {
        if ( !UnitData.Immutable.GetDoesPlayerHavePrerequisite( this ) )
            return false;
        if ( Design == null || Design.ModuleTypes == null )
            return true;
        for ( int i = 0; i < Design.ModuleTypes.Length; i++ )
        {
            ForegroundObjectType moduleType = Design.ModuleTypes[i];
            if ( moduleType == ForegroundObjectType.None )
                continue;
            ForegroundUnitTypeImmutable module = DatabaseContent.ImmutableUnitTypes[(int)moduleType];
            if ( module != null && !module.GetDoesPlayerHavePrerequisite( this ) )
                return false;
        }
        return true;
    }
    #endregion

    #region Control groups
    /// <summary>
    /// Rebuilds one control group list from the flags on this player's units.
    /// </summary>
    public void RecalculateControlGroup( int Group )
    {
        List<ForegroundObject> group = this.HumanControlGroups[Group];
        group.Clear();
        List<Planet> planets = Game.Instance.planets;
        for ( int p = 0; p < planets.Count; p++ )
        {
            List<ForegroundObject> units = planets[p].FgPlayerUnits;
            for ( int u = 0; u < units.Count; u++ )
            {
                ForegroundObject unit = units[u];
                if ( unit.UnitData.PlayerNumber != this.Number || unit.ControlGroup == null || !unit.ControlGroup[Group] )
                    continue;
                group.Add( unit );
            }
        }
    }
    #endregion

    #region Tech
    /// <summary>
    /// Research bought by the player: refused when already known, when the prerequisite is
    /// missing or when the cost (knowledge, or unlock points for hero techs) cannot be paid.
    /// Omnipotent players pay nothing.
    /// </summary>
    public void ResearchTech( TechType Type )
    {
        if ( this.UnlockedTechTypes.Contains( Type ) )
            return;
        Tech tech = DatabaseContent.TechPrototypes[(int)Type];
        if ( tech.Prerequisite != TechType.None && !this.UnlockedTechTypes.Contains( tech.Prerequisite ) )
            return;
        if ( !this.IsOmnipotent )
        {
            if ( tech.CostsHeroUnlockPointsInsteadOfKnowledge )
            {
                if ( tech.PurchaseCost > this.GetAvailableModuleUnlockPoints() )
                    return;
                this.SpentModuleUnlockPoints += tech.PurchaseCost;
            }
            else
            {
                if ( tech.PurchaseCost > this.StoredKnowledge )
                    return;
                this.StoredKnowledge -= tech.PurchaseCost;
            }
        }
        this.ResearchTech( Type, true, false, false );
    }

    /// <summary>
    /// Grants a tech without cost (saves, cheats, rewards). The time is logged in Stats and the
    /// types it unlocks refresh their descriptions. For the player whose UI this is,
    /// showUnlockOverlay redraws the buy menus and the per-player controls' module and champion
    /// lists, and showUnlockMessageBar announces the tech in the
    /// message log. No journal entry exists for techs, so suppressJournalEntry changes nothing.
    /// </summary>
    public void ResearchTech( TechType Type, bool showUnlockOverlay, bool showUnlockMessageBar, bool suppressJournalEntry )
    {
        if ( this.UnlockedTechTypes.Contains( Type ) )
            return;
        this.UnlockedTechTypes.Add( Type );
        if ( this.Stats != null )
            this.Stats.LogTechTime( Type );

        for ( int i = 0; i < this.UnitTypes.Length; i++ )
        {
            ForegroundUnitType unitType = this.UnitTypes[i];
            if ( unitType != null && unitType.Immutable.Prerequisite == Type )
                unitType.ResetTextLines();
        }

        if ( this.Number != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
            return;
        if ( showUnlockOverlay )
        {
            Game.Instance.SelectedChangedNonSim = true;
            Game.IsThereAnyReasonToDrawAFrameRightNow = true;
            PerPlayerControlsWindow.Instance.NotifyOfNewlyUnlockedTech();
        }
        if ( showUnlockMessageBar )
            ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", DatabaseContent.TechPrototypes[(int)Type].NameFull, FontType.ChatText, ColorMath.Gold ) );
    }

    public int GetUnlockedTechTypesCount()
    {
        return this.UnlockedTechTypes.Count;
    }
    #endregion

    #region Bonus, core and special types
    /// <summary>
    /// Bonus ship types this player can actually use (unlocked and not corrupted).
    /// </summary>
    public int GetUnlockedBonusShipTypesCount()
    {
        int count = 0;
        for ( int i = 0; i < this.UnlockedBonusShipTypes.Count; i++ )
        {
            if ( this.GetCanUseBonusType( this.UnlockedBonusShipTypes[i] ) )
                count++;
        }
        return count;
    }

    public int GetUnlockedCoreBonusTypesCount()
    {
        return this.UnlockedCoreBonusTypes.Count;
    }

    /// <summary>
    /// Adds a bonus ship type once; ShowMessage announces it to this player if it is the local
    /// one.
    /// </summary>
    public void UnlockBonusShipType( ShipType Type, bool ShowMessage )
    {
        if ( Type == ShipType.None || this.UnlockedBonusShipTypes.Contains( Type ) )
            return;
        this.UnlockedBonusShipTypes.Add( Type );
        if ( ShowMessage && this.Number == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
            ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", Language.Current.GetValue( "ShipUnlocked" ) + ShipTypeData.Dictionary[(int)Type].Name, FontType.ChatText, ColorMath.Gold ) );
    }

    /// <summary>
    /// Unlocks one bonus ship type this player lacks, drawn from Random. Unless
    /// MayDuplicateOtherAIs, types another AI player already has are avoided while any other is
    /// left, so the AIs field different ships.
    /// </summary>
    public void UnlockRandomBonusShipType( MersenneTwister Random, bool ShowMessage, bool MayDuplicateOtherAIs )
    {
        List<ShipType> candidates = new List<ShipType>();
        if ( !MayDuplicateOtherAIs )
            this.Helper_FillBonusShipTypeCandidates( candidates, true );
        if ( candidates.Count == 0 )
            this.Helper_FillBonusShipTypeCandidates( candidates, false );
        if ( candidates.Count == 0 )
            return;
        this.UnlockBonusShipType( candidates[Random.Next( 0, candidates.Count )], ShowMessage );
    }

    private void Helper_FillBonusShipTypeCandidates( List<ShipType> Candidates, bool SkipTypesOfOtherAIs )
    {
        ShipType[] allTypes = DatabaseContent.AllBonusShipTypes;
        for ( int i = 0; i < allTypes.Length; i++ )
        {
            ShipType type = allTypes[i];
            if ( this.UnlockedBonusShipTypes.Contains( type ) )
                continue;
            if ( SkipTypesOfOtherAIs )
            {
                bool takenByOtherAI = false;
                foreach ( Player other in Game.Instance.players )
                {
                    if ( other == this || other.Type != PlayerType.AI )
                        continue;
                    if ( other.UnlockedBonusShipTypes.Contains( type ) )
                    {
                        takenByOtherAI = true;
                        break;
                    }
                }
                if ( takenByOtherAI )
                    continue;
            }
            Candidates.Add( type );
        }
    }

    /// <summary>
    /// Unlocks a bonus ship type for this player's whole team on capturing Planet: one of the
    /// designs the AI kept on that planet when any is new to this player, otherwise any bonus type
    /// it lacks (drawn from the simulation random). Returns the type, or None when there was
    /// nothing left to unlock.
    /// </summary>
    public ShipType UnlockBonusUnitTypeForPlayerTeam( Planet Planet, bool ShowMessage, bool ResetUnitTypesAfterward )
    {
        List<ShipType> candidates = new List<ShipType>();
        if ( Planet != null )
        {
            for ( int i = 0; i < Planet.AIBonusTypesTiedToThisPlanet.Count; i++ )
            {
                ShipType type = Planet.AIBonusTypesTiedToThisPlanet[i];
                if ( !this.UnlockedBonusShipTypes.Contains( type ) && !candidates.Contains( type ) )
                    candidates.Add( type );
            }
        }
        if ( candidates.Count == 0 )
            this.Helper_FillBonusShipTypeCandidates( candidates, false );
        if ( candidates.Count == 0 )
            return ShipType.None;

        ShipType chosen = candidates[Game.Instance.GameRandomSim.Next( 0, candidates.Count )];
        this.UnlockSpecificBonusUnitTypeForPlayerTeam( Planet, chosen, ShowMessage, ResetUnitTypesAfterward );
        return chosen;
    }

    /// <summary>
    /// Unlocks Type for every player in the game on this player's team, optionally refreshing
    /// their unit types and buy categories.
    /// </summary>
    public void UnlockSpecificBonusUnitTypeForPlayerTeam( Planet Planet, ShipType Type, bool ShowMessage, bool ResetUnitTypesAfterward )
    {
        foreach ( Player player in Game.Instance.players )
        {
            if ( !AreSameTeam( player.Number, this.Number ) || !player.GetIsHumanOrAIPlayerInTheGame() )
                continue;
            player.UnlockBonusShipType( Type, ShowMessage );
            if ( ResetUnitTypesAfterward )
                player.ResetUnitTypes();
        }
    }

    public void UnlockCoreBonusType( ForegroundObjectType Type )
    {
        if ( Type == ForegroundObjectType.None || this.UnlockedCoreBonusTypes.Contains( Type ) )
            return;
        this.UnlockedCoreBonusTypes.Add( Type );
    }

    public void UnlockSpecialType( ForegroundObjectType Type )
    {
        if ( Type == ForegroundObjectType.None || this.UnlockedSpecialTypes.Contains( Type ) )
            return;
        this.UnlockedSpecialTypes.Add( Type );
    }

    /// <summary>
    /// Special types are the prerequisites that gate members of a category (guardian families and
    /// the like). One that this player lacks is drawn from Random among those the category's
    /// types need; nothing happens when all are unlocked.
    /// </summary>
    public void UnlockRandomSpecialType( BuyCategory Category, MersenneTwister Random )
    {
        Buy buy = new Buy( Category, this.Type == PlayerType.AI, false, this.AIDifficulty, this.AITypeData, this.Number,
            this.UnlockedBonusShipTypes, this.CorruptedBonusShipTypes, this.UnlockedCoreBonusTypes, null );
        List<ForegroundObjectType> candidates = new List<ForegroundObjectType>();
        for ( int i = 0; i < buy.SubTypes.Count; i++ )
        {
            ForegroundUnitTypeImmutable immutable = DatabaseContent.ImmutableUnitTypes[(int)buy.SubTypes[i]];
            if ( immutable == null )
                continue;
            ForegroundObjectType specialType = immutable.AIOnly_SpecialTypePrerequisite;
            if ( specialType == ForegroundObjectType.None || this.UnlockedSpecialTypes.Contains( specialType ) || candidates.Contains( specialType ) )
                continue;
            candidates.Add( specialType );
        }
        if ( candidates.Count == 0 )
            return;
        this.UnlockSpecialType( candidates[Random.Next( 0, candidates.Count )] );
    }
    #endregion
}
