/*
 * Holds one named string of a text scenario and writes it to or rebuilds it from the game's
 * serialization buffers.
 */
using System;

public class TextScenarioStringVariable {
    public string UniqueName = "";
    public string StringValue = "";

    private TextScenarioStringVariable() {
    }
    public static TextScenarioStringVariable Create() {
        TextScenarioStringVariable toReturn = new TextScenarioStringVariable();
        return toReturn;
    }
    public void SerializeTo( ZenmevelSerializationBuffer Buffer ) {
        Buffer.Add( UniqueName );
        // The name goes first and the value after a delimiter; DeserializeFrom must read both
        // strings in this same order.
        Buffer.AddDelimiterAnd( StringValue );
    }
    public static TextScenarioStringVariable DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion ) {
        TextScenarioStringVariable toReturn = Create();
        toReturn.UniqueName = InputBuffer.ReadString();
        // The version argument is not consulted; every version is read the same way.
        toReturn.StringValue = InputBuffer.ReadString();
        return toReturn;
    }

}
