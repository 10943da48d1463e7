/// <summary>
/// Takes one input string and returns a bool.
/// </summary>
public delegate bool ZenmevelProcessStringInputDelegate( string Input );
