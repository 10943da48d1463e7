/*
 * Restores a foreground object from a saved state string and keeps its position consistent with
 * force fields as it moves. ReadStateString splits the string on '|', reads a two-digit numeric
 * prefix from each field, and applies the rest of the field to this object, converting values from
 * older FgVersion formats. References to other objects are kept as numbers in
 * OnlyForDuringLoadingData rather than resolved here. SetPosition, which the LocationCenter setter
 * calls, clamps coordinates, pushes this object out of enemy strong force fields, and lets its own
 * field push enemies away. It also moves tractor-beamed objects and the beam point by the same
 * offset. The remaining members are smaller helpers: a sync hash, display bounds, collision
 * centre, a cached rotation, strength with contained units, free-roam gating and anger stamps.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundObject //this is the non-sim update file
{

    /// <summary>
    /// NonSim and Sim, but should only be called at load
    /// </summary>
    public bool ReadStateString(string StateString, int FgVersion)
    {
        // An empty string is rejected before any parsing and loads nothing; the false result
        // reports that no object was restored from it.
        if (StateString == "")
            return false; //most common case
        else
        {
            // Strings below version 1 use an entirely separate older reader; every later version
            // goes through the prefix parser below.
            if (FgVersion < 1)
            {
                //old path
                return ReadStateStringOld(StateString);
            }
            else
            {
                // A fresh holder is created on every versioned load, so numbers left from any
                // earlier load of this object do not carry over.
                OnlyForDuringLoadingData = new LoadedForegroundObjectData();
                //want to read new values as we go, in case there's an error!
                bool SpecialSituationExitCode = false;
                //updated path
                string[] StringArray = StateString.Split('|');
                // Field and FieldArray are declared outside the loop so the catch block can report
                // the remainder of the field that failed.
                string Field = "";
                string[] FieldArray = null;
                // Holds the object type from field 00. The upgrade and removal checks may rewrite
                // it by ref before the object is initialised.
                ForegroundObjectType AssignMeType = ForegroundObjectType.None;
                foreach (string FieldStringToParse in StringArray)
                {
                    try
                    {

                        // Pieces shorter than two characters, such as the empty piece produced by
                        // a trailing '|', are skipped silently.
                        if (FieldStringToParse.Length < 2)
                            continue;

                        // The prefix is always the first two characters and the value is
                        // everything after them. For example, "2850" gives prefix 28 and Field
                        // "50", and "0712:3:4" gives prefix 7 and Field "12:3:4".
                        string PrefixString = FieldStringToParse.Substring(0, 2);
                        Field = FieldStringToParse.Substring(2);
                        FieldArray = null;

                        //parse all numbers that are going to be here ASAP, so that we can error out quickly if it's nonsense
                        int Prefix;
                        // A prefix that does not parse as an integer throws at once. The catch
                        // below wraps that exception, so the whole load fails instead of skipping
                        // the field.
                        if (!Int32.TryParse(PrefixString, out Prefix))
                        {
                            throw new Exception("Non-numeric prefix '" + PrefixString + "'");
                        }

                        switch (Prefix)
                        {
                            // Field 00 has seven ':'-separated values: object number, requested
                            // type, player, planet, stored type, starting health and the creation
                            // game second. A negative planet number means the object is not
                            // attached to a planet.
                            case 0:
                                FieldArray = Field.Split(':');
                                FGObjectNumber = Convert.ToInt32(FieldArray[0]);
                                int TypeRequested = Convert.ToInt32(FieldArray[1]);
                                int PlayerNumber = Convert.ToInt32(FieldArray[2]);
                                int PlanetNumber = Convert.ToInt32(FieldArray[3]);
                                // The planet number indexes Game.Instance.planets directly, so it
                                // must be a valid index whenever it is zero or positive.
                                OnlyForDuringLoadingData.LoadedPlanet = PlanetNumber >= 0 ? Game.Instance.planets[PlanetNumber] : null;
                                AssignMeType = (ForegroundObjectType)Convert.ToInt32(FieldArray[4]);
                                int StartingHealth = Convert.ToInt32(FieldArray[5]);
                                // The three upgrade checks run in a chain, and each runs only if
                                // the previous one returned false. A true result stays in
                                // SpecialSituationExitCode, and field 04 later uses it to restore
                                // full health instead of the stored value.
                                ExistedSinceGameSecond = Convert.ToInt32(FieldArray[6]);

                                //First, the AI upgrades!
                                SpecialSituationExitCode = this.CheckAIUpgradeOnLoad(OnlyForDuringLoadingData.LoadedPlanet, ref AssignMeType, StartingHealth);
                                // Only reached when the AI upgrade check did not fire.
                                if (!SpecialSituationExitCode)
                                    SpecialSituationExitCode = this.CheckNonAIUpgradeOnLoad(OnlyForDuringLoadingData.LoadedPlanet, ref AssignMeType, StartingHealth);
                                // Module upgrades get no planet argument and are tried last in the
                                // chain.
                                if (!SpecialSituationExitCode)
                                    SpecialSituationExitCode = this.CheckModuleUpgradeOnLoad(ref AssignMeType, StartingHealth);

                                // The removal checks run only when no upgrade fired. Either one
                                // returning true makes the whole method return false, so the
                                // object is not loaded, even though fields already read have been
                                // applied.
                                if (!SpecialSituationExitCode)
                                {
                                    //Then, after that wasn't triggered, the auto-removal of out of date FGs!
#pragma warning disable 162
                                    if (this.CheckAIRemoveUnusedFGTypeOnLoad(OnlyForDuringLoadingData.LoadedPlanet, ref AssignMeType, StartingHealth, FgVersion))
                                        return false; //don't load this unit at all

                                    // Non-AI removal is tried only after the AI removal check
                                    // returned false.
                                    if (this.CheckNonAIRemoveUnusedFGTypeOnLoad(OnlyForDuringLoadingData.LoadedPlanet, ref AssignMeType, StartingHealth))
                                        return false; //don't load this unit at all
#pragma warning restore 162
                                }

                                // If the type is None after the upgrade and removal checks may
                                // have rewritten it, nothing is initialised and the load returns
                                // false.
                                if (AssignMeType == ForegroundObjectType.None)
                                    return false;

                                // This call receives the possibly rewritten type. The cases below
                                // that read UnitData see the state it sets up only if the 00 field
                                // appears before them in the string.
                                this.InitializeDependentVariables(TypeRequested, PlayerNumber, StartingHealth, AssignMeType);

                                //You know, it's a breaking change, but why don't we update this now.
                                if (FgVersion < 2)
                                {
                                    // For strings below version 2, the stored location is moved by
                                    // SpriteHalfWidth and SpriteHalfHeight of the sprite. Writing
                                    // locationCenter directly skips SetPosition, so no clamping or
                                    // force-field push happens here.
                                    locationCenter.X += UnitData.Immutable.Animator.Image.SpriteHalfWidth;
                                    locationCenter.Y += UnitData.Immutable.Animator.Image.SpriteHalfHeight;
                                }

                                // For strings below version 5, unit types flagged
                                // BeginsAsPlanetaryRoamer get the roaming behaviour. Field 20, if
                                // it appears later in the string, can overwrite this.
                                if (FgVersion < 5)
                                {
                                    // Types without the flag keep whatever AIBehaviorType they
                                    // already had.
                                    if (UnitData.Immutable.BeginsAsPlanetaryRoamer)
                                        AIBehaviorType = AIBehaviorType.PlantaryRoamer;
                                }

                                // Assigning through LocationCenter goes through SetPosition, so
                                // the replacement point is clamped and checked against force
                                // fields like any other move.
                                if (OnlyForDuringLoadingData.LoadedPlanet != null && Mat.IsPointEmpty(this.LocationCenter))
                                {
                                    //planet-attached objects that were orbital objects would ahve this set to Default, and should therefore be repaired
                                    this.LocationCenter = Mat.DefaultNonEmptyPoint;
                                }
                                break;
                            // Only the guarded object's number is kept here; the object itself is
                            // not looked up during parsing.
                            case 1:
                                OnlyForDuringLoadingData.LoadedGuardingObjectNumber = Convert.ToInt32(Field);
                                break;
                            case 2:
                                // Field 02 has two ':'-separated values: cloaking-none seconds and
                                // cloaking recharge seconds.
                                FieldArray = Field.Split(':');
                                if (FgVersion >= 4)
                                {
                                    // From version 4 on, both values are stored in their final
                                    // unit and are read unchanged.
                                    CloakingNoneSeconds = Convert.ToInt32(FieldArray[0]);
                                    CloakingRechargeSeconds = Convert.ToInt32(FieldArray[1]);
                                }
                                else
                                {
                                    // Older values are divided by 20 using integer division. For
                                    // example, 400 becomes 20, and 39 becomes 1 because the
                                    // remainder is dropped.
                                    CloakingNoneSeconds = Convert.ToInt32(FieldArray[0]) / 20;
                                    //cloking shutdown turns into rechaerge seconds now too, with 20 rechargeseconds in 1 tick
                                    CloakingRechargeSeconds = Convert.ToInt32(FieldArray[1]) / 20;
                                }
                                break;
                            case 3:
                                // Going through the RotationRadiansSim setter also refreshes the
                                // cached degree value.
                                RotationRadiansSim = FInt.Create(Convert.ToInt64(Field), false);
                                break;
                            case 4:
                                // SpecialSituationExitCode is only true here if an upgrade fired
                                // while field 00 was read, which relies on 00 coming before 04.
                                if (SpecialSituationExitCode)//kind of hacky but allows for overruling a unit type change taking into account what the health would have been without the change
                                    SetHealth(UnitData.MaxHealth, false, false, false, null);
                                else
                                {
                                    // The stored health is read only when no upgrade fired.
                                    int stringHealth = Convert.ToInt32(Field);
                                    // Only applies when the string is older than the version
                                    // written now and the type turns into another type at full
                                    // health. In that case the stored number is divided by 100.
                                    // For example, 5050 becomes 50, and 60 becomes 0 and is then
                                    // raised to 1.
                                    if(FgVersion < FgVersionToWrite && UnitData.Immutable.BecomesAtFullHealth != ForegroundObjectType.None)
                                    {
                                        stringHealth /= 100; //convert back to an unmodded value
                                        if (stringHealth < 1)
                                            stringHealth = 1; //can't have 0 health
                                    }
                                    // All three false flags and the null argument are passed both
                                    // when restoring full health and when setting stored health.
                                    SetHealth(stringHealth, false, false, false, null);
                                }
                                // Whichever health path ran, a result of zero or less flags the
                                // object as scrapped on load rather than rejecting the load.
                                if (Health <= 0)
                                    WasScrapped = ScrappedType.ZeroHealthOnLoad;
                                break;
                            case 5:
                                // The same divide-by-20 conversion as field 02 applies below
                                // version 4.
                                if (FgVersion >= 4)
                                    AttackRechargeSeconds = Convert.ToInt32(Field);
                                else
                                    AttackRechargeSeconds = Convert.ToInt32(Field) / 20;//cloking shutdown turns into rechaerge seconds now too, with 20 rechargeseconds in 1 tick;
                                // The full recharge value is set from the loaded remainder, so the
                                // object starts as though the current recharge were a full one.
                                FullAttackRechargeSeconds = AttackRechargeSeconds;
                                // For strings below version 7, an object that is still recharging
                                // its attack and whose type has an ability recharge time gets that
                                // full ability recharge time.
                                if (FgVersion < 7)
                                {
                                    //anything that previously would have showed as "recharing" for firing tank turrets and similar, should now show as such
                                    if(AttackRechargeSeconds > 0 && UnitData.Immutable.AbilityRechargeSeconds > 0)
                                        AbilityRechargeSeconds = UnitData.Immutable.AbilityRechargeSeconds;
                                }
                                break;
                            case 6:
                                // Flag fields such as this one carry no value; the prefix being
                                // present is enough to set the flag.
                                IsSelfBuilding = true;
                                break;
                            case 7:
                                // Strings below version 6 store only a resource amount. It is
                                // loaded with InternalBuildPoints reset to 0.
                                if (FgVersion < 6)
                                {
                                    FInt UnclampedNextBuildResourcesToUse = FInt.Create(Convert.ToInt64(Field), false);
                                    SetStoredBuildResources(UnclampedNextBuildResourcesToUse, false);
                                    InternalBuildPoints = 0;
                                }
                                else
                                {
                                    // From version 6 on, the field is "points:a:b". The two
                                    // resource values are added together before being stored, so
                                    // they are not kept apart.
                                    FieldArray = Field.Split(':');
                                    InternalBuildPoints = Convert.ToInt32(FieldArray[0]);
                                    SetStoredBuildResources(FInt.Create(Convert.ToInt64(FieldArray[1]), false) + FInt.Create(Convert.ToInt64(FieldArray[2]), false), false);
                                }
                                break;
                            case 8:
                                // Only the numeric type is stored; it is cast to
                                // ForegroundObjectType without a range check.
                                NextBuildType = (ForegroundObjectType)Convert.ToInt32(Field);
                                break;
                            case 9:
                                // The field's presence turns the buy queue off; its absence leaves
                                // the current value unchanged.
                                IsBuyQueueEnabled = false;
                                break;
                            case 10:
                                FieldArray = Field.Split(':');
                                // The queue is replaced rather than appended to. Entries for which
                                // ReadCommaString returns null are dropped, so the queue can end
                                // up shorter than the list.
                                BuyQueue = new List<BuyQueueItem>();
                                foreach (string BuyQueueItemString in FieldArray)
                                {
                                    BuyQueueItem NewItem = BuyQueueItem.ReadCommaString(this, BuyQueueItemString);
                                    if (NewItem != null)
                                        BuyQueue.Add(NewItem);
                                }
                                break;
                            // Field 11 is a ':'-separated list of control group numbers.
                            case 11:
                                FieldArray = Field.Split(':');
                                //ship modules don't get control groups here; we can ignore them when we see them
                                if (FieldArray.Length > 0 && UnitData.Immutable.ShipType != ShipType.ShipModule)
                                {
                                    //only initialize if there's going to be some behavior on it
                                    if (ControlGroup == null)
                                        ControlGroup = new ControlGroupTracker(this);
                                    // Each number is passed to ControlGroup.Set with both flags
                                    // true.
                                    for (int i = 0; i < FieldArray.Length; i++)
                                        ControlGroup.Set(Convert.ToInt32(FieldArray[i]), true, true);
                                }
                                break;
                            case 12:
                                // The field's presence turns buy-queue looping on.
                                IsBuyQueueLooping = true;
                                break;
                            case 13:
                                FieldArray = Field.Split(':');
                                // Field 13 is an "x:y" pair for the gather point.
                                GatherPoint = ZenmevelPoint.Create(Convert.ToInt32(FieldArray[0]), Convert.ToInt32(FieldArray[1]));
                                break;
                            case 14:
                                // Fields 14 and 15 store object numbers, not objects.
                                OnlyForDuringLoadingData.LoadedObjectToKillNumber = Convert.ToInt32(Field);
                                break;
                            case 15:
                                OnlyForDuringLoadingData.LoadedObjectToAssistNumber = Convert.ToInt32(Field);
                                break;
                            case 16:
                                FieldArray = Field.Split(':');
                                // The array is sized to the number of ':'-separated entries, and
                                // each entry must parse as an integer.
                                OnlyForDuringLoadingData.LoadedTractorBeamObjects = new int[FieldArray.Length];
                                for (int i = 0; i < FieldArray.Length; i++)
                                    OnlyForDuringLoadingData.LoadedTractorBeamObjects[i] = Convert.ToInt32(FieldArray[i]);
                                break;
                            case 17:
                                // Fields 17 and 18 store game-second timestamps, read unchanged.
                                LastShotFiredGameSecond = Convert.ToInt32(Field);
                                break;
                            case 18:
                                LastAngeredGameSecond = Convert.ToInt32(Field);
                                break;
                            case 19:
                                FieldArray = Field.Split(':');
                                ZenmevelPoint TempDestPoint = ZenmevelPoint.Create(Convert.ToInt32(FieldArray[0]), Convert.ToInt32(FieldArray[1]));
                                //don't swap this to the other version, as we don't need to do free roam checks on load
                                SetDestinationInner(TempDestPoint, false);
                                // Marking the destination as checked keeps
                                // CalculateForAggregateHash from also adding this object's number
                                // for it.
                                HasCheckedDestination = true;
                                break;
                            case 20:
                                // An empty value is valid and means SpecialForces, so only a
                                // present number selects another behaviour.
                                if (Field.Length > 0)
                                    AIBehaviorType = (AIBehaviorType)Convert.ToInt32(Field);
                                else
                                    AIBehaviorType = AIBehaviorType.SpecialForces;
                                break;
                            case 21:
                                IsDestinationAIBlocking = true;
                                break;
                            case 22:
                                // The stored engine damage is read as a single integer.
                                EngineDamage = Convert.ToInt32(Field);
                                break;
                            case 23:
                                IsSettledAtLocation = true;
                                break;
                            case 24:
                                IsAttackMoving = true;
                                break;
                            case 25:
                                // Fields 21 and 23 to 25 are flag fields; only their presence
                                // matters.
                                IsDestinationSetByPlayer = true;
                                break;
                            case 26:
                                FieldArray = Field.Split(':');
                                // Field 26 sets only the focal point. Field 33 sets the same point
                                // but also sets the waiting and free-roaming state.
                                FocalPoint = ZenmevelPoint.Create(Convert.ToInt32(FieldArray[0]), Convert.ToInt32(FieldArray[1]));
                                break;
                            case 27:
                                FieldArray = Field.Split(':');
                                if (FieldArray.Length > 0)
                                {
                                    // Each ':'-separated entry is turned into a UnitCommand by
                                    // CreateFromStateString, in the order stored.
                                    OnlyForDuringLoadingData.LoadedUnitCommands = new UnitCommand[FieldArray.Length];
                                    for (int i = 0; i < FieldArray.Length; i++)
                                    {
                                        OnlyForDuringLoadingData.LoadedUnitCommands[i] = UnitCommand.CreateFromStateString(FieldArray[i]);
                                    }
                                }
                                break;
                            case 28:
                                // The same divide-by-20 conversion as field 02 applies below
                                // version 4.
                                if(FgVersion >= 4)
                                    ParalysisSeconds = Convert.ToInt32(Field);
                                else
                                    ParalysisSeconds = Convert.ToInt32(Field) / 20;//cloking shutdown turns into rechaerge seconds now too, with 20 rechargeseconds in 1 tick
                                break;
                            case 29:
                                // A value without ':' is the single boostable speed, and the
                                // non-boostable speed is set to 0.
                                if (Field.IndexOf(":") < 0)
                                {
                                    SlowestBoostableGroupMoveSpeed = Convert.ToInt32(Field);
                                    SlowestNonBoostableGroupMoveSpeed = 0;
                                }
                                else
                                {
                                    // A value with ':' holds "boostable:nonBoostable".
                                    FieldArray = Field.Split(':');
                                    if (FieldArray.Length > 0)
                                    {
                                        SlowestBoostableGroupMoveSpeed = Convert.ToInt32(FieldArray[0]);
                                        SlowestNonBoostableGroupMoveSpeed = Convert.ToInt32(FieldArray[1]);
                                        // For example, "40:5" loads as 40 and 0, while "40:8"
                                        // keeps 8.
                                        if (SlowestNonBoostableGroupMoveSpeed < 6) //heuristic
                                            SlowestNonBoostableGroupMoveSpeed = 0; //due to noise and calculation issues, the above value basically ends up being whatever the last calculation was, so we should strip it on load since we can't calculate it anyhow
                                    }
                                }
                                break;
                            case 30:
                                // This goes through SetIsFreeRoaming, so a launching missile can
                                // still refuse to start free roaming when the galaxy setting
                                // prevents it.
                                SetIsFreeRoaming(true);
                                //not going to do bonus refresh events for auto repair/rearm/refuel on load, because we can't tell a good time to do it
                                break;
                            case 31:
                                FieldArray = Field.Split(':');
                                // The transport list is kept as object numbers, with the same
                                // layout as field 16.
                                OnlyForDuringLoadingData.LoadedTransportObjects = new int[FieldArray.Length];
                                for (int i = 0; i < FieldArray.Length; i++)
                                    OnlyForDuringLoadingData.LoadedTransportObjects[i] = Convert.ToInt32(FieldArray[i]);
                                break;
                            case 32:
                                OnlyForDuringLoadingData.LoadedObjectToTransportNumber = Convert.ToInt32(Field);
                                break;
                            case 33:
                                FieldArray = Field.Split(':');
                                // The same "x:y" layout as field 26.
                                FocalPoint = ZenmevelPoint.Create(Convert.ToInt32(FieldArray[0]), Convert.ToInt32(FieldArray[1]));
                                IsWaitingAtFocalPoint = true;
                                // This goes through SetIsFreeRoaming, which can still refuse, just
                                // as for field 30.
                                SetIsFreeRoaming(true);
                                break;
                            case 34:
                                NextBuildFGObjectNumber = Convert.ToInt32(Field);
                                break;
                            case 35:
                                // Goes through SetPreferredTargetType instead of assigning a field
                                // directly.
                                this.SetPreferredTargetType((ForegroundObjectType)Convert.ToInt32(Field));
                                break;
                            case 36:
                                // The stored number is cast to ActionStatus without a range check.
                                ActionStatus = (ActionStatus)Convert.ToInt32(Field);
                                break;
                            case 37:
                                ToBeRegeneratedOnAnotherPlanet = true;
                                break;
                            case 38:
                                // Fields 38 and 39 hold single integers, read unchanged.
                                LastPerPlanetTimerStarted = Convert.ToInt32(Field);
                                break;
                            case 39:
                                InvisibilityCloakFailCount = Convert.ToInt32(Field);
                                break;
                            case 40:
                                FieldArray = Field.Split(':');
                                // Field 40 is an "x:y" formation offset.
                                FormationOffsetX = Convert.ToInt32(FieldArray[0]);
                                FormationOffsetY = Convert.ToInt32(FieldArray[1]);
                                break;
                            case 41:
                                //removed
                                break;
                            // Field 42 is skipped for types without attachment points. Otherwise
                            // it lists one module number per attachment point, with
                            // SERIALIZED_NULL marking an empty point.
                            case 42:
                                if (UnitData.Immutable.ShipAttachmentPoints != null && UnitData.Immutable.ShipAttachmentPoints.Length > 0)
                                {
                                    FieldArray = Field.Split(':');
                                    // The mapping array and the Modules array are allocated
                                    // together, sized to the attachment point count, and only if
                                    // the mapping has not been created yet.
                                    if (OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings == null)
                                    {
                                        OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings = new int[UnitData.Immutable.ShipAttachmentPoints.Length];
                                        Modules = new ForegroundObject[UnitData.Immutable.ShipAttachmentPoints.Length];
                                    }
                                    // Every slot is reset to -1 before the list is read, so a
                                    // point that is not listed, or listed as SERIALIZED_NULL,
                                    // keeps -1.
                                    for (int i = 0; i < UnitData.Immutable.ShipAttachmentPoints.Length; i++)
                                        OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings[i] = -1;
                                    for (int i = 0; i < FieldArray.Length; i++)
                                    {
                                        // For example, "7:" + SERIALIZED_NULL + ":9" maps point 0
                                        // to 7, leaves point 1 at -1, and maps point 2 to 9.
                                        if (FieldArray[i] != SERIALIZED_NULL)
                                        {
                                            // The game-wide map is keyed by the module's number
                                            // and holds this object's FGObjectNumber, which field
                                            // 00 must already have set.
                                            OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings[i] = Convert.ToInt32(FieldArray[i]);
                                            //requires just the FG number, because this is only used client side, which means that the modules aren't yet hooked up
                                            Game.Instance.ClientReceivingData_tempParentToModuleFGNumberMappings[OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings[i]] = FGObjectNumber;
                                        }
                                    }
                                }
                                break;
                            case 43:
                                // Field 43 is skipped for types without attachment points, like
                                // field 42.
                                if (UnitData.Immutable.ShipAttachmentPoints != null && UnitData.Immutable.ShipAttachmentPoints.Length > 0)
                                {
                                    FieldArray = Field.Split(':');
                                    // The array is sized to the attachment point count and
                                    // allocated only once. Each listed entry overwrites the slot
                                    // at its position.
                                    if (LastModuleTypeToAttachmentPointMappings == null)
                                        LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[UnitData.Immutable.ShipAttachmentPoints.Length];
                                    for (int i = 0; i < FieldArray.Length; i++)
                                        LastModuleTypeToAttachmentPointMappings[i] = (ForegroundObjectType)Convert.ToInt32(FieldArray[i]);
                                }
                                break;
                            case 44:
                                // The field's presence sets the unloading flag.
                                Unloading = true;
                                break;
                            case 45:
                                LastTransportUnloadGameSecond = Convert.ToInt32(Field);
                                break;
                            case 46:
                                // Kept in the loading holder next to the guarded object number
                                // from field 01.
                                OnlyForDuringLoadingData.LoadedGuardingIsObjectCoordinator = true;
                                break;
                            case 47:
                                SubroutineType = (AISubroutineType)Convert.ToInt32(Field);
                                break;
                            case 48:
                                // The mission list is replaced, and one description is built from
                                // each ':'-separated entry.
                                SubroutineMissions = new List<AISubroutineMissionDescription>();
                                FieldArray = Field.Split(':');
                                foreach (string MissionString in FieldArray)
                                    SubroutineMissions.Add(new AISubroutineMissionDescription(MissionString));
                                break;
                            case 49:
                                SubroutineMaturityExperiencePoints = Convert.ToInt32(Field);
                                break;
                            case 50:
                                FieldArray = Field.Split(':');
                                // The list is replaced. Empty entries are skipped, so a blank
                                // value gives an empty list instead of an exception.
                                BarracksContainedUnits = new List<ForegroundObjectType>();
                                for (int i = 0; i < FieldArray.Length; i++)
                                {
                                    string IndividualUnitTypeString = FieldArray[i];
                                    if (IndividualUnitTypeString == "")
                                        continue;
                                    ForegroundObjectType IndividualUnitType = (ForegroundObjectType)Convert.ToInt32(IndividualUnitTypeString);
                                    BarracksContainedUnits.Add(IndividualUnitType);
                                }
                                break;
                            case 51:
                                LastDamagedByMineGameSecond = Convert.ToInt32(Field);
                                break;
                            case 52:
                                FieldArray = Field.Split(':');
                                // Entries have the form "type,count" and are separated by ':';
                                // empty entries are skipped. For example, "12,3:15,1" queues three
                                // units of type 12 and one of type 15.
                                TransportUnloadQueue = new List<TransportUnloadQueueItem>();
                                for (int i = 0; i < FieldArray.Length; i++)
                                {
                                    string IndividualFieldString = FieldArray[i];
                                    if (IndividualFieldString == "")
                                        continue;
                                    string[] SubFieldArray = IndividualFieldString.Split(',');
                                    ForegroundObjectType TypeToTransport = (ForegroundObjectType)Convert.ToInt32(SubFieldArray[0]);
                                    int Count = Convert.ToInt32(SubFieldArray[1]);
                                    TransportUnloadQueue.Add(new TransportUnloadQueueItem(TypeToTransport, Count));
                                }
                                break;
                            case 53:
                                // Only the chased object's number is kept; the object is not
                                // looked up here.
                                OnlyForDuringLoadingData.LoadedTargetOfGalaxyWideChaseFGObjectNumber = Convert.ToInt32(Field);
                                break;
                            case 54:
                                // From field 54 on, single values are read unchanged, with no
                                // version conversion.
                                AbilityRechargeSeconds = Convert.ToInt32(Field);
                                break;
                            case 55:
                                LastDamagedGameSecond = Convert.ToInt32(Field);
                                break;
                            case 56:
                                // Stored armor damage is read as a single integer.
                                ArmorDamage = Convert.ToInt32(Field);
                                break;
                            case 57:
                                // Fields 57 and 58 are flag fields.
                                IsAutoExploring = true;
                                break;
                            case 58:
                                IsDestinationLockedInForAttackRun = true;
                                break;
                            case 59:
                                // The array is sized to the current player count. Extra stored
                                // entries are ignored, and players without an entry keep 0. For
                                // example, "5:6:7" with two players gives [5, 6].
                                PlayerReclamationAmounts = new int[Game.Instance.players.Length];
                                FieldArray = Field.Split(':');
                                for (int i = 0; i < FieldArray.Length && i < PlayerReclamationAmounts.Length; i++)
                                    PlayerReclamationAmounts[i] = Convert.ToInt32(FieldArray[i]);
                                break;
                            case 60:
                                // The same sizing and truncation rules as field 59.
                                PlayerReprocessingAmounts = new int[Game.Instance.players.Length];
                                FieldArray = Field.Split(':');
                                for (int i = 0; i < FieldArray.Length && i < PlayerReprocessingAmounts.Length; i++)
                                    PlayerReprocessingAmounts[i] = Convert.ToInt32(FieldArray[i]);
                                break;
                            case 61:
                                // The same sizing and truncation rules as field 59.
                                PlayerOverloadingAmounts = new int[Game.Instance.players.Length];
                                FieldArray = Field.Split(':');
                                for (int i = 0; i < FieldArray.Length && i < PlayerOverloadingAmounts.Length; i++)
                                    PlayerOverloadingAmounts[i] = Convert.ToInt32(FieldArray[i]);
                                break;
                            case 62:
                                // Fields 62 and 63 hold single integers, read unchanged.
                                BeenFreeThreatSinceGameSecond = Convert.ToInt32(Field);
                                break;
                            case 63:
                                CarrierOnly_PartialDamageDone = Convert.ToInt32(Field);
                                break;
                            case 64:
                                // The flags value is cast from its stored integer, so all bits are
                                // restored at once.
                                Flags = (ForegroundObjectFlags)Convert.ToInt32(Field);
                                break;
                            default:
                                // A numeric prefix that no case handles also fails the whole load
                                // through the catch below.
                                throw new Exception("Unknown prefix '" + PrefixString + "'");
                        }
                    }
                    catch (Exception e)
                    {

                        // Any failure is rethrown with the raw field text, the text after its
                        // prefix, and the original exception. Fields before it have already
                        // changed this object.
                        throw new Exception(FieldStringToParse
                +"\n" + Field + "\n" + e.ToString());
                    }

                }

                // Runs after every field has been read, so it sees the final type data.
                if (UnitData.MoveSpeed <= 0)
                    //other mobiles should be allowed to flock towards this immediately on load
                    IsSettledAtLocation = true;

                // The force field is switched on only for types that create one or have an
                // exo-shield, and only if the object is not self-building and is not suppressed by
                // cloaking.
                if ((UnitData.Immutable.CreatesForceField || UnitData.Immutable.ExoShieldShipType != ShipType.None)
                    && !IsSelfBuilding && !this.GetEffectiveIsForcefieldSuppressedByCloak())
                    SetIsForceFieldOn(true);

                // Only planet-attached objects can mark a home planet.
                if (OnlyForDuringLoadingData.LoadedPlanet != null)
                {
                    //you know, this is a hack, but it really shouldn't matter
                    if (UnitData.Immutable.IsAIHomeCommandStation || UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
                    {
                        // The planet records this object's owner as its home player and is flagged
                        // as originally a home planet.
                        OnlyForDuringLoadingData.LoadedPlanet.PlayerHomePlanet = UnitData.PlayerNumber;
                        OnlyForDuringLoadingData.LoadedPlanet.WasOriginallyHomePlanet = true;
                    }
                }

                // This runs after the stationary rule above, so a stationary AI object ends up
                // unsettled unless its type sets AbsolutelyShouldNotMoveOnLoad.
                if (UnitData.Player.Type == PlayerType.AI && !UnitData.Immutable.AbsolutelyShouldNotMoveOnLoad)
                    IsSettledAtLocation = false; //just flying through the air is boring.  this fixes that up for now.  may have some cpu cost, but we can look at that later

                // True means the object was loaded. The false paths above mean an empty string or
                // a unit that was dropped.
                return true;
            }
        }
    }

    /// <summary>
    /// Returns UnitData.FinalMetalProduction with no per-object adjustment added here.
    /// </summary>
    public int GetEffectiveMetalProduction()
    {
        return UnitData.FinalMetalProduction;
    }

    /// <summary>
    /// Adds this object's position, target and destination to the game's aggregate ship hash.
    /// </summary>
    public void CalculateForAggregateHash()
    {
        // X and Y are added together before hashing, so positions (3,5) and (5,3) contribute the
        // same value.
        Game.Instance.AddToAggregateShipHash(
            locationCenter.X +
            locationCenter.Y
            );
        // The target adds its object number, and only when one is set.
        if (ObjectToKill != null)
            Game.Instance.AddToAggregateShipHash(ObjectToKill.FGObjectNumber);
        // A destination of exactly (0,0) is treated as unset and adds nothing.
        if (DestinationPoint.X != 0 || DestinationPoint.Y != 0)
        {
            Game.Instance.AddToAggregateShipHash(
            DestinationPoint.X +
            DestinationPoint.Y
            );
            if (!HasCheckedDestination) //unit orders aren't set into busy-flux; we therefore want to know when we're waiting here
                 Game.Instance.AddToAggregateShipHash(this.FGObjectNumber);
        }
    }

    /// <summary>
    /// Computes the area this object covers for display.
    /// </summary>
    public ZenmevelRectangle CalculateDisplayBounds()
    {
        // Force-field objects use a square around the field. For example, radius 300 at
        // (1000,1000) gives x 700, y 700, width 600 and height 600.
        if (UnitData.Immutable.CreatesForceField)
        {
            int diameter = this.CurrentForceFieldRadius + this.CurrentForceFieldRadius;
            return ZenmevelRectangle.Create(this.LocationCenter.X - this.CurrentForceFieldRadius, this.LocationCenter.Y - this.CurrentForceFieldRadius, diameter, diameter);
        }
        // Other objects use the sprite rectangle centred on LocationCenter.
        IGameImage image = UnitData.Immutable.Animator.Image;
        return ZenmevelRectangle.Create(this.LocationCenter.X - image.SpriteHalfWidth, this.LocationCenter.Y - image.SpriteHalfHeight, image.SpriteWidth, image.SpriteHeight);
    }


    /// <summary>
    /// Moves the object to (X, Y). On the way it pushes the object out of enemy strong force
    /// fields, pushes enemy ships out of its own strong field, drags tractor-beamed objects along,
    /// and shifts the beam point.
    /// </summary>
    public void SetPosition(int X, int Y)
    {
        // Clamping to ±2,000,000,000 keeps coordinates about 147 million inside int range.
        if (X < -2000000000)
            X = -2000000000;
        if (X > 2000000000)
            X = 2000000000;
        if (Y < -2000000000)
            Y = -2000000000;
        if (Y > 2000000000)
            Y = 2000000000;

        // The old position is kept so that the offset applied to tractor-beamed objects and the
        // beam point is the full move, including any force-field push.
        int OldX = locationCenter.X;
        int OldY = locationCenter.Y;

        // Only an actual change of position clears the settled flag.
        if (locationCenter.X != X || locationCenter.Y != Y)
            IsSettledAtLocation = false;

        locationCenter.X = X; //failing to check this for Sim safety does cause repeated heaps of errors and exceptions!
        locationCenter.Y = Y;

        // The push out of enemy strong fields applies only to objects on a planet with a current
        // rollup that cannot pass through force fields and are not ship modules.
        if (CurrentPlanet != null &&
            !UnitData.Immutable.CanMoveThroughForcefields &&
            this.UnitData.Immutable.ShipType != ShipType.ShipModule && //modules should never be able to push things around
            CurrentRollup != null)
        {


            // Fields come from the rollup's enemy strong list, and fields that are switched off
            // are skipped in the loop.
            List<ForegroundObject> StrongForceFields = CurrentRollup.EnemyStrongForceFields;
            if (StrongForceFields.Count > 0)
            {
                ZenmevelPoint NewAttempt = locationCenter;

                // Count is the number of distinct field centres hit, DistanceFromCenter is the
                // largest push needed, and NewCenterAvg sums the centres for averaging.
                int Count = 0;
                int DistanceFromCenter = 0;
                ForegroundObject LastForceField = null;
                ForegroundObject FirstForceField = null;
                ZenmevelPoint NewCenterAvg = ZenmevelPoint.Create(0, 0);
                bool IsWrongLanding = false;
                // When the unit ends up within roughly 1000 of where it started, it is treated as
                // a "wrong landing". In that case the per-field push below runs for every
                // intersecting field, not just the first. If the averaged push still lands inside
                // a field, the unit is sent back to its start point (OldX, OldY).
                if(Mat.VeryBasicWrongRange(locationCenter, ZenmevelPoint.Create(OldX, OldY)) < 1000)
                {
                    IsWrongLanding = true;
                }

                foreach (ForegroundObject FF in StrongForceFields)
                {
                    if (!FF.IsForceFieldOn)
                        continue;
                    // Overlap means the centre gap is at most the unit radius plus the field
                    // radius. The fast approximate check rules fields out first, and the exact
                    // distance confirms a hit.
                    int DistanceBetween = (UnitData.Immutable.LoneUnitRadius + FF.CurrentForceFieldRadius);
                    int ApproxDistanceBetween = Mat.ApproxDistanceBetweenPointsFast(FF.locationCenter, NewAttempt, DistanceBetween);
                    if (ApproxDistanceBetween > DistanceBetween)
                        continue;

                    ApproxDistanceBetween = Mat.DistanceBetweenPoints(FF.LocationCenter, NewAttempt);
                    if (ApproxDistanceBetween > DistanceBetween)
                        continue; //this one doesn't intersect us, so no need to repair things

                    LastForceField = FF;
                    // The first field hit always counts. A later field counts only if its centre
                    // differs from the first field's centre.
                    if (FirstForceField == null)
                    {
                        FirstForceField = FF;
                        Count++;
                        NewCenterAvg.X += LastForceField.locationCenter.X;
                        NewCenterAvg.Y += LastForceField.locationCenter.Y;
                    }
                    if (LastForceField.locationCenter != FirstForceField.locationCenter)
                    {
                        Count++;
                        NewCenterAvg.X += LastForceField.locationCenter.X;
                        NewCenterAvg.Y += LastForceField.locationCenter.Y;
                    }

                    // For example, a field radius of 500, a gap of 400 and a unit radius of 50
                    // need a push of 150. Only the largest push found so far is kept.
                    int DistanceToPush = (FF.CurrentForceFieldRadius - ApproxDistanceBetween) + UnitData.Immutable.LoneUnitRadius;
                    if (DistanceFromCenter < DistanceToPush)
                        DistanceFromCenter = DistanceToPush; //only worst case applies

                    // With a single field, or on a wrong landing, the push is applied from the
                    // current location along the angle from the field centre to the current
                    // attempt. When Count reaches 2 the loop stops and the averaged push below
                    // takes over.
                    if (Count == 1 || IsWrongLanding)
                    {
                        if (Count > 1) break; //this is gonna be a situation we solve separately below

                        ZenmevelPoint NewDirectionSourcePoint = locationCenter;
                        FInt Angle = Mat.AngleBetweenPointsRadians(LastForceField.locationCenter, NewAttempt);
                        NewDirectionSourcePoint.Y += (DistanceFromCenter * Mat.Sin(Angle)).IntValue;
                        NewDirectionSourcePoint.X += (DistanceFromCenter * Mat.Cos(Angle)).IntValue;
                        NewAttempt = NewDirectionSourcePoint;
                    }
                }

                // Nothing is changed unless at least one field was hit.
                if (Count > 0)
                {
                    // With two or more distinct centres, the object is pushed by the largest
                    // needed distance, directly away from the average of the centres. For example,
                    // centres at (0,0) and (1000,0) average to (500,0).
                    if (Count > 1)
                    {
                        NewCenterAvg.X /= Count;
                        NewCenterAvg.Y /= Count;
                        FInt AngleOfNewCenter = Mat.AngleBetweenPointsRadians(NewCenterAvg, locationCenter);
                        // Cos is paired with X and Sin with Y here, the same as the
                        // single-field push above.
                        NewAttempt = ZenmevelPoint.Create(locationCenter.X + (DistanceFromCenter * Mat.Cos(AngleOfNewCenter)).IntValue, locationCenter.Y + (DistanceFromCenter * Mat.Sin(AngleOfNewCenter)).IntValue);
                        // On a wrong landing, if the averaged point still overlaps any active
                        // field, the object goes back to its starting position instead.
                        if (IsWrongLanding)
                        {
                            foreach (ForegroundObject Check in StrongForceFields)
                            {
                                if (!Check.IsForceFieldOn)
                                    continue;
                                int DistanceBetween = (UnitData.Immutable.LoneUnitRadius + Check.CurrentForceFieldRadius);
                                int ApproxDistanceBetween = Mat.ApproxDistanceBetweenPointsFast(Check.locationCenter, NewAttempt, DistanceBetween);
                                if (ApproxDistanceBetween > DistanceBetween)
                                    continue;

                                ApproxDistanceBetween = Mat.DistanceBetweenPoints(Check.locationCenter, NewAttempt);
                                if (ApproxDistanceBetween > DistanceBetween)
                                    continue; //this one doesn't intersect us, so no need to repair things

                                NewAttempt.X = OldX;
                                NewAttempt.Y = OldY;
                                break;
                            }
                        }
                    }

                    // Writing the field directly avoids calling SetPosition again.
                    locationCenter = NewAttempt;
                }

                // Types whose ExplosionsEqualsDeath is set die on touching any enemy strong field,
                // and the first field hit is recorded as the cause.
                if (FirstForceField != null && UnitData.Immutable.ExplosionsEqualsDeath)
                {
                    ObjectThatTriggeredAreaDamage = FirstForceField;
                    this.Die(DeathCause.ExplodedOnContactWithForcefield, FirstForceField); //interesting, but not important enough to showcase directly IMO
                }
            }
        }

        // Only an active, non-weak force field of this object pushes enemy mobiles out.
        if (this.UnitData.Immutable.CreatesForceField && this.IsForceFieldOn && !this.UnitData.Immutable.IsWeakForceField && CurrentRollup != null)
        {
            foreach (ForegroundObject EnemyShip in this.CurrentRollup.EnemyMobile)
            {
                // Enemies that cannot move, can pass through fields, or have a strong field of
                // their own are left where they are.
                if (EnemyShip.UnitData.MoveSpeed <= 0 || EnemyShip.UnitData.Immutable.CanMoveThroughForcefields)
                    continue; //stationary objects don't move away, since they aren't bothering us
                if (EnemyShip.UnitData.Immutable.CreatesForceField && !EnemyShip.UnitData.Immutable.IsWeakForceField)
                    continue; //this object overlapping me is too a strong forcefield, so leave it alone

                int DistanceBetween = (EnemyShip.UnitData.Immutable.LoneUnitRadius + this.CurrentForceFieldRadius);
                // Only the fast approximate distance decides overlap here.
                int ApproxDistanceBetween = Mat.ApproxDistanceBetweenPointsFast(EnemyShip.LocationCenter, this.LocationCenter, DistanceBetween);
                if (ApproxDistanceBetween > DistanceBetween)
                    continue;

                // The enemy is placed exactly at the unit radius plus field radius from this
                // centre, along its current bearing. Its field is written directly, so the enemy's
                // own SetPosition logic does not run.
                ZenmevelPoint NewDirectionSourcePoint = this.LocationCenter;
                FInt Angle = Mat.AngleBetweenPointsRadians(NewDirectionSourcePoint, EnemyShip.LocationCenter);
                NewDirectionSourcePoint.Y += (DistanceBetween * Mat.Sin(Angle)).IntValue;
                NewDirectionSourcePoint.X += (DistanceBetween * Mat.Cos(Angle)).IntValue;
                EnemyShip.locationCenter = NewDirectionSourcePoint;

                // Enemies whose ExplosionsEqualsDeath is set die, and this object is recorded as
                // the cause.
                if (EnemyShip.UnitData.Immutable.ExplosionsEqualsDeath)
                {
                    EnemyShip.ObjectThatTriggeredAreaDamage = this;
                    EnemyShip.Die(DeathCause.ExplodedOnContactWithForcefield, this); //interesting, but not important enough to showcase directly IMO
                }
            }
        }

        // Each tractor-beamed object on the same planet is moved by this object's total offset
        // through its own SetPosition, so its own force-field and tractor logic runs in turn.
        if (TractorBeamObjects != null && TractorBeamObjects.Count > 0)
        {

            int TotalXDifference = locationCenter.X - OldX;
            int TotalYDifference = locationCenter.Y - OldY;
            for (int i = 0; i < TractorBeamObjects.Count; i++)
            {
                ForegroundObject o = TractorBeamObjects[i];
                if (o.CurrentPlanet == CurrentPlanet) //don't try to SetPosition on things that are on another planet!
                    o.SetPosition(o.locationCenter.X + TotalXDifference, o.locationCenter.Y + TotalYDifference);
            }
        }

        // For per-frame beam weapons that are not reaimable photon lances, a beam point that is
        // set moves with the object by the same offset.
        if (UnitData.Immutable.BeamWeaponUsesPerFrameLogic && !UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic)
        {
            if (!Mat.IsPointEmpty(BeamWeaponPoint))
            {
                ZenmevelPoint P = BeamWeaponPoint;

                P.X = P.X + (locationCenter.X - OldX);
                P.Y = P.Y + (locationCenter.Y - OldY);

                BeamWeaponPoint = P;
            }
        }

        // Set after every call, whether or not the position changed.
        IsAIRefreshNeededNonSim = true;//safest to do this at all times
    }
    public ZenmevelPoint LocationCenter
    {
        get
        {
            return locationCenter;
        }
        set
        {
            // Assigning LocationCenter always goes through SetPosition. Code that writes
            // locationCenter directly skips clamping and force-field handling.
            SetPosition(value.X, value.Y);
        }
    }


    /// <summary>
    /// Gives the point to use when colliding with OtherObject: either this object's destination or
    /// its current location.
    /// </summary>
    public ZenmevelPoint GetCollisionLocationCenter(ForegroundObject OtherObject)
    {
        if (UnitData.Immutable.CollidesWithDestination &&
            OtherObject.UnitData.Immutable.CollidesWithDestination &&
            !OtherObject.UnitData.Immutable.BuiltViaDirectPlacement)
        {
            // The destination is used only when both types collide with destinations, the other
            // was not built by direct placement, this object is moving toward a set destination,
            // and it has the lower object number.
            if (EffectiveMoveSpeed > 0 &&
                !Mat.IsPointEmpty(DestinationPoint) &&
                FGObjectNumber < OtherObject.FGObjectNumber)
            {
                // Only teammates see the destination, and because of the lower-number rule only
                // one object of each pair uses it.
                if (Player.AreSameTeam(OtherObject.UnitData.PlayerNumber, UnitData.PlayerNumber))
                    return DestinationPoint;
            }
        }
        return LocationCenter;
    }

    
    public FInt RotationRadiansSim
    {
        get
        {
            //because this is used every tick for drawing everything, it is super worth not recalculating it
            //and storing it nonsim so draws are happier
            return rotationRadiansSim;
        }
        set
        {
            // An equal raw value returns early, so the degree conversion runs only when the
            // rotation actually changes.
            if (rotationRadiansSim.RawValue == value.RawValue)
                return;
            rotationRadiansSim = value;
            rotationDegreesNonSim = value.ToFloatNonSimRadiansToDegrees();
        }
    }

    /// <summary>
    /// Shorthand for the full overload with contained units included.
    /// </summary>
    public FInt GetCurrentStrength(bool IncludeMunitionsBoostingAndSimilar)
    {
        return this.GetCurrentStrength(IncludeMunitionsBoostingAndSimilar, true);
    }


    /// <summary>
    /// Returns the unit's strength, optionally boosted and optionally including the units it holds.
    /// </summary>
    public FInt GetCurrentStrength(bool IncludeMunitionsBoostingAndSimilar, bool IncludeContents)
    {
        // A self-building object counts as having no strength.
        if (this.IsSelfBuilding)
            return Mat.Zero;
        FInt Base = UnitData.Strength;
        // A boost multiplies strength by one plus the boost. For example, a boost of 0.5 with
        // strength 100 gives 150.
        if (IncludeMunitionsBoostingAndSimilar && EffectiveMunitionsBoostedAmount.RawValue != 0)
            Base *= EffectiveMunitionsBoostedAmount + Mat.One;
        if (IncludeContents)
        {
            // Transported units are summed unless the type swallows enemy ships. Otherwise
            // barracks contents are summed from the player's unit type data.
            if (TransportObjects != null && TransportObjects.Count > 0 && !UnitData.Immutable.SwallowsEnemyShips)
            {
                // The sum is recalculated only when the content count differs from the cached
                // count or the cached strength is negative. The transport path and the barracks
                // path share the same cache.
                if (lastContainedUnitsCount != TransportObjects.Count ||
                    LastContainedUnitsStrength < 0)
                {
                    lastContainedUnitsCount = TransportObjects.Count;
                    LastContainedUnitsStrength = Mat.Zero;
                    for (int i = 0; i < TransportObjects.Count; i++)
                        LastContainedUnitsStrength += TransportObjects[i].UnitData.Strength;
                    // Recalculating the cached sum also asks for an AI refresh.
                    IsAIRefreshNeededNonSim = true;
                }
                return Base + LastContainedUnitsStrength;
            }
            else if (BarracksContainedUnits != null && BarracksContainedUnits.Count > 0)
            {
                if (lastContainedUnitsCount != BarracksContainedUnits.Count ||
                    LastContainedUnitsStrength < 0)
                {
                    lastContainedUnitsCount = BarracksContainedUnits.Count;
                    LastContainedUnitsStrength = Mat.Zero;
                    for (int i = 0; i < BarracksContainedUnits.Count; i++)
                    {
                        ForegroundObjectType UnitType = BarracksContainedUnits[i];
                        // The unit type data is looked up by the numeric type, and null entries
                        // add nothing.
                        ForegroundUnitType UnitTypeData = UnitData.Player.UnitTypes[(int)UnitType];
                        if (UnitTypeData != null)
                            LastContainedUnitsStrength += UnitTypeData.Strength;
                    }
                    IsAIRefreshNeededNonSim = true;
                }
                return Base + LastContainedUnitsStrength;
            }
        }
        return Base;
    }
    /// <summary>
    /// Sets the free-roaming flag, with one case where turning it on is refused.
    /// </summary>
    public void SetIsFreeRoaming(bool NewValue)
    {
        // Setting the value it already has does nothing.
        if (NewValue == IsFreeRoaming)
            return;
        // Turning free roaming on is refused for a missile that is still launching when the galaxy
        // setting prevents warhead free roaming. Turning it off is never refused.
        if (NewValue &&
            UnitData.Immutable.ShipType == ShipType.Launched_Missile &&
            ActionStatus == ActionStatus.Launching &&
            UnitData.Player.GalaxySettings.PreventWarheadFRD)
            return;
        IsFreeRoaming = NewValue;
    }

    /// <summary>
    /// Stamps both the angered and alerted seconds with the current game second.
    /// </summary>
    public void Anger()
    {
        LastAngeredGameSecond = Game.Instance.GameSecond;
        LastAlertedGameSecond = Game.Instance.GameSecond;
        // For AI players, anger also turns the buy queue back on.
        if (UnitData.Player.Type == PlayerType.AI)
        {
            IsBuyQueueEnabled = true;
        }
    }
}
