/// <summary>
/// Int-backed subcommander kinds; None is zero and Length equals eight.
/// </summary>
public enum AISubcommanderType : int
{
        None,
        Normal,
        Paranoid,
        Obstructionist,
        KnifeFighter,
        Lobber,
        Bunkerer,
        RudeGesture,
        Length,
}
