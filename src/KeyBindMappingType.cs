public enum KeyBindMappingType : int //include int to make sure it's 4 bytes, and have the same hash on all platforms
{
    /// <summary>
    /// Uses fixed numbers so stored mappings keep their meaning.
    /// </summary>
    None = 0,
    Keyboard = 1,
    KeyboardModifier1 = 2,
    KeyboardModifier2 = 3,
    Mouse = 4,
    Joystick = 5
}
