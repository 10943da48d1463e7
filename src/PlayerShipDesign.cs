/*
 * Wraps a ModularShipTemplate so player ship designs can be saved and restored. A single design
 * goes through the template's own serializer, and a list is joined with '$'.
 * DeserializeListFromString splits on that character, so a serialized template must not contain
 * '$'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class PlayerShipDesign
{
    public ModularShipTemplate Design;
    private PlayerShipDesign(ModularShipTemplate Design)
    {
        this.Design = Design;
    }
    public static PlayerShipDesign Create(ModularShipTemplate Design)
    {
        return new PlayerShipDesign(Design);
    }
    public void SerializeToStringBuilder(StringBuilder Builder)
    {
        this.Design.SerializeToStringBuilder(Builder);
    }
    public static PlayerShipDesign DeserializeFromString(String Data)
    {
        return new PlayerShipDesign(ModularShipTemplate.DeserializeFromString(Data));
    }
    public static void SerializeListToStringBuilder(List<PlayerShipDesign> List, StringBuilder Builder)
    {
        Boolean first = true;
        for (Int32 i = 0; i < List.Count; i++)
        {
            // '$' goes only between designs, so two designs give "A$B".
            if (first) { first = false; }
            else { Builder.Append("$"); }
            List[i].SerializeToStringBuilder(Builder);
        }
    }
    public static List<PlayerShipDesign> DeserializeListFromString(String Data)
    {
        List<PlayerShipDesign> toReturn = null;
        // Split always returns at least one piece, so an empty string gives a one-item list built
        // from empty text.
        String[] splitByDelimiterBetweenDesigns = Data.Split(new Char[] { '$' });
        for (Int32 i = 0; i < splitByDelimiterBetweenDesigns.Length; i++)
        {
            if (toReturn == null)
            { toReturn = new List<PlayerShipDesign>(); }
            toReturn.Add(DeserializeFromString(splitByDelimiterBetweenDesigns[i]));
        }
        return toReturn;
    }
}
