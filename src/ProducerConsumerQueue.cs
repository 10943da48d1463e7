/*
 * Holds two task lists, general parameterless items and AI command requests, each guarded by its
 * own ReaderWriterLock so any thread can append while one consumer drains. Enqueue methods wait
 * indefinitely for the write lock. The Do methods try for only 1 ms and, if the lock is busy,
 * return without running anything, leaving the tasks for the next call. A drain runs every item in
 * order while holding the write lock and then clears the list, so enqueuers block until the pass
 * ends.
 */
using System.Collections.Generic;
using System.Threading;


public class ProducerConsumerQueue
{
    private ReaderWriterLock tasksGeneralLock = new ReaderWriterLock();
    private ReaderWriterLock tasksCommandsLock = new ReaderWriterLock();

    /// <summary>
    /// Returns the list only once the lock is held. ReaderWriterLock throws ApplicationException
    /// when the timeout expires, which callers catch so their list reference stays null.
    /// </summary>
    private List<GeneralParameterlessQueueItem> AcquireTasksGeneral( bool IsForWrite, int MillisecondsTimeout )
    {
        if ( IsForWrite )
            tasksGeneralLock.AcquireWriterLock( MillisecondsTimeout );
        else
            tasksGeneralLock.AcquireReaderLock( MillisecondsTimeout );

        return this.tasksGeneral_Internal;
    }
    private List<RequestAICommandsQueueItem> AcquireTasksCommands( bool IsForWrite, int MillisecondsTimeout )
    {
        if ( IsForWrite )
            tasksCommandsLock.AcquireWriterLock( MillisecondsTimeout );
        else
            tasksCommandsLock.AcquireReaderLock( MillisecondsTimeout );

        return this.tasksCommands_Internal;
    }
    
    /// <summary>
    /// Must pair with an Acquire of the same mode on the same thread.
    /// </summary>
    private void ReleaseTasksGeneral( bool IsForWrite )
    {
        if ( IsForWrite )
            tasksGeneralLock.ReleaseWriterLock();
        else
            tasksGeneralLock.ReleaseReaderLock();
    }
    private void ReleaseTasksCommands( bool IsForWrite )
    {
        if ( IsForWrite )
            tasksCommandsLock.ReleaseWriterLock();
        else
            tasksCommandsLock.ReleaseReaderLock();
    }



    List<GeneralParameterlessQueueItem> tasksGeneral_Internal = new List<GeneralParameterlessQueueItem>();
    List<RequestAICommandsQueueItem> tasksCommands_Internal = new List<RequestAICommandsQueueItem>();



    public ProducerConsumerQueue()
    {
    }

    /// <summary>
    /// Waits for the lock, so no task is dropped while the main thread runs the queued ones.
    /// </summary>
    public void EnqueueGeneralTask( GeneralParameterlessQueueItem Task )
    {
        List<GeneralParameterlessQueueItem> d_Internal = null;
        try
        {
            d_Internal = AcquireTasksGeneral( true, Timeout.Infinite );
        }
        catch
        {
        }
        // A null list means the lock was not obtained, and the task is not added.
        if ( d_Internal != null )
        {
            d_Internal.Add( Task );
            ReleaseTasksGeneral( true );
        }
    }
    public void EnqueueCommandsTask( RequestAICommandsQueueItem Task )
    {
        List<RequestAICommandsQueueItem> d_Internal = null;
        try
        {
            d_Internal = AcquireTasksCommands( true, Timeout.Infinite );
        }
        catch
        {
        }
        if ( d_Internal != null )
        {
            d_Internal.Add( Task );
            ReleaseTasksCommands( true );
        }
    }

    public void DoGeneralTasks()
    {
        List<GeneralParameterlessQueueItem> d_Internal = null;
        try
        {
            // A 1 ms timeout means a busy lock makes this pass do nothing instead of stalling the
            // caller.
            d_Internal = AcquireTasksGeneral( true, 1 );
        }
        catch
        {
        }
        if ( d_Internal != null )
        {
            try
            {
                // Count is reread each iteration. The holding thread can re-enter its writer lock,
                // so an item that a task enqueues on the same thread runs in this same pass.
                for ( int i = 0; i < d_Internal.Count; i++ )
                {
                    GeneralParameterlessQueueItem theItem = d_Internal[i];
                    // If a task throws, the finally below still clears the list and releases
                    // the write lock.
                    theItem.Execute();
                }
            }
            finally
            {
                // Items after one that throws are cleared without running.
                d_Internal.Clear();
                ReleaseTasksGeneral( true );
            }
        }
    }
    public void DoCommandTasks()
    {
        List<RequestAICommandsQueueItem> d_Internal = null;
        try
        {
            d_Internal = AcquireTasksCommands( true, 1 );
        }
        catch
        {
        }
        if ( d_Internal != null )
        {
            try
            {
                // Same pattern for the command list. It has its own lock, so draining one queue
                // never blocks the other.
                for ( int i = 0; i < d_Internal.Count; i++ )
                {
                    RequestAICommandsQueueItem theItem = d_Internal[i];
                    theItem.Execute();
                }
            }
            finally
            {
                d_Internal.Clear();
                ReleaseTasksCommands( true );
            }
        }
    }
}
