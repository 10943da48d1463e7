/*
 * Queues a batch of game commands; Execute passes each one to Game.Instance.RequestGameCommand in
 * array order, and a null array does nothing.
 */
using UnityEngine;

public struct RequestAICommandsQueueItem
{
    public GameCommand[] Args;

    public static RequestAICommandsQueueItem Create(GameCommand[] Args)
    {
        RequestAICommandsQueueItem Item;
        Item.Args = Args;
        return Item;
    }

    public void Execute()
    {
        if (Args != null)
        {
            for (int i = 0; i < Args.Length; i++) Game.Instance.RequestGameCommand(Args[i]);
        }
    }
}
