/// <summary>
/// Two-member enum with implicit numbering: the logged-in query is 0 and the UI-shown query is 1.
/// </summary>
public enum GetLocalPlayerCallType
{
	WhichPlayerIsThisProcessLoggedInAs = 0,
	WhichPlayerIsThisProcessShowingTheUIFor
}
