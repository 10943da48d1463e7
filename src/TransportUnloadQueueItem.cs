/*
 * Holds a unit type and how many of that type to unload.
 */
using System;

public class TransportUnloadQueueItem
{
    public ForegroundObjectType Type;
    public int AmountToUnload;

    public TransportUnloadQueueItem(ForegroundObjectType Type, int AmountToUnload)
    {
        this.Type = Type;
        this.AmountToUnload = AmountToUnload;
    }
}
