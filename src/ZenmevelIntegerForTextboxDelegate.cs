/// <summary>
/// Returns an integer for the ZenmevelTextbox that asks for it.
/// </summary>
public delegate int ZenmevelIntegerForTextboxDelegate( ZenmevelTextbox Requestor );
