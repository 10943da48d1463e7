/// <summary>
/// Five compression modes; None is 0, the default for unset fields.
/// </summary>
public enum CompressionType {
    None,
    AlwaysCompressed,
    AlwaysCompressedUnlessLowCompression,
    UsuallyCompressed,
    OptionalCompressed
}
