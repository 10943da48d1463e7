/*
 * Holds the unit cap numbers for each unit cap scale: wave overflow, barracks limits, AI ship
 * caps, and cold storage maxima numbered 10 down to 5 plus a base value. The field defaults match
 * the High case. The constructor overrides them per type, doubles the two maximum caps, and for
 * every type except High scales the cold storage maxima by that type's normal cap over 1000.
 * Initialize builds the entries into an array indexed by the enum's integer value and a list
 * ordered by overflow, then picks DefaultData.
 */
using System;
using System.Collections.Generic;

public class UnitCapScaleData
{
    public readonly UnitCapScaleType Type;
    public readonly string Text;
    public readonly string Description;
    public int WaveFleetShipOverflow = 2000;
    public int BarracksColdStorageFloor = 100;
    public int BarracksCheckFloor = 200;
    public int BarracksMin = 250;
    public int BarracksMax = 1200;
    public int AIShipCapPerPost = 150;
    public int AIShipCapMinimum = 200;
    public int AIShipCapMaxNormal = 1000;
    public int AIShipCapMaxCoreOrHome = 1300;
    public int AIShipCapMaxNormal2x = 0;
    public int AIShipCapMaxCoreOrHome2x = 0;
    /// <summary>
    /// High keeps Mat.One here, and the other types set their own value in the switch below.
    /// </summary>
    public FInt AIShipCountScale = Mat.One;
    public FInt AIShipCapAbnormalScale = Mat.One;
    /// <summary>
    /// These are the High values; each other type overwrites all of them with a scaled copy in the
    /// constructor.
    /// </summary>
    public int MaxColdStorageCountNormal10 = 1300;
    public int MaxColdStorageCountHomeCore10 = 2600;
    public int MaxColdStorageCountNormal9 = 1500;
    public int MaxColdStorageCountHomeCore9 = 2700;
    public int MaxColdStorageCountNormal8 = 1500;
    public int MaxColdStorageCountHomeCore8 = 2800;
    public int MaxColdStorageCountNormal7 = 1400;
    public int MaxColdStorageCountHomeCore7 = 2700;
    public int MaxColdStorageCountNormal6 = 1500;
    public int MaxColdStorageCountHomeCore6 = 2800;
    public int MaxColdStorageCountNormal5 = 1800;
    public int MaxColdStorageCountHomeCore5 = 3000;
    public int MaxColdStorageCountNormalBase = 2300;
    public int MaxColdStorageCountHomeCoreBase = 3300;

