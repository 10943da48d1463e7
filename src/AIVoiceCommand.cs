/// <summary>
/// Events the AI can voice, numbered 0 to 4, with Length 5.
/// </summary>
public enum AIVoiceCommand {
	HumanPlanetLost,
	HumanFailedAttack,
	AIVictory,
	AIPlanetLost,
	ShowdownLaunch,
	Length
}
