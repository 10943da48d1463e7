/*
 * Works out a unit's effective movement speed from a base speed. Non-positive speeds give 0, and a
 * defender-campaign case gives a flat 1400. AI players otherwise get minimum-speed floors that
 * depend on the combat style. When boosting is allowed, rollup boosts are added last, so the
 * floors feed into them.
 */
using System;
using UnityEngine;
public partial class ForegroundObject
{
		private int BoostSpeed(int Speed, bool CanBeSpeedBoosted)
		{
			if (Speed <= 0)
			{
				return 0;
			}
			// The 1400 case needs a planet that either has no station, or has an AI-owned station
			// while this unit is unguarded, has attack power, and uses Normal behavior.
			if (Game.Instance.Options.Campaign.IsDefender && CurrentPlanet != null && (CurrentPlanet.OrbitalCommandStation == null || CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI && GuardingObject == null && UnitData.AttackPower > 0 && AIBehaviorType == AIBehaviorType.Normal))
			{
				return 1400;
			}
			if (UnitData.Player.Type == PlayerType.AI)
			{
				if (UnitData.Player.AITypeData.GetsSpeedRacerLogic)
				{
					CombatStyle currentCombatStyle = Game.Instance.Options.CurrentCombatStyle;
					if (currentCombatStyle != CombatStyle.Normal)
					{
						if (currentCombatStyle != CombatStyle.FastAndDangerous)
						{
							if (currentCombatStyle == CombatStyle.Blitz && Speed < 400)
							{
								Speed = 400;
							}
						}
						else if (Speed < 200)
						{
							Speed = 200;
						}
					}
					else if (Speed < 100)
					{
						Speed = 100;
					}
				}
				else if (UnitData.Player.AITypeData.GetsTagTeamerLogic)
				{
					int tagTeamSpeed = 40;
					CombatStyle currentCombatStyle2 = Game.Instance.Options.CurrentCombatStyle;
					if (currentCombatStyle2 == CombatStyle.FastAndDangerous)
					{
						tagTeamSpeed = 80;
					}
					else if (currentCombatStyle2 == CombatStyle.Blitz)
					{
						tagTeamSpeed = 160;
					}
					// The tag-team floor applies only on a planet controlled by this unit's team.
					if (CurrentPlanet != null && Speed < tagTeamSpeed && Player.AreSameTeam(CurrentPlanet.ControllingPlayer, UnitData.PlayerNumber))
					{
						Speed = tagTeamSpeed;
					}
				}
			}
			if (!CanBeSpeedBoosted)
			{
				return Speed;
			}
			if (CurrentRollup != null)
			{
				if (CurrentRollup.AlliedSpeedBoostCount > 0)
				{
					// The flat allied bonus is added before the percentage boosts. For example,
					// 100 with a count of 3 gives 103, and the 200% boost then turns that into
					// 309.
					Speed += CurrentRollup.AlliedSpeedBoostCount;
				}
				// The 200% and 100% boosts don't stack; the larger one wins.
				if (CurrentRollup.IncreasesAllySpeedByTwoHundredPercent.Count > 0 && Speed > 1)
				{
					Speed += Speed + Speed;
				}
				else if (CurrentRollup.IncreasesAllySpeedByOneHundredPercent.Count > 0 && Speed > 1)
				{
					Speed += Speed;
				}
			}
			return Speed;
		}
}
