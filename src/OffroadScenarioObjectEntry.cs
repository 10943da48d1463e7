/*
 * Tracks one scenario object, keyed by FGObjectNumber, with its accumulated build points, a point
 * goal and an optional list of ForegroundObjectType values, and round-trips it through the
 * serialization buffers. SerializeTo writes the number, the points, the goal, a count and then
 * each type as an int. DeserializeFrom reads the same fields in the same order, so the two methods
 * must change together.
 */
using System.Collections.Generic;

public class OffroadScenarioObjectEntry
{
    public readonly int FGObjectNumber = 0;
    public int AccumulatedQuasiBuildPoints = 0;
    public int AccumulatedQuasiBuildPointGoal = 0;
    public List<ForegroundObjectType> QuasiBuildingTypes = null;

    private OffroadScenarioObjectEntry(int FGObjectNumber)
    {
        this.FGObjectNumber = FGObjectNumber;
    }

    /// <summary>
    /// The constructor is private, so entries are made through Create, which DeserializeFrom also
    /// uses.
    /// </summary>
    public static OffroadScenarioObjectEntry Create(int FGObjectNumber)
    {
        return new OffroadScenarioObjectEntry(FGObjectNumber);
    }

    public void SerializeTo(ZenmevelSerializationBuffer Buffer)
    {
        Buffer.Add(this.FGObjectNumber);
        Buffer.AddDelimiterAnd(this.AccumulatedQuasiBuildPoints);
        Buffer.AddDelimiterAnd(this.AccumulatedQuasiBuildPointGoal);
        // A null list writes a count of zero; on reload no type is added, so both a null and an
        // empty list come back as null.
        if (QuasiBuildingTypes == null)
            Buffer.AddDelimiterAnd(0);
        else
        {
            Buffer.AddDelimiterAnd(QuasiBuildingTypes.Count);
            for (int i = 0; i < QuasiBuildingTypes.Count; i++)
                Buffer.AddDelimiterAnd((int)QuasiBuildingTypes[i]);
        }
    }

    public static OffroadScenarioObjectEntry DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, int ScenarioDataVersion)
    {
        OffroadScenarioObjectEntry returnVal = Create(InputBuffer.ReadInt32());
        returnVal.AccumulatedQuasiBuildPoints = InputBuffer.ReadInt32();
        returnVal.AccumulatedQuasiBuildPointGoal = InputBuffer.ReadInt32();
        // Before version 4 a single type int was stored with no count; None there means no type,
        // so nothing is added.
        if (ScenarioDataVersion < 4)
        {
            ForegroundObjectType loadedType = (ForegroundObjectType)InputBuffer.ReadInt32();
            if (loadedType != ForegroundObjectType.None)
                returnVal.AddQuasiBuildingType(loadedType);
        }
        else
        {
            int count = InputBuffer.ReadInt32();
            for (int i = 0; i < count; i++)
                returnVal.AddQuasiBuildingType((ForegroundObjectType)InputBuffer.ReadInt32());
        }
        return returnVal;
    }

    /// <summary>
    /// Creates the list on first use, which is why the field may be null.
    /// </summary>
    public void AddQuasiBuildingType(ForegroundObjectType Type)
    {
        if (QuasiBuildingTypes == null)
            QuasiBuildingTypes = new List<ForegroundObjectType>();
        QuasiBuildingTypes.Add(Type);
    }

    public bool GetHasAnyQuasiBuildingType()
    {
        return QuasiBuildingTypes != null && QuasiBuildingTypes.Count > 0;
    }
}
