/*
 * Holds a named, ordered list of text-scenario operations and writes it to, or rebuilds it from,
 * the serialization buffers. The stream holds the name, then the operation count, then each
 * operation in list order, and DeserializeFrom reads them back in that same order.
 */
using System.Collections.Generic;

public class TextScenarioNamedSequenceOfOperations
{
    public string UniqueName = "";
    public List<TextScenarioOperation> Operations = new List<TextScenarioOperation>();

    private TextScenarioNamedSequenceOfOperations()
    {

    }

    public static TextScenarioNamedSequenceOfOperations Create()
    {
        TextScenarioNamedSequenceOfOperations Set = new TextScenarioNamedSequenceOfOperations();
        return Set;
    }
    /// <summary>
    /// A delimiter comes before each operation, which then writes itself; any change in an
    /// operation's format shifts this stream too.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer)
    {
        Buffer.Add( UniqueName );
        Buffer.AddDelimiterAnd( Operations.Count );
        for ( int i = 0; i < Operations.Count; i++ )
        {
            Buffer.AddDelimiter();
            Operations[i].SerializeTo( Buffer );
        }
    }
    public static TextScenarioNamedSequenceOfOperations DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion )
    {
        TextScenarioNamedSequenceOfOperations Set = Create();
        Set.UniqueName = InputBuffer.ReadString();
        // The count read here decides how many operations are parsed, and the world version is
        // passed on to each operation's reader.
        int count = InputBuffer.ReadInt32();
        for ( int i = 0; i < count; i++ )
            Set.Operations.Add( TextScenarioOperation.DeserializeFrom( InputBuffer, FromWorldSerializationVersion ) );
        return Set;
    }

}