    public UnitCapScaleData(UnitCapScaleType Type)
    {
        this.Type = Type;
        this.Text = Language.Current.GetValue("UnitCapScaleType_Text_" + this.Type.ToString());
        this.Description = Language.Current.GetValue("UnitCapScaleType_Description_" + this.Type.ToString());

        // A type without a case keeps the field defaults, which equal the High values.
        switch(this.Type)
        {
            case UnitCapScaleType.High:
                WaveFleetShipOverflow = 2000;

                BarracksColdStorageFloor = 100;
                BarracksCheckFloor = 200;
                BarracksMin = 250;
                BarracksMax = 1200;
                
                AIShipCapPerPost = 150;
                AIShipCapMinimum = 200;
                AIShipCapMaxNormal = 1000;
                AIShipCapMaxCoreOrHome = 1300;

                AIShipCountScale = Mat.One;
                break;
            case UnitCapScaleType.Normal:
                WaveFleetShipOverflow = 1000;

                BarracksColdStorageFloor = 50;
                BarracksCheckFloor = 100;
                BarracksMin = 200;
                BarracksMax = 1000;

                AIShipCapPerPost = 100;
                AIShipCapMinimum = 200;
                AIShipCapMaxNormal = 700;
                AIShipCapMaxCoreOrHome = 1000;

                AIShipCountScale = FInt.FromParts(0, 500);
                break;
            case UnitCapScaleType.Low:
                WaveFleetShipOverflow = 500;

                BarracksColdStorageFloor = 25;
                BarracksCheckFloor = 50;
                BarracksMin = 150;
                BarracksMax = 800;

                AIShipCapPerPost = 75;
                AIShipCapMinimum = 200;
                AIShipCapMaxNormal = 500;
                AIShipCapMaxCoreOrHome = 800;
                
                AIShipCountScale = FInt.FromParts(0, 250);
                break;
            case UnitCapScaleType.UltraLow:
                WaveFleetShipOverflow = 250;

                BarracksColdStorageFloor = 12;
                BarracksCheckFloor = 25;
                BarracksMin = 100;
                BarracksMax = 600;

                AIShipCapPerPost = 50;
                AIShipCapMinimum = 200;
                AIShipCapMaxNormal = 400;
                AIShipCapMaxCoreOrHome = 600;

                AIShipCountScale = FInt.FromParts(0, 125);
                break;
        }
        // These are derived after the switch so that they follow whichever maximum was chosen:
        // Normal gives 700 + 700 = 1400 and 1000 + 1000 = 2000.
        AIShipCapMaxNormal2x = AIShipCapMaxNormal + AIShipCapMaxNormal;
        AIShipCapMaxCoreOrHome2x = AIShipCapMaxCoreOrHome + AIShipCapMaxCoreOrHome;

        if (this.Type != UnitCapScaleType.High)
        {
            // The scale is the type's normal cap against 1000: Low gives 500/1000, so its tier 10
            // normal limit becomes 1300 * 0.5 = 650. High skips this block and keeps both the
            // scale and the cold storage defaults.
            AIShipCapAbnormalScale = (FInt)AIShipCapMaxNormal / (FInt)1000;

            MaxColdStorageCountNormal10 = ((FInt)MaxColdStorageCountNormal10 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCore10 = ((FInt)MaxColdStorageCountHomeCore10 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountNormal9 = ((FInt)MaxColdStorageCountNormal9 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCore9 = ((FInt)MaxColdStorageCountHomeCore9 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountNormal8 = ((FInt)MaxColdStorageCountNormal8 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCore8 = ((FInt)MaxColdStorageCountHomeCore8 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountNormal7 = ((FInt)MaxColdStorageCountNormal7 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCore7 = ((FInt)MaxColdStorageCountHomeCore7 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountNormal6 = ((FInt)MaxColdStorageCountNormal6 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCore6 = ((FInt)MaxColdStorageCountHomeCore6 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountNormal5 = ((FInt)MaxColdStorageCountNormal5 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCore5 = ((FInt)MaxColdStorageCountHomeCore5 * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountNormalBase = ((FInt)MaxColdStorageCountNormalBase * AIShipCapAbnormalScale).IntValue;
            MaxColdStorageCountHomeCoreBase = ((FInt)MaxColdStorageCountHomeCoreBase * AIShipCapAbnormalScale).IntValue;
            
        }
    }

    /// <summary>
    /// Initialize uses Default to choose the entry it stores in DefaultData, and DefaultData stays
    /// null until then.
    /// </summary>
    public static UnitCapScaleType Default = UnitCapScaleType.Normal;
    public static UnitCapScaleData DefaultData = null;
    public static UnitCapScaleType LargestOrdinal = UnitCapScaleType.UltraLow;

    /// <summary>
    /// Static initializers run in text order, so LargestOrdinal must stay declared above this line
    /// for the array to get its full size; changing LargestOrdinal later does not resize the array.
    /// </summary>
    public static readonly UnitCapScaleData[] Dictionary = new UnitCapScaleData[(int)LargestOrdinal + 1];
    public static readonly List<UnitCapScaleData> List = new List<UnitCapScaleData>();

    public static void Initialize()
    {
        UnitCapScaleData type;
        // Fills the ordinals from Low through LargestOrdinal; a type whose value is below Low gets
        // no entry, and its array slot stays null.
        for (UnitCapScaleType value = UnitCapScaleType.Low; (int)value <= (int)LargestOrdinal; value++)
        {
            type = new UnitCapScaleData(value);
            List.Add(type);
            Dictionary[(int)value] = type;
        }

        // Sorted by overflow, not by enum order, so List runs from the smallest cap to the
        // largest: UltraLow at 250 comes before Low at 500.
        List.Sort(delegate(UnitCapScaleData LeftItem, UnitCapScaleData RightItem) { return LeftItem.WaveFleetShipOverflow.CompareTo(RightItem.WaveFleetShipOverflow); });

        // This is null if Default falls outside the range filled above.
        DefaultData = Dictionary[(int)Default];
    }
}
