/*
 * Pairs an icon with a count and a short name for one entry in a planet's intel summary lists; the
 * planet window draws the count over the icon as "x" plus the number.
 */
using UnityEngine;

public class ForegroundObjectAnimatorDisplay
{
    public FarZoomIcon Icon;

    public int Count;
    public string ShortName = "";

    public ForegroundObjectAnimatorDisplay(FarZoomIcon Icon, string ShortName)
    {
        this.Icon = Icon;
        // Both constructors start the count at one.
        Count = 1;
        this.ShortName = ShortName;
    }

    public ForegroundObjectAnimatorDisplay(ForegroundObjectAnimator Animator, GameImage NicheImage, int NicheImageYOffsetOnFullsize, Color DrawColor, string ShortName)
    {
        Icon = FarZoomIcon.GetFarZoomIcon(DrawColor, Animator.FarZoomBorderImageSmall, Animator.FarZoomImageSmall, NicheImage, NicheImageYOffsetOnFullsize);
        Count = 1;
        this.ShortName = ShortName;
    }
}
