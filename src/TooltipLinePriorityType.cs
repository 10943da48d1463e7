/// <summary>
/// Lists the tooltip line priorities; the default value, numbered 0, is Normal.
/// </summary>
public enum TooltipLinePriorityType
{
	Normal,
	DropdownItem
}
