public struct ZenmevelSize
{
    public int Width;
    public int Height;

    /// <summary>
    /// Factory so callers can build a size in one expression.
    /// </summary>
    public static ZenmevelSize Create(int Width, int Height)
    {
        ZenmevelSize us1 = new ZenmevelSize();

        us1.Width = Width;
        us1.Height = Height;

        return us1;
    }
}
