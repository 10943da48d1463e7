/*
 * Declares a predicate delegate over ForegroundObject and a Flags enum whose only flag is bit 1.
 */
using System;

public delegate bool ForegroundObjectEvaluatorDelegate(ForegroundObject ObjToEvaluate);

[Flags()]
public enum ForegroundObjectFlags
{
    None = 0,
    IsCurrentlyNotCountingForUnitCountsDueToSwallowed = 1,
}
