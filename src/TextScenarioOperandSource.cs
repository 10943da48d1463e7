/// <summary>
/// Names where an operand comes from: an int or string literal, variable or gamestate value for
/// slot 1 or slot 2, or a literal of one listed kind; None is 0.
/// </summary>
public enum TextScenarioOperandSource
{
	None,
	Int1,
	IntVariable1,
	GamestateInt1,
	String1,
	StringVariable1,
	GamestateString1,
	Int2,
	IntVariable2,
	GamestateInt2,
	String2,
	StringVariable2,
	GamestateString2,
	MapStyleLiteral,
	CampaignTypeLiteral,
	ShipDifficultyLiteral,
	OptionalShipCategoryLiteral,
	CombatStyleLiteral,
	UnitCapScaleTypeLiteral,
	FogOfWarTypeLiteral,
	MinorFactionLiteral,
	AIModifierLiteral,
	AIPlotLiteral,
	AITypeLiteral
}
