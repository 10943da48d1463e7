/*
 * Runs a unit's death as a series of steps, each gated by a flag read from the DeathCause, in a
 * fixed order: cold storage removal, explosion effects, the reclaim check, salvage, score and
 * stats, scrap marking, the stall check, zeroing health, removal flags, dying actions and finally
 * removal from the game. The reclaim result is carried forward to block salvage and regeneration.
 * ControlGroupTracker keeps ten per-unit control-group flags matched to the owning player's
 * HumanControlGroups lists. LoadedForegroundObjectData holds the object numbers and arrays read
 * while loading, and ClearHeapReferences drops its arrays and planet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Steamworks;
using RTSCommNetAPIFramework;

public partial class ForegroundObject {
#region State variables (read through to UnitData or use properties)

#region Lots more one-liners

	public void Die(DeathCause Cause, ForegroundObject Killer = null) {
		bool Reclaimed = false;
		NoteInstaKillOfLocalPlayerUnitNonSim(Cause, Killer);

		if (Cause.GetShouldCheckForRemoveFromColdStorage()) {
			if (ColdStoragePlanet != null) RemoveFromColdStorage();
		}
		if (Cause.GetExplodeParticles()) {
			ExplodeNonSim();
		}
		if (Cause.GetChecksReclaim()) {
			// A successful reclaim changes later steps: it skips salvage and makes SetToBeRemoved
			// receive false for regeneration.
			Reclaimed = DoJustGotKilledCheckingForReclamationReprocessingEtc(Killer);
		}
		if (!Reclaimed && Cause.GetShouldCauseSalvage()) {
			if (GetEligibleForSalvage(Killer)) CurrentPlanet.CheckForAddingSalvageOnDeath(this.UnitData, Killer);
		}

		if (Cause.GetShouldCheckForScore()) {
			if (Killer != null && this.UnitData.Immutable.EffectsLostBuiltAndScore) {
				// A minor-faction killer gets no score, no kill stat and no violent-death
				// timestamp, but the victim's loss is still logged below.
				if (Killer.ActionStatus != ActionStatus.MinorFaction) {
					// Records the game second on the killer's planet, indexed by the dead unit's
					// player number.
					if (Killer.CurrentPlanet != null) Killer.CurrentPlanet.GameSecondOfLastViolentUnitDeathByControllingPlayer[UnitData.PlayerNumber] = Game.Instance.GameSecond;
					Killer.UnitData.Player.Score += this.UnitData.Immutable.KillScore;
					Killer.UnitData.Player.Stats.LogKilledShip(UnitData.Immutable.Type, Killer.UnitData.Immutable.Type);
				}
				if (this.ActionStatus != ActionStatus.MinorFaction) UnitData.Player.Stats.LogLostShip(UnitData.Immutable.Type);
			}
		}
		ScrappedType MeaningfulChange = Cause.GetScrappedType();
		// NotScrapped leaves any WasScrapped value already set in place.
		if (MeaningfulChange != ScrappedType.NotScrapped) {
			WasScrapped = MeaningfulChange;
		}
		if (Cause.GetShouldCheckForStall()) {
			DyingAction_CheckForStallingHumanCommandStationRebuild();
		}
		if (Cause.GetShouldZeroHealth()) {
			SetHealth(0, false, false, false, null);
		}
		if (Cause.GetSetsToBeRemoved()) {
			// Regeneration is allowed only if the unit was not reclaimed and the cause permits it.
			SetToBeRemoved(!Reclaimed && Cause.GetPermitsRegeneration());
		}
		if (Cause.GetSetsToBeRemoved_Directly()) {
			ToBeRemoved = true;
		}
		if (Cause.GetShouldCallDyingActions()) {
			// -1 stands for having no killer.
			int KillerPlayerNumber = ( Killer == null ? -1 : Killer.UnitData.PlayerNumber );
			bool CallDying = true;
			switch (Cause) {
				case DeathCause.ScrapCommand_FromColdStorage:
				case DeathCause.ScrapCommand_NotFromColdStorage:
					// For scrap commands, the owner is passed as the killer, and a unit that is
					// still building itself skips DyingActions.
					CallDying = !IsSelfBuilding;
					KillerPlayerNumber = this.UnitData.Player.Number;
					break;
			}
			if (CallDying) DyingActions(KillerPlayerNumber, Cause.GetPermitsDropOnDeath(), Cause);
		}
		if (Cause.GetShouldCallRemoveFGObject()) {
			Game.Instance.RemoveFgObject(this, true);
		}
	}
#endregion Lots more one-liners
#endregion State variables (read through to UnitData or use properties)

public class ControlGroupTracker {
	ForegroundObject Parent;
	/// <summary>
	/// There is one flag for each of the ten control groups, indexed 0 to 9.
	/// </summary>
	bool[] controlGroup = new bool[10];
	public ControlGroupTracker(ForegroundObject Parent) {
		this.Parent = Parent;
		for ( int i = 0; i < 10; i++) controlGroup[i] = false;
	}

	public bool this[int index] {
		get {
			bool bools = controlGroup[index];
			return bools;
		}
	}
	public void Set( int index, bool value, bool ShouldAddRemoveFromList = true ) {
		try {
            int i;
			// Any negative index clears every flag, but it leaves the player's lists unchanged.
			if ( index < 0 ) {
				for ( i = 0; i < 10; i++) controlGroup[i] = false;
				return;
			}
			// In case it's already set, don't update the list twice
			if ( controlGroup[index] == value ) return;

			controlGroup[index] = value;

			// Always add/remove to/from player's control groups ;
			List<ForegroundObject> List = Parent.UnitData.Player.HumanControlGroups[index];
			// The Contains checks keep the unit from being listed twice or removed when it is
			// absent.
			if ( controlGroup[index] ) {
				if ( !List.Contains( Parent ) ) List.Add( Parent );
			} else {
				if ( List.Contains( Parent ) ) List.Remove( Parent );
			}
		} catch {
			// Any failure, such as an index of 10 or more, is rethrown as a plain Exception that
			// names only the index.
			throw new Exception ("Could not set control group " + index);
		}
	}
}

#region Multiplayer related stuff

#region Loading
	public class LoadedForegroundObjectData {
		public void ClearHeapReferences() {
			if ( this.LoadedUnitCommands != null ) {
				// Each command slot is nulled before the array itself is dropped.
				for ( int i = 0; i < this.LoadedUnitCommands.Length; i++) this.LoadedUnitCommands[i] = null;
				this.LoadedUnitCommands = null;
			}

			LoadedTractorBeamObjects = null;
			LoadedTransportObjects = null;
			LoadedPlanet = null;
			LoadingState_ShipAttachmentPointToFGObjectMappings = null;
		}
		/// <summary>
		/// -1 in these number fields means no object was loaded.
		/// </summary>
		public int LoadedObjectToKillNumber = -1;
		public int LoadedObjectToAssistNumber = -1;
		public int LoadedGuardingObjectNumber = -1;
		public bool LoadedGuardingIsObjectCoordinator = false;
		public int LoadedObjectToTransportNumber = -1;
		public int[] LoadedTractorBeamObjects = null;
		public UnitCommand[] LoadedUnitCommands = null;
		public int[] LoadedTransportObjects = null;
		public Planet LoadedPlanet = null;
		public int LoadedTargetOfGalaxyWideChaseFGObjectNumber = -1;
		public int[] LoadingState_ShipAttachmentPointToFGObjectMappings = null;
	}
#endregion Loading

#endregion Multiplayer related stuff
}
