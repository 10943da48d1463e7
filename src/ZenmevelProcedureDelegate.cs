/// <summary>
/// Parameterless procedure callback that returns nothing.
/// </summary>
public delegate void ZenmevelProcedureDelegate();
