using System;
using System.Linq;


/// <summary>
/// Values are bit flags, so a behavior can combine them. Any sets every bit, so it contains every
/// value.
/// </summary>
[Flags]
public enum AIEyeBehaviorType : int
{
    None            = 0,
    StandardSpawning = 1,
    PermaBlockade   = 2,
    StandsDownWhenNotTriggered = 4,

    Any             = ~0, //Bitwise no op
};

/// <summary>
/// Normally doing & won't work like this as intended on enums, but we've given it a |, so we can use that!  Have to call it from Type, though!
/// </summary>
public static class AIEyeBehaviorTypeExtensionMethods
{
    /// <summary>
    /// True when every bit of Other is set in Type, so Any contains everything and anything
    /// contains None.
    /// </summary>
    public static bool Contains( this AIEyeBehaviorType Type, AIEyeBehaviorType Other )
    {
        return (Type & Other) == Other;
    }
}
