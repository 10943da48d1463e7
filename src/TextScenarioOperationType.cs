/// <summary>
/// Lists the script operation kinds; Length is last, so its value, 11, counts the members before
/// it.
/// </summary>
public enum TextScenarioOperationType
{
	None,
	DeclareAndInitializeVariable,
	ChangeVariable,
	DeclareNamedSequenceOfOperations,
	ExecuteNamedSequenceOfOperations,
	IfElseBranch,
	Loop,
	TerminateLoop,
	GoBackToStartOfLoop,
	ChangeLobby,
	TerminateScript,
	Length
}
