/*
 * Pools IconGroup objects that gather a list of foreground objects with shared center, count,
 * border-color and detection data, so groups can be reused instead of reallocated. GetNextFreeItem
 * hands back the most recently released group (last in, first out) or builds a new one when none
 * are pooled. Release empties a group's object list and first-object link, and can also unlink
 * objects whose WorkingIconGroup still points at it, before pushing the group back.
 * BorderColorCounter is a separate tally: callers increment a count per border color, read the
 * color with the highest count, then reset before the next tally.
 */
using System.Collections.Generic;

public class IconGroup
{
    /// <summary>
    /// The reference is readonly and the list is built once in the constructor; Release clears it
    /// rather than replacing it, so a pooled group keeps the list's capacity between uses.
    /// </summary>
    public readonly List<ForegroundObject> FGObjectCollection;
    /// <summary>
    /// Release sets this to null, but it is not kept in step with FGObjectCollection here; whoever
    /// fills the group must set it.
    /// </summary>
    public ForegroundObject FirstFGObject;

    public ZenmevelPoint WorkingGameCoordinatesCenter;

    public ZenmevelPoint WorkingScreenCoordinatesCenter;

    public ForegroundObject FGObjectWithLowestHealthPercent;

    /// <summary>
    /// These initializers run only at construction, and Release resets neither count, nor the
    /// centers, MajorityBorderColor or IsDetectable, so a reused group still holds its previous
    /// values until the caller overwrites them.
    /// </summary>
    public int NumberOfShipsRepresented = 0;
    public int NumberOfShipsRendered = 0;

    public BorderColor MajorityBorderColor;

    public bool IsDetectable;

    public IconGroup()
    {
        this.FGObjectCollection = new List<ForegroundObject>();
    }
}

public class IconGroupAllocationPool
{
    /// <summary>
    /// Used as a stack: Release appends and GetNextFreeItem takes from the end. Release does not
    /// check for a group already in the list, so each group must be released only once or it could
    /// be handed out to two callers.
    /// </summary>
    List<IconGroup> releasedItems = new List<IconGroup>();

    /// <summary>
    /// Scratch values are kept as fields rather than locals and are shared by every call on this
    /// pool; ClearAll nulls them so the pool keeps no reference to a group or object it has handed
    /// out.
    /// </summary>
    IconGroup result, newItem;
    int i;
    ForegroundObject fgObject;

    public IconGroup GetNextFreeItem()
    {
        if (this.releasedItems.Count > 0)
        {
            // Taking the last element lets RemoveAt drop it without shifting the rest of the list.
            this.result = this.releasedItems[this.releasedItems.Count - 1];
            this.releasedItems.RemoveAt(this.releasedItems.Count - 1);
            return this.result;
        }
        else
        {
            this.newItem = new IconGroup();
            return this.newItem;
        }
    }

    public void Release(IconGroup iconGroupBeingReleased, bool disassociateFGObjects)
    {
        if (disassociateFGObjects)
        {
            // This loop must run before the Clear below, because it reads the very list that Clear
            // empties.
            for (this.i = 0; this.i < iconGroupBeingReleased.FGObjectCollection.Count; this.i++)
            {
                this.fgObject = iconGroupBeingReleased.FGObjectCollection[this.i];
                // Only objects still linked to this group are unlinked; an object that has already
                // been given a different WorkingIconGroup keeps that link.
                if (this.fgObject.WorkingIconGroup == iconGroupBeingReleased)
                    this.fgObject.WorkingIconGroup = null;
            }
        }
        // The list and the first-object link are always reset, whether or not the objects were
        // unlinked above.
        iconGroupBeingReleased.FGObjectCollection.Clear();
        iconGroupBeingReleased.FirstFGObject = null;

        this.releasedItems.Add(iconGroupBeingReleased);
    }

    public void ClearAll()
    {
        // Pooled groups are dropped, not returned anywhere; groups already handed out are
        // untouched, and a later Release simply starts filling the pool again.
        this.releasedItems.Clear();
        this.result = null;
        this.newItem = null;
        this.fgObject = null;
    }
}

//Good example of a performance-optimizing change.  This is faster than the old method involving having the color be stored in 
//a string.
public class BorderColorCounter
{
    /// <summary>
    /// Starts false and the class never assigns it. When true, increments and resets do nothing and
    /// GetColorWithHighestCount returns Border.
    /// </summary>
    private static bool isInTestPerformanceByNotDoingAnythingMode = false;

    private int CountFor_Color_Black = 0;
    private int CountFor_Color_YellowGreen = 0;
    private int CountFor_Color_PowderBlue = 0;
    private int CountFor_Color_DarkViolet = 0;
    private int CountFor_Color_DarkRed = 0;
    private int CountFor_Color_Red = 0;
    private int CountFor_Color_HotPink = 0;
    private int CountFor_Color_Yellow = 0;
    private int CountFor_Color_Turquoise = 0;
    private int CountFor_Color_LightBlue = 0;
    private int CountFor_Player_ImageBorderColor = 0;
    private int CountFor_Player_ImageBorderColorBuilding = 0;
    private int CountFor_Color_Transparent = 0;

