/*
 * Holds one player's settings copied from a Player, its own table of unit types and bookkeeping of
 * special-forces rally posts. Team membership comes from player number alone, with numbers below 8
 * on one side. On the first AddUnit the allies list is built and cached, and rally posts added or
 * removed are mirrored into each ally's list. Static helpers give handicap multipliers, upgrade
 * lookups and AIP thresholds per tech level.
 */
using System;
using System.Collections.Generic;

public class AIPlayer
{
	#region Game Data
	public int PlayerNumber;
	public string Name;
	public int Number;
	public PlayerType Type = PlayerType.Closed;
	public AITypeData AITypeData = null;
	public FInt AIDifficulty = Mat.One;
	public int HandicapInteger;
	#endregion

	#region Private Game Data
	public int ResourceSkipCount = 0;
	public int Team = 1;
	#endregion

	#region Public get only computed values
	/// <summary>
	/// Example: handicap 50 gives 1.5; in defender mode with inflation allowed, 0 becomes 200 and
	/// gives 3.
	/// </summary>
	public FInt GetHandicapMultiplier(bool AllowForDefenderModeInflation)
	{
		int EffectiveHandicap = this.HandicapInteger;
		if (AllowForDefenderModeInflation && Game.Instance.Options.Campaign.IsDefender)
			EffectiveHandicap += 200;

		if (EffectiveHandicap == 0)
			return Mat.One;
		else if (EffectiveHandicap > 0)
			return Mat.One + ((FInt)EffectiveHandicap) / 100;
		else
		{
			// Negative handicaps shrink more gently, e.g. -100 gives 1 - 100/325, about 0.69;
			// results with a raw value below 4096, such as -325 giving 0, are replaced by
			// FInt.FromParts(0, 1).
			FInt multiplier = Mat.One + ((FInt)EffectiveHandicap) / 325;
			if (multiplier.RawValue < 4096)
				return FInt.FromParts(0, 1);
			return multiplier;
		}
	}
	#endregion

	#region Misc
	/// <summary>
	/// Indexed by the integer value of each unit's object type; entries stay null for types absent
	/// from the database.
	/// </summary>
	public ForegroundUnitType[] UnitTypes = new ForegroundUnitType[2291];
	public List<Pair<AIPlot, int>> EnabledPlots = new List<Pair<AIPlot, int>>();
	#endregion

	#region Working Variables
	public int LastNumberOfReinforcements = 2;
	public int LastWaveTechLevel = 1;

