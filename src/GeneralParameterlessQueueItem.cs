/*
 * Wraps one parameterless delegate so it can be queued and run later by Execute.
 */
using UnityEngine;

public struct GeneralParameterlessQueueItem
{
    public GeneralParameterlessQueueItemMethod Method;

    public static GeneralParameterlessQueueItem Create(GeneralParameterlessQueueItemMethod Method)
    {
        GeneralParameterlessQueueItem Item;
        Item.Method = Method;
        return Item;
    }

    public void Execute()
    {
        // A null delegate is skipped.
        if (Method != null) Method();
    }
}