    /// <summary>
    /// Each value is compared against all 13 colors. YellowFull is counted in
    /// CountFor_Color_Yellow, and any BorderColor not listed here is ignored.
    /// </summary>
    public void IncrementCountForColor(BorderColor Color)
    {
        if (isInTestPerformanceByNotDoingAnythingMode)
            return;

        if (Color == BorderColor.Black) CountFor_Color_Black++;
        if (Color == BorderColor.YellowGreen) CountFor_Color_YellowGreen++;
        if (Color == BorderColor.PowderBlue) CountFor_Color_PowderBlue++;
        if (Color == BorderColor.DarkViolet) CountFor_Color_DarkViolet++;
        if (Color == BorderColor.DarkRed) CountFor_Color_DarkRed++;
        if (Color == BorderColor.Red) CountFor_Color_Red++;
        if (Color == BorderColor.HotPink) CountFor_Color_HotPink++;
        if (Color == BorderColor.YellowFull) CountFor_Color_Yellow++;
        if (Color == BorderColor.Turquoise) CountFor_Color_Turquoise++;
        if (Color == BorderColor.LightBlue) CountFor_Color_LightBlue++;
        if (Color == BorderColor.Border) CountFor_Player_ImageBorderColor++;
        if (Color == BorderColor.BorderBuildingInner) CountFor_Player_ImageBorderColorBuilding++;
        if (Color == BorderColor.Transparent) CountFor_Color_Transparent++;
    }

    /// <summary>
    /// Counts persist across calls, so this must run before each new tally or the earlier totals
    /// will mix in.
    /// </summary>
    public void ResetCount()
    {
        if (isInTestPerformanceByNotDoingAnythingMode)
            return;

        CountFor_Color_Black = 0;
        CountFor_Color_YellowGreen = 0;
        CountFor_Color_PowderBlue = 0;
        CountFor_Color_DarkViolet = 0;
        CountFor_Color_DarkRed = 0;
        CountFor_Color_Red = 0;
        CountFor_Color_HotPink = 0;
        CountFor_Color_Yellow = 0;
        CountFor_Color_Turquoise = 0;
        CountFor_Color_LightBlue = 0;
        CountFor_Player_ImageBorderColor = 0;
        CountFor_Player_ImageBorderColorBuilding = 0;
        CountFor_Color_Transparent = 0;
    }

    public BorderColor GetColorWithHighestCount()
    {
        // Border is the result when every count is zero.
        BorderColor chosenColor = BorderColor.Border;
        if (isInTestPerformanceByNotDoingAnythingMode)
            return chosenColor;

        // Starting at 0 means a color needs at least one hit to win, and the strict ">" lets the
        // earlier-checked color win a tie: with Black at 3 and Red at 3, Black is returned.
        int highestCount = 0;
        if (CountFor_Color_Black > highestCount)
        {
            highestCount = CountFor_Color_Black;
            chosenColor = BorderColor.Black;
        }
        if (CountFor_Color_YellowGreen > highestCount)
        {
            highestCount = CountFor_Color_YellowGreen;
            chosenColor = BorderColor.YellowGreen;
        }
        if (CountFor_Color_PowderBlue > highestCount)
        {
            highestCount = CountFor_Color_PowderBlue;
            chosenColor = BorderColor.PowderBlue;
        }
        if (CountFor_Color_DarkViolet > highestCount)
        {
            highestCount = CountFor_Color_DarkViolet;
            chosenColor = BorderColor.DarkViolet;
        }
        if (CountFor_Color_DarkRed > highestCount)
        {
            highestCount = CountFor_Color_DarkRed;
            chosenColor = BorderColor.DarkRed;
        }
        if (CountFor_Color_Red > highestCount)
        {
            highestCount = CountFor_Color_Red;
            chosenColor = BorderColor.Red;
        }
        if (CountFor_Color_HotPink > highestCount)
        {
            highestCount = CountFor_Color_HotPink;
            chosenColor = BorderColor.HotPink;
        }
        if (CountFor_Color_Yellow > highestCount)
        {
            highestCount = CountFor_Color_Yellow;
            chosenColor = BorderColor.YellowFull;
        }
        if (CountFor_Color_Turquoise > highestCount)
        {
            highestCount = CountFor_Color_Turquoise;
            chosenColor = BorderColor.Turquoise;
        }
        if (CountFor_Color_LightBlue > highestCount)
        {
            highestCount = CountFor_Color_LightBlue;
            chosenColor = BorderColor.LightBlue;
        }
        if (CountFor_Player_ImageBorderColor > highestCount)
        {
            highestCount = CountFor_Player_ImageBorderColor;
            chosenColor = BorderColor.Border;
        }
        if (CountFor_Player_ImageBorderColorBuilding > highestCount)
        {
            highestCount = CountFor_Player_ImageBorderColorBuilding;
            chosenColor = BorderColor.BorderBuildingInner;
        }
        if( CountFor_Color_Transparent > highestCount )
        {
            highestCount = CountFor_Color_Transparent;
            chosenColor = BorderColor.Transparent;
        }
        return chosenColor;
    }



}
