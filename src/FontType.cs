/// <summary>
/// Twenty font styles numbered 0 to 19 in the order listed; BlackBig is 0 and so the default.
/// </summary>
public enum FontType
{
    BlackBig, BlackSemiSmall, BlackSmall, ChatText, LightNormal, LightSmall, MediumBold, MediumInfo, MediumSmallerInfo, MediumTooltip, Normal,
    NormalSmaller, SemiMiniscule, SmallBold, SmallInfo, TinyBold, IngameOverlay, WinLossGiant, LightNormalNowrap, TinyTiny
}
