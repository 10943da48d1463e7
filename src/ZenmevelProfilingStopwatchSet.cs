/*
 * Times named, nestable code sections and reports them as indented, tab-separated rows. Each set
 * maps sample names to a stopwatch plus an optional child set. While a sample is running, start
 * and stop calls are forwarded to that child, so starts and stops must nest in matching order. A
 * stop with the wrong name discards the timings and throws. GetSamplesAsString walks the tree
 * depth-first and sorts each level by elapsed time or by first-start order. It can also reset
 * every stopwatch as it goes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class ZenmevelProfilingStopwatchSet
{
    /// <summary>
    /// Each name maps to its stopwatch on the left and, on the right, the set of samples started
    /// inside it; the child set is created on the first nested start.
    /// </summary>
    private readonly ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Samples = ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>>.Create();
    /// <summary>
    /// An empty string means no sample is running at this level, and both start and stop test for
    /// it.
    /// </summary>
    private string CurrentSample = "";
    /// <summary>
    /// Holds names in the order they were first started since the last clear. It drives the default
    /// sort order and decides which samples appear in the report.
    /// </summary>
    private readonly List<string> SamplesEncounteredSinceLastClear = new List<string>();

    private ZenmevelProfilingStopwatchSet()
    {
    }

    public static ZenmevelProfilingStopwatchSet Create()
    {
        return new ZenmevelProfilingStopwatchSet();
    }
    public void StartRecordingAgainstSample( string SampleName )
    {
        // If a sample is already running here, the new one nests under it. For example, starting
        // A, then B, then C puts A at this level, B in A's child set and C in B's child set.
        if ( CurrentSample != "" )
        {
            if ( Samples[CurrentSample].RightItem == null )
                Samples[CurrentSample].RightItem = ZenmevelProfilingStopwatchSet.Create();
            Samples[CurrentSample].RightItem.StartRecordingAgainstSample( SampleName );
        }
        else
        {
            // Creates the stopwatch pair the first time a name is started at this level.
            if ( Samples[SampleName] == null )
                Samples[SampleName] = RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>.Create( new ZenmevelProfilingStopwatch(), null );
            Samples[SampleName].LeftItem.Start();
            CurrentSample = SampleName;
            if ( !SamplesEncounteredSinceLastClear.Contains( SampleName ) )
                SamplesEncounteredSinceLastClear.Add( SampleName );
        }
    }
    public void StopRecordingAgainstCurrentSample( string SampleName )
    {
        // Descends while the child set has a running sample, so the stop always lands on the
        // deepest running level.
        if( Samples[CurrentSample].RightItem != null && Samples[CurrentSample].RightItem.CurrentSample != "" )
            Samples[CurrentSample].RightItem.StopRecordingAgainstCurrentSample( SampleName );
        else
        {
            // A mismatched name means the starts and stops didn't nest. Timings in this set and
            // its children are discarded before the exception is thrown.
            if ( CurrentSample != SampleName)
            {
                this.DiscardSamples();
                throw new Exception("ZenmevelProfilingStopwatchSet.StopRecordingAgainstCurrentSample: tried to stop sample \"" + SampleName + "\" but CurrentSample is \"" + CurrentSample + "\"");
            }
            // Stop only pauses the stopwatch, so time keeps adding up across start/stop pairs
            // until a reset.
            Samples[SampleName].LeftItem.Stop();
            CurrentSample = "";
        }
    }
    public string GetSamplesAsString(bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples)
    {
        // The buffer is static and shared, so it is cleared before the walk and again after the
        // string is taken.
        tempBuffer.Clear();
        this.GetSamplesAsString_Inner( tempBuffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, 0 );
        string result = tempBuffer.ToString();
        tempBuffer.Clear();
        return result;
    }
    private void GetSamplesAsString_Inner(ZenmevelCharacterBuffer Buffer, bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples, int Depth)
    {
        if (SortByMagnitudeDescending)
        {
            //probably painfully slow!
            Samples.Sort((ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Left,
                ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Right) =>
                    {
                        // Comparing Right to Left puts the largest tick count first.
                        return Right.Value.LeftItem.ElapsedTicks.CompareTo(Left.Value.LeftItem.ElapsedTicks);
                    }
                );
        }
        else
        {
            //sort by first encounter, since nobody will like it in alphabetical order
            ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> theseItems = this.Samples;
            theseItems.Sort( (ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Left,
                ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Right) =>
                {
                    // IndexOf returns -1 for a name not started since the last clear, so such
                    // names sort first; the Contains check below then leaves them out of the
                    // report.
                    return this.SamplesEncounteredSinceLastClear.IndexOf( Left.Key ).CompareTo(
                        this.SamplesEncounteredSinceLastClear.IndexOf( Right.Key ) );
                }
                );
        }

        for (int i = 0; i < Samples.GetPairCount(); i++)
        {
            ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> pair = Samples.GetPairByIndex(i);
            // A row needs enough milliseconds and a start since the last clear, and children are
            // printed only under a printed parent. Each row holds one star per depth level, the
            // name, the total milliseconds, the start count and the average. For example, at depth
            // 2, 25 ms over 3 starts gives "** name", 25, 3 and 8, since 25 / 3 = 8.33 formats as
            // 8.
            if (pair.Value.LeftItem.ElapsedMilliseconds >= OmitIfFewerThanThisManyMilliseconds)
                if (this.SamplesEncounteredSinceLastClear.Contains(pair.Key))
                {
                    for ( int j = 0; j < Depth; j++ )
                        Buffer.Add( "*" );
                    if ( Depth > 0 )
                        Buffer.Add( " " );
                    Buffer.Add( pair.Key ); Buffer.Add( '\t' );
                    Buffer.Add( pair.Value.LeftItem.ElapsedMilliseconds.ToString() ); Buffer.Add( '\t' );
                    Buffer.Add( pair.Value.LeftItem.TimesStartedSinceReset ); Buffer.Add( '\t' );
                    Buffer.Add( ( ( ( double ) pair.Value.LeftItem.ElapsedMilliseconds ) / pair.Value.LeftItem.TimesStartedSinceReset ).ToString("0") );
                    Buffer.Add( System.Environment.NewLine );
                    if ( pair.Value.RightItem != null )
                        pair.Value.RightItem.GetSamplesAsString_Inner( Buffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, Depth + 1 );
                }
            // Clearing applies to every pair, printed or not; its child sets are discarded as a
            // whole.
            if (ClearSamples)
            {
                pair.Value.LeftItem.Reset();
                if ( pair.Value.RightItem != null )
                    pair.Value.RightItem.DiscardSamples();
            }
        }
        if ( ClearSamples )
            this.SamplesEncounteredSinceLastClear.Clear();
    }
    public void DiscardSamples()
    {
        for (int i = 0; i < Samples.GetPairCount(); i++)
        {
            ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> pair = Samples.GetPairByIndex(i);
            if ( pair.Value.RightItem != null )
                pair.Value.RightItem.DiscardSamples();
            pair.Value.LeftItem.Reset();
            this.SamplesEncounteredSinceLastClear.Clear();
        }
    }
    /// <summary>
    /// One static buffer serves every set. Only the top-level call clears it, and nested calls
    /// append to the same buffer.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Wraps Stopwatch with a count of starts since the last reset; the report divides by this
    /// count to get the average column.
    /// </summary>
    private class ZenmevelProfilingStopwatch
    {
        private readonly Stopwatch internalStopwatch = new Stopwatch();
        public int TimesStartedSinceReset = 0;
        public void Reset()
        {
            internalStopwatch.Reset();
            TimesStartedSinceReset = 0;
        }
        public void Start()
        {
            internalStopwatch.Start();
            // The count goes up on every Start call, including a call on a stopwatch that is
            // already running, which Stopwatch itself ignores.
            TimesStartedSinceReset++; 
        }
        public void Stop()
        {
            internalStopwatch.Stop();
        }
        public long ElapsedTicks
        {
            get
            {
                return internalStopwatch.ElapsedTicks;
            }
        }
        public long ElapsedMilliseconds
        {
            get
            {
                return internalStopwatch.ElapsedMilliseconds;
            }
        }
    }
}
