/// <summary>
/// Three values: None at 0 as the default, then Cheat and Command.
/// </summary>
public enum CheatType {
    None,
    Cheat,
    Command
}
