/// <summary>
/// Integer width and height pair, returned for example by text measurement.
/// </summary>
public struct ZenmevelSize
{
    public int Width;
    public int Height;

    public static ZenmevelSize Create(int Width, int Height)
    {
        ZenmevelSize size = new ZenmevelSize();

        size.Width = Width;
        size.Height = Height;

        return size;
    }
}
