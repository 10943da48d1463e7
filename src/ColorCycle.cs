using UnityEngine;

/// <summary>
/// Non-sim colour that fades smoothly through a fixed list of colours and back to the first, one
/// colour per second of real time. Call Update once per frame before reading CurrentColor.
/// </summary>
public class ColorCycle
{
    private const float SecondsPerColor = 1f;
    private readonly Color[] colors;
    public Color CurrentColor;

    public ColorCycle( Color[] Colors )
    {
        this.colors = Colors;
        this.CurrentColor = Colors[0];
    }

    public void Update()
    {
        // Position along the cycle in colours; the whole part picks the pair to blend, the
        // fraction how far the blend has gone from the first of the pair to the next.
        float position = Time.time / SecondsPerColor;
        int index = (int)position % colors.Length;
        float fraction = position - Mathf.Floor( position );
        Color from = colors[index];
        Color to = colors[( index + 1 ) % colors.Length];
        CurrentColor = new Color( from.r + ( to.r - from.r ) * fraction,
                                  from.g + ( to.g - from.g ) * fraction,
                                  from.b + ( to.b - from.b ) * fraction,
                                  from.a + ( to.a - from.a ) * fraction );
    }
}
