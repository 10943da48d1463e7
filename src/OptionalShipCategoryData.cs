/*
 * Holds the localized name and description of each optional ship category, keyed by "T" or "N"
 * plus the category name, and stores the records in a list and in an array indexed by the
 * category's integer value.
 */
using System.Collections.Generic;

public class OptionalShipCategoryData
{
    public readonly OptionalShipCategory Category;
    public readonly string Text;
    public readonly string Description;

    public OptionalShipCategoryData(OptionalShipCategory Category)
    {
        this.Category = Category;
        this.Text = Language.Current.GetValue("T" + this.Category.ToString());
        this.Description = Language.Current.GetValue("N" + this.Category.ToString());
    }

    /// <summary>
    /// Sized to Length, so every value below Length has a slot; the slots for values before
    /// Cloaking stay null.
    /// </summary>
    public static readonly OptionalShipCategoryData[] Dictionary = new OptionalShipCategoryData[(int)OptionalShipCategory.Length];
    public static readonly List<OptionalShipCategoryData> List = new List<OptionalShipCategoryData>();

    public static void Initialize()
    {
        OptionalShipCategoryData type;
        for (OptionalShipCategory value = OptionalShipCategory.Cloaking; value < OptionalShipCategory.Length; value++)
        {
            type = new OptionalShipCategoryData(value);
            List.Add(type);
            OptionalShipCategoryData.Dictionary[(int)value] = type;
        }
    }
}
