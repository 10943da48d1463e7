/// <summary>
/// Callback given a toggle's new value, returning a bool.
/// </summary>
public delegate bool ZenmevelToggleChangedDelegate( bool NewValue );
