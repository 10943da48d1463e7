/*
 * A queued order for one ForegroundObject, kept in a static pool so that instances are recycled
 * rather than allocated per order. A command is taken with Create, given its type and raw
 * arguments by Fill, then Parse checks it against the command queued before it and decodes Data
 * into the typed fields. After that, Execute applies it to the unit, and CheckCompletion marks it
 * finished. Execute does nothing until Parse has run, and ToBeRemoved set at any stage stops
 * further work. CreateStateString and CreateFromStateString turn a command into text and back, and
 * DiscardAndReuse clears a command and returns it to the pool.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class UnitCommand

{
    /// <summary>
    /// Set by Parse only for Move orders, and compared for exact equality with the unit's
    /// LocationCenter in CheckCompletion. Clear resets it to the point (0,0).
    /// </summary>
    public ZenmevelPoint TargetPoint;
    /// <summary>
    /// None is never handled by Parse: it falls to the default branch, which marks the command
    /// ToBeRemoved.
    /// </summary>
    public UnitCommandType Type = UnitCommandType.None;

    /// <summary>
    /// Raw arguments, either the objects passed to Fill or the strings split out by
    /// CreateFromStateString. GetInt goes through Convert.ToInt32, so boxed ints and numeric
    /// strings decode the same way.
    /// </summary>
    public object[] Data = null;
    /// <summary>
    /// Set by Parse, Execute or CheckCompletion when the command is rejected or done. Execute skips
    /// any command with this set, and CheckCompletion returns early on it.
    /// </summary>
    public bool ToBeRemoved = false;
    /// <summary>
    /// These two flags make Parse and Execute run their work at most once per instance until Clear
    /// resets them.
    /// </summary>
    public bool HasBeenParsed = false;
    public bool HasBeenExecuted = false;

    /// <summary>
    /// Resolved by Parse from Data: TargetObject for Assist, Attack and GetInTransport, and
    /// TargetPlanet for Wormhole.
    /// </summary>
    public ForegroundObject TargetObject = null;
    public Planet TargetPlanet = null;
    /// <summary>
    /// Shared by every UnitCommand. Create pops from the end of this list and DiscardAndReuse
    /// pushes onto it, up to 1000 entries.
    /// </summary>
    public static List<UnitCommand> ReusableUnitCommands = new List<UnitCommand>();
    /// <summary>
    /// Decoded by Parse. Bool1 is true when the mode flag equals 1 and sets IsAttackMoving; Bool2
    /// is true when it equals 2 and sets free roaming. Int1 and Int2 become the unit's slowest
    /// boostable and non-boostable group move speeds. Bool3 is used only by Attack, where it skips
    /// the preferred-target and incoming-damage reset.
    /// </summary>
    public bool Bool1 = false;
    public bool Bool2 = false;
    public bool Bool3 = false;
    public int Int1 = 0;
    public int Int2 = 0;

    /// <summary>
    /// Private, so new instances come only from Create.
    /// </summary>
    UnitCommand()
    {

    }

    /// <summary>
    /// Returns a pooled command when one exists, otherwise a new one. Pooled commands were cleared
    /// by DiscardAndReuse, so either way the caller gets default state and must call Fill next.
    /// </summary>
    public static UnitCommand Create()
    {
        UnitCommand uc;

        if (ReusableUnitCommands.Count > 0)
        {
            // Taking the last element lets RemoveAt work without shifting the rest of the list.
            uc = ReusableUnitCommands[ReusableUnitCommands.Count - 1];
            ReusableUnitCommands.RemoveAt(ReusableUnitCommands.Count - 1);
        }
        else
        {
            uc = new UnitCommand();
        }

        return uc;
    }



    /// <summary>
    /// Clears the command whether or not it is pooled. Once the pool holds 1000 commands, further
    /// ones are dropped and left to the garbage collector. The caller must stop using uc after this
    /// call, because Create may hand the same instance out again.
    /// </summary>
    public static void DiscardAndReuse(UnitCommand uc)
    {
        uc.Clear();

        if (ReusableUnitCommands.Count < 1000)
            ReusableUnitCommands.Add(uc);
    }

    /// <summary>
    /// Resets every field to its construction default, except TargetPoint, which becomes a freshly
    /// created (0,0) point.
    /// </summary>
    public void Clear()
    {
        this.Type = UnitCommandType.None;
        this.Data = null;
        this.ToBeRemoved = false;
        this.HasBeenParsed = false;
        this.HasBeenExecuted = false;
        this.TargetPoint = ZenmevelPoint.Create(0, 0);
        this.TargetObject = null;
        this.TargetPlanet = null;
        this.Bool1 = false;
        this.Bool2 = false;
        this.Bool3 = false;
        this.Int1 = 0;
        this.Int2 = 0;
    }

    /// <summary>
    /// PriorCommand is the command queued ahead of this one, or null when this is first in line.
    /// Only the unit whose FGObjectNumber matches AILoop.Debug_LogAILogicConcerningUnitID writes
    /// progress lines to the debug buffer. Each branch either decodes its Data layout into the
    /// typed fields or sets ToBeRemoved and returns.
    /// </summary>
    public void Parse(UnitCommand PriorCommand, ForegroundObject Object)
    {
        bool LogProgress = AILoop.Debug_LogAILogicConcerningUnitID == Object.FGObjectNumber;
        if (LogProgress)
        {
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***UnitCommand.Parse (").Add(this.Type.ToString()).Add(") on FGObjectNumber ").Add(Object.FGObjectNumber).Add(Environment.NewLine);
        }

        // A second call does nothing, so decoding and rejection happen only once.
        if (this.HasBeenParsed)
        {
            if (LogProgress)
            {
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse terminating because HasBeenParsed already set ").Add(Environment.NewLine);
            }
            return;
        }

        // The flag is set before any validation, so a command rejected below is not parsed again
        // on a later call.
        this.HasBeenParsed = true;

        if (PriorCommand != null)
        {
            // Nothing may follow a GetInTransport order, and only another Wormhole may follow a
            // Wormhole. Any other combination is marked for removal before its own Data is read.
            switch (PriorCommand.Type)
            {
                case UnitCommandType.GetInTransport://I need to let GetInTransport's commands get reset when they're done
                    {
                        if (LogProgress)
                        {
                            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because prior command is GetInTransport, which does not permit queued orders after it").Add(Environment.NewLine);
                        }
                        this.ToBeRemoved = true;//getintransport is terminal
                        return;
                    }
                case UnitCommandType.Wormhole://if previous order is wormhole, we execute this and nothing else
                    if (Type != UnitCommandType.Wormhole)
                    {
                        if (LogProgress)
                        {
                            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because prior command is Wormhole and this command is not Wormhole, and non-Wormhole orders can't be stacked here").Add(Environment.NewLine);
                        }
                        this.ToBeRemoved = true;
                        return;
                    }
                    break;
            }
        }

        switch (this.Type)
        {
            // Layout: Data[0] is the target id, [1] the mode flag, [2] Int1, and an optional [3]
            // Int2. GetInt throws if [1] or [2] is missing.
            case UnitCommandType.Assist:
                {
                    int TargetObjectID = GetInt(0);
                    ForegroundObject TargetObjectFG = Game.Instance.TryGetFgObject(TargetObjectID);
                    if (TargetObjectFG != null)
                    {
                        this.TargetObject = TargetObjectFG;
                        // A target that is dead or already marked for removal rejects the order at
                        // parse time.
                        if (this.TargetObject == null
                            || this.TargetObject.Health <= 0
                            || this.TargetObject.ToBeRemoved)
                            this.ToBeRemoved = true;
                        else
                        {

                            // Example: a flag of 1 gives Bool1=true and Bool2=false; 2 gives
                            // Bool1=false and Bool2=true; 0 or any other value leaves both false.
                            int AttackOrMoveFlag = GetInt( 1 );
                            this.Bool1 = AttackOrMoveFlag == 1;
                            this.Bool2 = AttackOrMoveFlag == 2;
                            this.Int1 = GetInt(2);
                            if (this.Data.Length > 3)
                                this.Int2 = GetInt(3);
                        }
                    }
                    else
                        this.ToBeRemoved = true;
                }
                return;
            // Only Data[0], the target id, is required here. [1] is the mode flag, [2] Int1, [3]
            // Bool3 (true when it equals 1) and [4] Int2, each read only if present.
            case UnitCommandType.Attack:
                {
                    int TargetObjectID = GetInt(0);
                    ForegroundObject TargetObjectFG = Game.Instance.TryGetFgObject(TargetObjectID);
                    if (TargetObjectFG != null)
                    {
                        this.TargetObject = TargetObjectFG;
                        if (this.TargetObject == null
                            || this.TargetObject.Health <= 0
                            || this.TargetObject.ToBeRemoved)
                            this.ToBeRemoved = true;
                        else
                        {
                            if (this.Data.Length > 1)
                            {
                                int AttackOrMoveFlag = GetInt(1);
                                this.Bool1 = AttackOrMoveFlag == 1;
                                this.Bool2 = AttackOrMoveFlag == 2;
                            }
                            if (this.Data.Length > 2)
                                this.Int1 = GetInt(2);
                            if (this.Data.Length > 3)
                                this.Bool3 = GetInt(3) == 1;
                            if (this.Data.Length > 4)
                                this.Int2 = GetInt(4);
                        }
                    }
                    else
                        this.ToBeRemoved = true;
                }
                return;
            // Unlike Assist and Attack, a dead or removed target does not stop the optional fields
            // below from being decoded. ToBeRemoved stays set regardless.
            case UnitCommandType.GetInTransport:
                {
                    int TargetObjectID = GetInt(0);
                    ForegroundObject TargetObjectFG = Game.Instance.TryGetFgObject(TargetObjectID);
                    if (TargetObjectFG != null)
                    {
                        this.TargetObject = TargetObjectFG;
                        if (this.TargetObject == null
                            || this.TargetObject.Health <= 0
                            || this.TargetObject.ToBeRemoved)
                            this.ToBeRemoved = true;

                        if (this.Data.Length > 1)
                        {
                            int AttackOrMoveFlag = GetInt(1);
                            this.Bool1 = AttackOrMoveFlag == 1;
                            this.Bool2 = AttackOrMoveFlag == 2;
                        }
                        if (this.Data.Length > 2)
                            this.Int1 = GetInt(2);
                        if (this.Data.Length > 3)
                            this.Int2 = GetInt(3);
                    }
                    else
                        this.ToBeRemoved = true;
                }
                return;
            // Layout: Data[0] and [1] are the x and y of the target point, [2] the mode flag, and
            // [3] Int1, all required. [4], Int2, is optional.
            case UnitCommandType.Move:
                {
                    this.TargetPoint = ZenmevelPoint.Create(GetInt(0), GetInt(1));


                    int AttackOrMoveFlag = GetInt(2);
                    this.Bool1 = AttackOrMoveFlag == 1;
                    this.Bool2 = AttackOrMoveFlag == 2;
                    this.Int1 = GetInt(3);
                    if (this.Data.Length > 4)
                        this.Int2 = GetInt(4);
                }
                return;
            case UnitCommandType.Wormhole:
                {
                    // A coherent-fleet unit of an expansion-range player that already holds an
                    // Attack order refuses a wormhole order. The exception is SpecialForces, which
                    // refuse only while their current planet has an AI-owned orbital command
                    // station. Execute repeats this same test.
                    if (Object.AIBehaviorType.GetIsPartOfCoherentFleet() && Object.UnitData.PlayerNumber >= Game.EXPANSION_PLAYER_NUM_START && Object.GetHasCommandOfType(UnitCommandType.Attack))
                    {
                        if ( Object.AIBehaviorType != AIBehaviorType.SpecialForces
                        || ( Object.CurrentPlanet != null
                          && Object.CurrentPlanet.OrbitalCommandStation != null
                          && Object.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) )
                        {
                            if (LogProgress)
                            {
                                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because this unit is part of a coherent fleet (").Add(Object.AIBehaviorType.ToString()).Add("), and has an attack order, and thus won't accept a wormhole order to go somewhere else.").Add(Environment.NewLine);
                            }
                            this.ToBeRemoved = true;
                            return;
                        }
                    }
                    int PlanetToMoveTo = GetInt(0);
                    // Data[0] must be a valid index into Game.Instance.planets. Any index out of
                    // range reaches the else branch below and marks the command for removal.
                    if (PlanetToMoveTo >= 0 && PlanetToMoveTo < Game.Instance.planets.Count)
                    {
                        this.TargetPlanet = Game.Instance.planets[PlanetToMoveTo];
                        if (this.TargetPlanet == null || this.TargetPlanet.IsObstacle)
                        {
                            if (LogProgress)
                            {
                                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because target planet could not be found or is an obstacle.").Add(Environment.NewLine);
                            }
                            this.ToBeRemoved = true;
                            return;
                        }

                        // Offroad planets accept wormhole orders only from hero ships.
                        if (this.TargetPlanet.IsOffroad && !Object.UnitData.Immutable.IsHeroShip)
                        {
                            if (LogProgress)
                            {
                                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because target planet is offroad and this is not a champion.").Add(Environment.NewLine);
                            }
                            this.ToBeRemoved = true;
                            return;
                        }

                        // For a queued wormhole, the link is checked from the planet the previous
                        // order leads to, since the unit will be there when this runs. Example:
                        // after an order to B, an order to C is kept only if C is among
                        // B.LinkedPlanets.
                        if (PriorCommand != null
                            && PriorCommand.Type == UnitCommandType.Wormhole
                            && PriorCommand.TargetPlanet != null
                            )
                        {
                            bool FoundLink = false;
                            foreach (Planet P in PriorCommand.TargetPlanet.LinkedPlanets)
                            {
                                if (P == this.TargetPlanet)
                                {
                                    FoundLink = true;
                                    break;
                                }
                            }

                            if (!FoundLink)
                            {
                                if (LogProgress)
                                {
                                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because this is a queued order and the last order does not put the unit on a planet that links to the target.").Add(Environment.NewLine);
                                }
                                this.ToBeRemoved = true;
                                return;
                            }
                        }
                        else
                        {
                            // As the first wormhole in the queue, the target must link directly to
                            // the planet the unit is on now.
                            if (Object.CurrentPlanet == null)
                            {
                                if (LogProgress)
                                {
                                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because current planet is null").Add(Environment.NewLine);
                                }
                                this.ToBeRemoved = true;
                                return;
                            }

                            bool FoundLink = false;
                            foreach (Planet P in Object.CurrentPlanet.LinkedPlanets)
                            {
                                if (P == this.TargetPlanet)
                                {
                                    FoundLink = true;
                                    break;
                                }
                            }

                            if (!FoundLink)
                            {
                                if (LogProgress)
                                {
                                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("parse rejecting because current planet does not link to target planet (and this is not a queued order)").Add(Environment.NewLine);
                                }
                                this.ToBeRemoved = true;
                                return;
                            }
                        }

                        // Layout after the planet index: [1] mode flag and [2] Int1, both
                        // required, then [3] Int2, which is optional.
                        int AttackOrMoveFlag = GetInt(1);
                        this.Bool1 = AttackOrMoveFlag == 1;
                        this.Bool2 = AttackOrMoveFlag == 2;
                        this.Int1 = GetInt(2);
                        if (this.Data.Length > 3)
                            this.Int2 = GetInt(3);
                    }
                    else
                        this.ToBeRemoved = true;
                }
                return;
            // Unhandled types, including None, are rejected.
            default:
                this.ToBeRemoved = true;
                return;
        }
    }

    /// <summary>
    /// Runs only on a command that has been parsed, is not marked for removal, and has not run
    /// before. The target is checked again here because it may have died or moved since Parse.
    /// </summary>
    public void Execute(ForegroundObject Object)
    {

        bool LogProgress = AILoop.Debug_LogAILogicConcerningUnitID == Object.FGObjectNumber;
        if (LogProgress)
        {
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***UnitCommand.Execute (").Add(this.Type.ToString()).Add(") on FGObjectNumber ").Add(Object.FGObjectNumber).Add(Environment.NewLine);
        }
        if (!this.HasBeenParsed
            || this.ToBeRemoved
            || this.HasBeenExecuted)
        {
            if (LogProgress)
            {
                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("skipping because !HasBeenParsed, or ToBeRemoved, or HasBeenExecuted").Add(Environment.NewLine);
            }
            return;
        }

        // Set before the type checks, so an execution rejected below still counts as done and is
        // not retried.
        this.HasBeenExecuted = true;

        switch (this.Type)
        {
            case UnitCommandType.Assist:
                {
                    // Besides being alive and present, the target must be on the unit's current
                    // planet.
                    if (this.TargetObject == null
                        || this.TargetObject.Health <= 0
                        || this.TargetObject.ToBeRemoved
                        || this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
                    {
                        this.ToBeRemoved = true;
                        return;
                    }
                    
                    Object.ClearCommands( false, false, false, true );
                    // The unit keeps assisting when the target is damaged, has engine damage, is
                    // self-building, has zero engineering range, or has buy categories with a
                    // build queue. Otherwise the unit only moves to the target and the order
                    // finishes at once.
                    if ( this.TargetObject.Health < this.TargetObject.UnitData.MaxHealth
                        || this.TargetObject.EngineDamage > 0
                        || this.TargetObject.IsSelfBuilding
                        || this.TargetObject.UnitData.Immutable.EngineeringRange == 0
                        || ( this.TargetObject.UnitData.Immutable.BuyCategories.Length > 0 && this.TargetObject.UnitData.Immutable.HasBuildQueue ) )
                    {
                        Object.SetDestination( this.TargetObject.LocationCenter, false, true );
                        Object.SetObjectToAssist( this.TargetObject, "uc", true );
                        Object.IsDestinationSetByPlayer = false;
                    }
                    else
                    {
                        Object.SetDestination( this.TargetObject.LocationCenter, false, true );
                        this.ToBeRemoved = true;
                    }

                    // When the attack-move or free-roam mode changes, the working kill list is
                    // replaced by the in-range list and the full list is cleared, dropping targets
                    // gathered under the old mode.
                    if ( Object.IsAttackMoving != this.Bool1
                        || Object.IsFreeRoaming != this.Bool2 )
                    {
                        Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                        Object.BestObjectsToKillAll?.Clear();
                    }
                    Object.IsAttackMoving = this.Bool1;
                    Object.SetIsFreeRoaming( this.Bool2 );
                    // In either roaming mode the focal point follows the new destination, unless
                    // the unit is waiting at a focal point, in which case the wait point is kept.
                    if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                    {
                        if ( !Object.IsWaitingAtFocalPoint )
                            Object.FocalPoint = Object.DestinationPoint;
                        Object.IsDestinationSetByPlayer = false;
                    }
                    Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                    Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                }
                return;
            case UnitCommandType.Attack:
                {
                    if (this.TargetObject == null
                        || this.TargetObject.Health <= 0
                        || this.TargetObject.ToBeRemoved
                        || this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
                    {
                        this.ToBeRemoved = true;
                        return;
                    }

                    Object.ClearCommands( false, false, false, true );

                    // The unit moves toward the target only when the target is not already within
                    // effective attack range.
                    Object.SetObjectToKill( this.TargetObject, true, "atk", true );
                    if ( !this.TargetObject.GetEffectiveIsInAttackRange( Object ) )
                        Object.SetDestination( this.TargetObject.LocationCenter, false, false );

                    // Unless Bool3 is set, the unit's preferred target type becomes the target's
                    // type, and the target's incoming shot-damage tallies and shot list are reset
                    // before its health is recalculated.
                    if ( Object.ObjectToKill != null && !Bool3 )
                    {
                        Object.SetPreferredTargetType( Object.ObjectToKill.UnitData.Immutable.Type );
                        Object.ObjectToKill.SniperIncomingShotDamage = 0;
                        Object.ObjectToKill.NonSniperIncomingShotDamage = 0;
                        Object.ObjectToKill.TargetedByShots?.Clear();
                        Object.ObjectToKill.RecalculateHealthAfter();
                    }

                    // An AI unit attacking anything other than a minor-faction unit or a listing
                    // scout drops its wormhole orders. If its behavior type allows, it also
                    // reverts to Normal behavior.
                    if ( Object.UnitData.Player.Type == PlayerType.AI && TargetObject.ActionStatus != ActionStatus.MinorFaction && !TargetObject.UnitData.Immutable.IsScoutForListings )
                    {
                        if ( Object.AIBehaviorType.GetMayRevertToNormalWhenAttacking() )
                            Object.AIBehaviorType = AIBehaviorType.Normal;
                        Object.ClearCommandsOfType(UnitCommandType.Wormhole);
                    }
                    
                    if ( Object.IsAttackMoving != this.Bool1
                        || Object.IsFreeRoaming != this.Bool2 )
                    {
                        Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                        Object.BestObjectsToKillAll?.Clear();
                    }
                    Object.IsAttackMoving = this.Bool1;
                    Object.SetIsFreeRoaming( this.Bool2 );
                    Object.IsDestinationSetByPlayer = false;
                    if ( Object.ObjectToKill != null )
                    {
                        if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                        {
                            if ( !Object.IsWaitingAtFocalPoint )
                                Object.FocalPoint = Object.ObjectToKill.LocationCenter;
                        }
                    }
                    Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                    Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                }
                return;
            case UnitCommandType.GetInTransport:
                {
                    if (this.TargetObject == null
                        || this.TargetObject.Health <= 0
                        || this.TargetObject.ToBeRemoved
                        || this.TargetObject.CurrentPlanet != Object.CurrentPlanet)
                    {
                        this.ToBeRemoved = true;
                        return;
                    }

                    Object.ClearCommands(false, false, false, true);
                    // Every other queued command is discarded, matching Parse's rule that nothing
                    // may follow a GetInTransport order.
                    Object.ClearCommandsExcept( this );
                    Object.SetDestination( this.TargetObject.LocationCenter, false, true );
                    Object.ObjectToTransport = this.TargetObject;
                    
                    if ( Object.IsAttackMoving != this.Bool1
                        || Object.IsFreeRoaming != this.Bool2 )
                    {
                        Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                        Object.BestObjectsToKillAll?.Clear();
                    }
                    Object.IsAttackMoving = this.Bool1;
                    Object.SetIsFreeRoaming( this.Bool2 );
                    Object.IsDestinationSetByPlayer = false;
                    if ( Object.ObjectToKill != null )
                    {
                        if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                        {
                            if ( !Object.IsWaitingAtFocalPoint )
                                Object.FocalPoint = Object.ObjectToKill.LocationCenter;
                        }
                    }
                    Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                    Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                }
                return;
            case UnitCommandType.Move:
                {
                    Object.ClearCommands( false, false, false, false );
                    Object.SetDestination( this.TargetPoint, false, true );
                    if ( Object.IsAttackMoving != this.Bool1
                        || Object.IsFreeRoaming != this.Bool2 )
                    {
                        Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                        Object.BestObjectsToKillAll?.Clear();
                    }
                    Object.IsAttackMoving = this.Bool1;
                    Object.SetIsFreeRoaming( this.Bool2 );
                    if ( Object.IsAttackMoving || Object.IsFreeRoaming )
                    {
                        if ( !Object.IsWaitingAtFocalPoint )
                            Object.FocalPoint = Object.DestinationPoint;
                        Object.IsDestinationSetByPlayer = false;

                        // An attack-move or free-roam Move on a unit with a positive
                        // TargetSeekRange finishes at once. The destination and focal point set
                        // above stay in place.
                        if ( Object.UnitData.Immutable.TargetSeekRange > 0 )
                            this.ToBeRemoved = true;
                    }
                    Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                    Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;
                }
                return;
            case UnitCommandType.Wormhole:
                {
                    // Checked again at execute time because the unit may have gained an Attack
                    // order after this command was parsed.
                    if ( Object.AIBehaviorType.GetIsPartOfCoherentFleet() && Object.UnitData.PlayerNumber >= Game.EXPANSION_PLAYER_NUM_START && Object.GetHasCommandOfType(UnitCommandType.Attack))
                    {
                        if ( Object.AIBehaviorType != AIBehaviorType.SpecialForces
                        || ( Object.CurrentPlanet != null
                          && Object.CurrentPlanet.OrbitalCommandStation != null
                          && Object.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) )
                        {
                            if ( LogProgress )
                            {
                                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute rejecting because this unit is part of a coherent fleet (").Add(Object.AIBehaviorType.ToString()).Add("), and has an attack order, and thus won't accept a wormhole order to go somewhere else.").Add(Environment.NewLine);
                            }
                            this.ToBeRemoved = true;
                            return;
                        }
                    }
                    // Parse already rejects a missing planet, so a null here goes to ClearCommands
                    // with its first argument true instead of being treated as a normal finish.
                    if ( this.TargetPlanet == null )
                    {
                        if ( LogProgress )
                        {
                            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute rejecting because the target planet is null").Add(Environment.NewLine);
                        }
                        Object.ClearCommands(true, false, false, false);//we need to re-make our decision, target planet is null
                    }
                    else
                    {
                        OtherObject Wormhole = Object.GetWormholeToPlanet(this.TargetPlanet);

                        if (Wormhole == null)
                        {
                            if (LogProgress)
                            {
                                Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute rejecting because cannot find a wormhole to the target planet").Add(Environment.NewLine);
                            }
                            Object.ClearCommands(true, false, false, false);//can't find wormhole to target- we have to end this instruction
                        }
                        else
                        {
                            Object.ClearCommands(false, false, false, false);
                            Object.SetDestination(Wormhole.LocationCenter, false, true);
                            if (Object.IsAttackMoving != this.Bool1
                            || Object.IsFreeRoaming != this.Bool2)
                            {
                                Object.BestObjectsToKillWorking = Object.BestObjectsToKillInRange;
                                Object.BestObjectsToKillAll?.Clear();
                            }
                            Object.IsAttackMoving = this.Bool1;
                            Object.SetIsFreeRoaming(this.Bool2);
                            if (Object.IsAttackMoving || Object.IsFreeRoaming)
                            {
                                // Unlike the other branches, the focal point here is overwritten
                                // even when the unit is already waiting at a focal point.
                                Object.FocalPoint = Object.DestinationPoint;
                                Object.IsDestinationSetByPlayer = false;
                            }
                            Object.SlowestBoostableGroupMoveSpeed = this.Int1;
                            Object.SlowestNonBoostableGroupMoveSpeed = this.Int2;

                            // Applies when the target planet's last AI strength is under half its
                            // human strength. Example: human 1000 >> 1 = 500, so AI strength 400
                            // qualifies and 600 does not. In that case a normal-status AI ship
                            // that waits for others, with no coordinator, subroutine, galaxy-wide
                            // chase or SpecialForces role, waits at the wormhole's standard wait
                            // point instead.
                            if ( Object.UnitData.Player.Type == PlayerType.AI
                              && Object.ActionStatus == ActionStatus.Normal
                              && this.TargetPlanet.LastAIMilitaryStrengthSim < this.TargetPlanet.LastHumanMilitaryStrengthSim >> 1
                              && Object.UnitData.Immutable.AIWaitsForOtherShips
                              && Object.CoordinatingShip == null
                              && Object.SubroutineType == AISubroutineType.None
                              && Object.TargetOfGalaxyWideChase == null
                              && Object.AIBehaviorType != AIBehaviorType.SpecialForces )
                            { //AIs have a clever method of dealing with huge player armies, which is to wait for their defensive units to arrive
                                if (LogProgress)
                                {
                                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("execute including a wait point because we're a scaredeycat").Add(Environment.NewLine);
                                }
                                Object.IsWaitingAtFocalPoint = true;
                                Object.FocalPoint = Wormhole.CurrentPlanet.GetStandardWaitPoint( Wormhole );
                                Object.SetIsFreeRoaming( true );
                                Object.IsAIRefreshNeededNonSim = true;
                            }
                        }
                    }
                }
                return;
        }
    }

    /// <summary>
    /// Only ever sets ToBeRemoved and never executes anything. IsFirstInLine says whether this
    /// command is at the front of the unit's queue.
    /// </summary>
    public void CheckCompletion(ForegroundObject Object, bool IsFirstInLine)
    {
        if (this.ToBeRemoved)
            return;

        switch (this.Type)
        {
            case UnitCommandType.Assist:
                // Finishes when the target is gone, has left the planet, or is at full health with
                // no engine damage. The other conditions that kept assisting in Execute are not
                // checked here.
                if (this.TargetObject == null
                    || TargetObject.Health <= 0
                    || TargetObject.ToBeRemoved
                    || (TargetObject.Health >= TargetObject.UnitData.MaxHealth
                        && TargetObject.EngineDamage <= 0)
                    || TargetObject.CurrentPlanet != Object.CurrentPlanet)
                {
                    this.ToBeRemoved = true;
                }
                break;
            case UnitCommandType.Attack:
                // Also finishes once the command has executed and the unit's ObjectToKill is no
                // longer this target.
                if (this.TargetObject == null
                    || TargetObject.Health <= 0
                    || TargetObject.ToBeRemoved
                    || TargetObject.CurrentPlanet != Object.CurrentPlanet
                    || (this.HasBeenExecuted && Object.ObjectToKill != this.TargetObject))
                {
                    this.ToBeRemoved = true;
                }
                break;
            case UnitCommandType.GetInTransport:
                if (this.TargetObject == null
                    || TargetObject.Health <= 0
                    || TargetObject.ToBeRemoved
                    || TargetObject.CurrentPlanet != Object.CurrentPlanet)
                {
                    this.ToBeRemoved = true;
                }
                break;
            case UnitCommandType.Move:
                // Only an exact match between the unit's position and the target point counts as
                // arrival.
                if (Object.LocationCenter == this.TargetPoint)
                    this.ToBeRemoved = true;
                break;
            case UnitCommandType.Wormhole:
                // Only the front command is judged against the current planet. A queued wormhole
                // whose target equals the current planet is not finished, because the orders ahead
                // of it still have to move the unit.
                if (this.TargetPlanet == null
                    || (IsFirstInLine && this.TargetPlanet == Object.CurrentPlanet))
                {
                    this.ToBeRemoved = true;
                }
                break;
        }
    }

    /// <summary>
    /// Sets only Type and Data. Parse flags and decoded fields are left as they were, which suits a
    /// command from Create because those come cleared.
    /// </summary>
    public void Fill(UnitCommandType Type, params Object[] FillData)
    {
        this.Type = Type;
        this.Data = FillData;
    }

    public bool GetBool(int index)
    {
        // Reads Data without the bounds check that GetInt performs.
        return Convert.ToBoolean( this.Data[ index ] );
    }

    public int GetInt(int index)
    {
        // Example: a Move with three data items makes GetInt(3) throw "Index 3 too large for
        // Move(3)".
        if (this.Data.Length <= index)
            throw new Exception("Index " + index + " too large for " + this.Type + "(" + this.Data.Length + ")");
        return Convert.ToInt32(this.Data[index]);
    }

    public String GetString(int index)
    {
        return this.Data[index].ToString();
    }

    /// <summary>
    /// Appends ToAppendAtFirst, then the numeric type, '*', and the data items joined by '@'.
    /// Example: a command with data 100, 200, 1, 50 writes "&lt;type&gt;*100@200@1@50". A command
    /// with null Data writes nothing, not even the prefix.
    /// </summary>
    public void CreateStateString(StringBuilder Builder, string ToAppendAtFirst)
    {
        if (this.Data == null)
            return;
        if (ToAppendAtFirst.Length > 0)
            Builder.Append(ToAppendAtFirst);
        Builder.Append(((int)this.Type).ToString());
        Builder.Append("*");

        bool First = true;
        foreach (Object O in this.Data)
        {
            if (First)
                First = false;
            else
                Builder.Append("@");
            Builder.Append(O.ToString());
        }
    }


    public static UnitCommand CreateFromStateString(String StateString)
    {
        // An empty string gives null instead of a command.
        if (StateString == "")
            return null;

        string[] CommandStuff = StateString.Split('*');
        UnitCommand Command = UnitCommand.Create();
        Command.Type = (UnitCommandType)Convert.ToInt32(CommandStuff[0]);
        // Data comes back as strings, and GetInt converts them during Parse. The command comes
        // from Create, so its parse flags are clear and it must be parsed again.
        Command.Data = CommandStuff[1].Split('@');

        return Command;
    }

    /// <summary>
    /// Copies Type and the Data items into a new array of the same length. Decoded fields and state
    /// flags are not copied, so the copy needs its own Parse.
    /// </summary>
    public UnitCommand CreateCopy()
    {
        UnitCommand Command = UnitCommand.Create();
        Command.Type = this.Type;
        Command.Data = new Object[Data.Length];
        for (int i = 0; i < Data.Length; i++)
        {
            Command.Data[i] = Data[i];
        }

        return Command;
    }
}
