/// <summary>
/// This class is meant to be used when you need to Lookup things, but don't want to have to have a massive array, and don't have sequential indexes
/// </summary>
public class ZenmevelSparseLookupPair<K, T>
{
    /// <summary>
    /// Plain public fields with no checks; duplicate keys are not prevented.
    /// </summary>
    public K Key;
    public T Value;

    public ZenmevelSparseLookupPair()
    {
    }
}
