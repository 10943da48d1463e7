/// <summary>
/// Parameterless callback with no result, invoked for a button click.
/// </summary>
public delegate void ZenmevelButtonClickDelegate();
