/// <summary>
/// Lists the verbosity levels, Displayed or Silent; the default value is Displayed.
/// </summary>
public enum Verbosity
{
	Displayed,
	Silent
}
