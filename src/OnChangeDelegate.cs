/// <summary>
/// Callback receiving a value's old and new string forms.
/// </summary>
public delegate void OnChangeDelegate(string OldValue, string NewValue);
