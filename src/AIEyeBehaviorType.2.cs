using System;

/// <summary>
/// Values are bit flags, so a behavior can combine both.
/// </summary>
[Flags]
public enum AIEyeBehaviorType : int
{
        None = 0,
        StandardSpawning = 1,
        StandsDownWhenNotTriggered = 1 << 1,
}
