/*
 * Declares part of the data held for one unit type: its move speed, hitbox sizes, ship-cap
 * constants, cached text for abilities and immunities, and its targeting and strength settings; it
 * holds fields only, with no methods linking them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundUnitTypeImmutable
{

    #region ShipType Information
    //ship data

    //move data
    public int BaseMoveSpeed;

    #endregion

    #region Attacking
    #endregion

    #region Boolean
    #endregion

    #region AttackingRange
    #endregion
    
    #region Engine
    #endregion

    #region Hitbox
    /// <summary>
    /// These four hitbox ints are public and start at zero, so anything reading them before they
    /// are set sees a radius of zero.
    /// </summary>
    public int LoneUnitRadius;
    public int LoneUnitRadius2X;
    public int LoneUnitRadiusTimes100;
    public int CollisionShiftBy;
    #endregion

    #region Health
    #endregion

    #region Score
    #endregion

    #region Transport
    #endregion

    #region MarkNiche
    #endregion

    //calc data



    #region Resources
    #endregion

    #region Build
    #endregion


    #region SpecialAbilities
    public static int RebalanceFactor_GravityDilutionFactor;
    /// <summary>
    /// Private and static, so every instance shares one value; the cast turns the double literal .6
    /// into an FInt once, when the type is initialized.
    /// </summary>
    static FInt StandardStarshipMaximumPersonalMunitionsBoost = (FInt).6;
    #endregion

    #region ForegroundObjectType
    #endregion


    #region ProductionAndRepair
    #endregion

    #region AdvancedCalc
    #endregion
    

    #region SilentProperties


    #endregion


    #region EMP
    #endregion


    #region CalcData
    /// <summary>
    /// Public const values are copied into calling code when it is compiled, so changing one means
    /// rebuilding every caller.
    /// </summary>
    public const int MAX_ARMOR_PIERCING = 999999;
    /// <summary>
    /// The old cap of 196 is 4 above the new cap of 192.
    /// </summary>
    public const int OldStandardShipCap = 196;
    /// <summary>
    /// Private consts, visible only inside this class.
    /// </summary>
    const int SmallestScalingCapIncrement = 8;
    const int TemporaryCapPaddingIncrement = 1;
    public const int NewStandardShipCap = 192;
    /// <summary>
    /// Null until assigned.
    /// </summary>
    public string StoreDescription;

    #endregion

    #region more ForegroundObjectType
    /// <summary>
    #endregion

    #region UnitTriggers
    #endregion


    #region Forcefield
    #endregion

    #region CounterShooting
    static int FINITE_COUNTER_SHOOTER_RADIUS = 40;
    #endregion

    #region Defense
    #endregion

    #region ProtectedCalcs
    #endregion


    #region Shot
    #endregion

    #region ShipAttachmentPointStuff
    #endregion

    #region Construction
    #endregion


    #region more BuildRarity
    #endregion

    #region Placement
    #endregion

    #region Events
    #endregion

    public TargetListSortingType TargetListSortingType;

    #region JammersSensors_Modular
    #endregion

    public ForegroundObjectType MimeType;

    /// <summary>
    /// Each cached text string is paired with an int count, and the abilities string is also paired
    /// with the cap scale type stored beside it.
    /// </summary>
    string abilities;
    UnitCapScaleType capScaleTypeUsedForLastAbilitiesString;
    int abilityCharacterCount;
    string immunities;
    int immunityCharacterCount;

    /// <summary>
    /// Null until assigned.
    /// </summary>
    public bool[] UnhittableTypes;

    #region Index
    /// <summary>
    /// Eight categories; Economy is also in the command station defaults below.
    /// </summary>
    static readonly BuyCategory[] buyCategoriesEligibleForConstructionTemplates = new BuyCategory[] { 
                BuyCategory.VeryMilitary, 
                BuyCategory.Economy, 
                BuyCategory.SpecialBuilding,
                BuyCategory.SpecialUnit,
                BuyCategory.NonMilitary,
                BuyCategory.BorderHive,
                BuyCategory.RoamingEnclave,
                BuyCategory.Consumable
        };
    /// <summary>
    /// The buy categories of the "Command" group, in their order in Buy.InitializeType (the colony
    /// ship's own Command category has the "Colony" group). Shared static array; since array
    /// contents are writable, any code that edits this array changes the defaults for every type.
    /// </summary>
    static readonly BuyCategory[] defaultCommandStationBuyCategories = new BuyCategory[] { BuyCategory.Economy, BuyCategory.Constructors, BuyCategory.Defense, BuyCategory.Turret, BuyCategory.CoreTurret, BuyCategory.CommandBuildingCommand, BuyCategory.Omnipotent };
    #endregion

    /// <summary>
    /// Starts false.
    /// </summary>
    public bool IsInitialized;

    /// <summary>
    /// Static and null until assigned, shared by every instance.
    /// </summary>
    static int[] RoundingNumbersToTry;

    private string attackHullBonusesString;

    /// <summary>
    /// Starts at the enum's zero value until set.
    /// </summary>
    public RelativeStrengthComputationType StrengthComputationType;
}
