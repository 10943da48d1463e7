/*
 * Holds one named integer of a text scenario and writes it to or rebuilds it from the game's
 * serialization buffers.
 */
using System;

public class TextScenarioIntVariable {
    public string UniqueName = "";
    public int IntValue = 0;

    private TextScenarioIntVariable() {
    }
    public static TextScenarioIntVariable Create() {
        TextScenarioIntVariable toReturn = new TextScenarioIntVariable();
        return toReturn;
    }
    public void SerializeTo( ZenmevelSerializationBuffer Buffer ) {
        Buffer.Add( UniqueName );
        // The name is written first and the value after a delimiter; DeserializeFrom reads them
        // back in the same order.
        Buffer.AddDelimiterAnd( IntValue );
    }
    public static TextScenarioIntVariable DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion ) {
        TextScenarioIntVariable toReturn = Create();
        toReturn.UniqueName = InputBuffer.ReadString();
        // The version argument is not consulted; every version is read the same way.
        toReturn.IntValue = InputBuffer.ReadInt32();
        return toReturn;
    }

}
