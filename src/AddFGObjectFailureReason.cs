/// <summary>
/// Reasons an attempt to add a game object can fail. None comes first with the value 0, so a
/// default value names no failure reason. Each other member names one distinct refusal, such as a
/// collision, a missing parent ship for a module, or too little energy or ship cap.
/// </summary>
public enum AddFGObjectFailureReason
{
	None,
	PlanetRemovedFromGame,
	FGObjectNumberAlreadyInUse,
	RequiresDisabledExpansion,
	TriedToPlaceCommandStationWhenOneAlreadyPresent,
	NotAllowedToPlaceAdditionalWarpGateAfterGameStart,
	CannotPlaceWhenNotControllingPlayer,
	NoNearbyEnergyCapsule,
	NoParentShipForModule,
	UnitDataWasNull,
	TriedToPlaceCommandStationOnNonPlanet,
	InsufficientEnergyOrShipCap,
	CollisionWithExistingUnit,
	CannotPlaceWhenNotOnSameTeamAsController,
	TriedToPlaceMoreHarvestersThanResourceSpots,
	TooFarFromPlanetCenter,
	AnExoShieldWithNothingToProtect,
	AnExoShieldTryingToProtectSomethingThatAlreadyHasAnExoShield,
	CouldNotFindThingMustBeBuiltOn,
	CollidedWithWormhole,
	TriedToPlaceHarvesterTooFarFromResourceSpot,
	TriedToPlaceHarvesterTooCloseToGuardPost,
	TriedToPlaceHarvesterOnAlreadyHarvestedSpot,
	TriedToPlaceNonHarvesterTooCloseToResourceSpot,
	InsufficientShipCap,
	DisabledShipType,
	LockedShipType
}
