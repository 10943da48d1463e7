/// <summary>
/// Parameterless callback with no result, used for control mouseover.
/// </summary>
public delegate void ZenmevelControlMouseoverDelegate();