	public readonly List<AIUnit> SpecialForcesRallyPosts = new List<AIUnit>();
	public List<AIPlayer> Allies = null;
	/// <summary>
	/// The allies list is built once from AILoop's players on first call and then reused, so later
	/// changes to the player set are not picked up.
	/// </summary>
	public void AddUnit(AIUnit unit)
	{
		if (this.Allies == null)
		{
			this.Allies = new List<AIPlayer>();
			for (int i = 0; i < AILoop.Instance.players.Length; ++i)
			{
				AIPlayer a = AILoop.Instance.players[i];
				if (a == null || a == this)
				{
					continue;
				}
				if (AreSameTeam(this.PlayerNumber, a.PlayerNumber))
					this.Allies.Add(a);
			}
		}

		switch (unit.Type)
		{
			case ForegroundObjectType.SpecialForcesCommandPost:
			case ForegroundObjectType.AIGuardianSpecialForcesRally:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
			case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
				if (!this.SpecialForcesRallyPosts.Contains(unit))
					this.SpecialForcesRallyPosts.Add(unit);
				break;
			default:
				break;
		}

		// Allies share rally posts, so each ally's list gets the same unit; the Contains check
		// keeps repeated adds from duplicating it.
		for (int i = 0; i < this.Allies.Count; i++)
		{
			AIPlayer a = this.Allies[i];
			switch (unit.Type)
			{
				case ForegroundObjectType.SpecialForcesCommandPost:
				case ForegroundObjectType.AIGuardianSpecialForcesRally:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
				case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
					if (!a.SpecialForcesRallyPosts.Contains(unit))
						a.SpecialForcesRallyPosts.Add(unit);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Reads Allies, which AddUnit builds, so this expects AddUnit to have run on this player
	/// first.
	/// </summary>
	public void RemoveUnit(AIUnit unit)
	{
		switch (unit.Type)
		{
			case ForegroundObjectType.SpecialForcesCommandPost:
			case ForegroundObjectType.AIGuardianSpecialForcesRally:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
			case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
				if (this.SpecialForcesRallyPosts.Contains(unit))
					this.SpecialForcesRallyPosts.Remove(unit);
				break;
			default:
				break;
		}

		for (int i = 0; i < this.Allies.Count; i++)
		{
			AIPlayer a = this.Allies[i];
			switch (unit.Type)
			{
				case ForegroundObjectType.SpecialForcesCommandPost:
				case ForegroundObjectType.AIGuardianSpecialForcesRally:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
				case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
				case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
					if (a.SpecialForcesRallyPosts.Contains(unit))
						a.SpecialForcesRallyPosts.Remove(unit);
					break;
				default:
					break;
			}
		}
	}

	public static void ResetBuyCategories()
	{
	}
	#endregion

	#region Ctor from Player
	public AIPlayer(Player p)
	{
		this.PlayerNumber = p.Number;
		this.Name = p.Name;
		this.Number = p.Number;
		this.Type = p.Type;
		this.AITypeData = p.AITypeData;
		this.AIDifficulty = p.AIDifficulty;
		this.HandicapInteger = p.HandicapInteger;
		this.Team = p.Team;

		ForegroundUnitType ut;
		ForegroundUnitTypeImmutable ut2;
		// The slot is taken from the immutable type's own Type value, not from the loop index i.
		for (int i = 0; i < 2291; ++i)
		{
			ut2 = DatabaseContent.ImmutableUnitTypes[i];
			if (ut2 == null)
				continue;

			ut = new ForegroundUnitType(ut2, this.Number, false);
			this.UnitTypes[(int)ut.Immutable.Type] = ut;
		}
	}
	#endregion

	#region Static Methods
	public static int PlayerToTeam(int PlayerNumber)
	{
		if (PlayerNumber < 8)
			return 0;
		else
			return 1;
	}

	public static bool AreSameTeam(int PlayerNumber1, int PlayerNumber2)
	{
		// Negative numbers are never on a team; otherwise numbers below 8 are allied with each
		// other and numbers 8 and up are allied with each other.
		if (PlayerNumber1 < 0 || PlayerNumber2 < 0)
			return false;
		if (PlayerNumber1 == PlayerNumber2)
			return true;  // Always allied with oneself

		bool Player1IsCEF = (PlayerNumber1 < 8);
		bool Player2IsCEF = (PlayerNumber2 < 8);
		if (Player1IsCEF == Player2IsCEF)
			return true;
		else
			return false;
	}
	#endregion

	#region Helper Methods
	/// <summary>
	/// Looks for the unit type with the same ShipType one level higher; returns OldType when it has
	/// no table entry and None when no next level exists.
	/// </summary>
	public ForegroundObjectType UpgradeType(ForegroundObjectType OldType)
	{
		ForegroundUnitType OldUnitType = this.UnitTypes[(int)OldType];
		if (OldUnitType == null)
			return OldType;

		int NewLevel = OldUnitType.Immutable.ShipLevel + 1;

		ForegroundUnitType CurrentType;
		for (int i = 0; i < this.UnitTypes.Length; ++i)
		{
			CurrentType = this.UnitTypes[i];
			if (CurrentType == null)
				continue;

			if (CurrentType.Immutable.ShipType != OldUnitType.Immutable.ShipType)
				continue;

			if (CurrentType.Immutable.ShipLevel == NewLevel)
				return CurrentType.Immutable.Type;
		}

		return ForegroundObjectType.None;
	}

	public int GetAIPThresholdForTechLevel(int TechLevel)
	{
		return GetAIPThresholdForTechLevel(this.AIDifficulty, TechLevel);
	}

	/// <summary>The threshold for an AI of the given difficulty; the human-side Player reads it too.</summary>
	public static int GetAIPThresholdForTechLevel(FInt AIDifficulty, int TechLevel)
	{
		// Example: difficulty 7 at tech 3 gives 800 - 70 = 730; tech levels other than 2 to 4 give
		// 0.
		int basis;
		switch (TechLevel)
		{
			case 2:
				basis = (300 - AIDifficulty * 10).IntValue;
				break;
			case 3:
				basis = (800 - AIDifficulty * 10).IntValue;
				break;
			case 4:
				basis = (1200 - AIDifficulty * 10).IntValue;
				break;
			default:
				basis = 0;
				break;
		}

		int extraAIPBonus = 0;
		// Above difficulty 9 the threshold drops a further 200 per level, floored at zero, e.g.
		// difficulty 9.5 at tech 2 gives 205 - 100 = 105 and difficulty 10 gives 200 - 200 = 0.
		if (AIDifficulty > 9)
		{
			extraAIPBonus = ((AIDifficulty - 9) * 200).IntValue;

			basis -= extraAIPBonus;
			if (basis < 0)
				basis = 0;
		}

		return basis;
	}
	#endregion
}
