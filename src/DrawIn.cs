/// <summary>
/// Two unit systems for drawing: screen units (0) or game units (1).
/// </summary>
public enum DrawIn
{
    ScreenUnits,
    GameUnits
}
