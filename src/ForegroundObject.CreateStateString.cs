/*
 * Serializes one foreground object's state as a single text line appended to a shared
 * StringBuilder. Field 00 is always written first and holds the object number, position, planet,
 * type, owner and the game second it has existed since; every other field is optional and appears
 * only when its state differs from a default. Each field starts with a two-character code, fields
 * are separated by '|', values inside a field by ':', and the line ends with a newline. The
 * private helpers add the '|' only if something was written since the line began, found by
 * comparing the builder's current length with the length recorded at the start. List fields write
 * their first element through a helper and append the rest directly.
 */
using System;
using System.Text;

public partial class ForegroundObject {

	#region state strings
	/// <summary>
	/// Appends this object's record to Builder and may be called repeatedly on one builder, each
	/// call adding one newline-terminated line. Objects with a negative FGObjectNumber append
	/// nothing at all, not even the newline. When HasDesynced is true, the rotation field 03 is
	/// left out.
	/// </summary>
	public void CreateStateString( StringBuilder Builder, bool HasDesynced ) {
		//id
		if ( FGObjectNumber < 0 )
			return;
		// Marks where this object's line starts in a builder that may already hold earlier
		// records. The helpers compare against it, so the first field gets no leading '|' and
		// every later field does.
		int originalBuilderLength = Builder.Length;
		// Shared flag reused by every list field below; each list resets it to true before its
		// loop.
		bool isFirstValueForVariableField = true;
		//location
		AddStateStringValues( Builder, originalBuilderLength, "00",
			FGObjectNumber,
			locationCenter.X,
			locationCenter.Y,
            this.ColdStoragePlanet != null ? this.ColdStoragePlanet.PlanetNumber : this.CurrentPlanet == null ? -1 : this.CurrentPlanet.PlanetNumber,
			(int)this.UnitData.Immutable.Type,
			this.UnitData.PlayerNumber,
            this.ExistedSinceGameSecond
			);
		//guarded object
		if ( GuardingObject != null )
			AddStateStringValue( Builder, originalBuilderLength, "01", GuardingObject.FGObjectNumber );
		//cloaked
		if ( CloakingNoneSeconds > 0 || CloakingRechargeSeconds > 0 )
			AddStateStringValues( Builder, originalBuilderLength, "02",
				CloakingNoneSeconds, CloakingRechargeSeconds );
		//rotation
		if ( UnitData.MoveSpeed > 0 && !UnitData.Immutable.RotatesToTarget && UnitData.Immutable.RotationSpeed == Mat.Zero && !HasDesynced )
			AddStateStringValue( Builder, originalBuilderLength, "03", RotationRadiansSim.RawValue );
		//health
		if ( Health < UnitData.MaxHealth ||
			( UnitData.StartingHealth != 0 && Health != UnitData.StartingHealth ) )
			AddStateStringValue( Builder, originalBuilderLength, "04", Health );
		//recharge
		if ( AttackRechargeSeconds > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "05", AttackRechargeSeconds );
		//self built
		if ( IsSelfBuilding )
			AddStateStringValue( Builder, originalBuilderLength, "06", "" );
		//build
		if ( InternalBuildPoints > 0 || StoredBuildMetal > Mat.Zero ) {
			// Writes three values; the third is always zero.
			AddStateStringValues( Builder, originalBuilderLength, "07", InternalBuildPoints, StoredBuildMetal.RawValue, 0L );
		}
		//build queue
		if ( this.nextBuildType != ForegroundObjectType.None )
			AddStateStringValue( Builder, originalBuilderLength, "08", (int)this.nextBuildType );
		//forgetful queue
		if ( !this.isBuyQueueEnabled )
			AddStateStringValue( Builder, originalBuilderLength, "09", "" );
        // Buy queue items go out as field 10, joined by ':', each in the form its GetCommaString
        // produces. An empty queue writes no field.
        if (this.BuyQueue != null && this.BuyQueue.Count > 0) {
            isFirstValueForVariableField = true;
            for ( int i = 0; i < this.BuyQueue.Count; i++ ) {
                BuyQueueItem BQI = this.BuyQueue[i];
                if ( isFirstValueForVariableField ) {
                    isFirstValueForVariableField = false;
                    AddStateStringValue( Builder, originalBuilderLength, "10", BQI.GetCommaString() );
                } else {
                    Builder.Append( ":" );
                    Builder.Append( BQI.GetCommaString() );
                }
            }
        }

		//control group numbers
		if ( ControlGroup != null ) {
			isFirstValueForVariableField = true;
			// Control groups are checked at indices 0 to 9 only, and the indices that are set are
			// written. For example, with groups 2 and 5 set the output is "|112:5". When no group
			// is set, the field is left out.
			for ( int i = 0; i < 10; i++ ) {
				if ( ControlGroup[i] ) {
					if ( isFirstValueForVariableField ) {
						isFirstValueForVariableField = false;
						AddStateStringValue( Builder, originalBuilderLength, "11", i );
					} else {
						Builder.Append( ":" );
						Builder.Append( i );
					}
				}
			}
		}
		//infinite build queue
		if ( IsBuyQueueLooping )
			AddStateStringValue( Builder, originalBuilderLength, "12", "" );
		//gather point
		if ( !Mat.IsPointEmpty( this.GatherPoint ) )
			AddStateStringValues( Builder, originalBuilderLength, "13", GatherPoint.X, GatherPoint.Y );
		//target FOB
		if ( ObjectToKill != null && ObjectToKillSetByPlayer )
			AddStateStringValue( Builder, originalBuilderLength, "14", ObjectToKill.FGObjectNumber );
        //assisted FOB
        if ( ObjectToAssist != null && ObjectToAssistSetByPlayer )
            AddStateStringValue( Builder, originalBuilderLength, "15", ObjectToAssist.FGObjectNumber );
        //FOB being tractored
        if (this.TractorBeamObjects != null) {
            isFirstValueForVariableField = true;
			for ( int i = 0; i < this.TractorBeamObjects.Count; i++ ) {
				ForegroundObject FGO = this.TractorBeamObjects[i];
				if ( isFirstValueForVariableField ) {
					isFirstValueForVariableField = false;
					AddStateStringValue( Builder, originalBuilderLength, "16", FGO.FGObjectNumber );
				} else {
					Builder.Append( ":" );
					Builder.Append( FGO.FGObjectNumber );
				}
			}
		}
		//last time to shoot
		if ( LastShotFiredGameSecond > 0 && LastShotFiredGameSecond >= Game.Instance.GameSecond - 6 )
			AddStateStringValue( Builder, originalBuilderLength, "17", LastShotFiredGameSecond );
		if ( LastAngeredGameSecond > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "18", LastAngeredGameSecond );
		//Destination point
		if ( !Mat.IsPointEmpty( this.DestinationPoint ) )
            AddStateStringValues( Builder, originalBuilderLength, "19", this.DestinationPoint.X, this.DestinationPoint.Y );
        //stance value
		if ( this.AIBehaviorType != global::AIBehaviorType.Normal )
			AddStateStringValue( Builder, originalBuilderLength, "20", (int)this.AIBehaviorType );
        if (this.IsDestinationAIBlocking)
            AddStateStringValue( Builder, originalBuilderLength, "21", "" );
        if ( this.EngineDamage > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "22", this.EngineDamage );
        if (this.IsSettledAtLocation && this.UnitData.MoveSpeed > 0)
            AddStateStringValue( Builder, originalBuilderLength, "23", "" );
		if ( this.IsAttackMoving )
			AddStateStringValue( Builder, originalBuilderLength, "24", "" );
		if ( this.IsDestinationSetByPlayer )
            AddStateStringValue( Builder, originalBuilderLength, "25", "" );
		if ( !Mat.IsPointEmpty( this.FocalPoint ) )
			AddStateStringValues( Builder, originalBuilderLength, "26", this.FocalPoint.X, this.FocalPoint.Y );
        // Commands are stored for non-AI players, and for AI players only when the ship type is
        // Astro_Train. Each command appends its own text, given either "|27" for the first or ":"
        // for the rest. The literal pipe is right because field 00 has always been written by this
        // point.
        if (this.CurrentCommands != null && (this.UnitData.Player.Type != PlayerType.AI || this.UnitData.Immutable.ShipType == ShipType.Astro_Train)) {
            isFirstValueForVariableField = true;
            int commandOrigLength;
            for ( int i = 0; i < this.CurrentCommands.Count; i++ ) {
                UnitCommand UC = this.CurrentCommands[i];
                commandOrigLength = Builder.Length;
                UC.CreateStateString( Builder, isFirstValueForVariableField ? "|27" : ":" );
                // A command that appended nothing leaves the first-flag unchanged, so the next
                // command that does write still gets the "|27" prefix.
                if ( commandOrigLength == Builder.Length )
                    continue;//nothing was created
                if ( isFirstValueForVariableField )
                    isFirstValueForVariableField = false;
            }
        }
		//paralyzed seconds
		if ( this.ParalysisSeconds > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "28", this.ParalysisSeconds );
		//group move speed
        if (this.SlowestBoostableGroupMoveSpeed > 0 && this.SlowestNonBoostableGroupMoveSpeed > 0)
            AddStateStringValues( Builder, originalBuilderLength, "29", this.SlowestBoostableGroupMoveSpeed, this.SlowestNonBoostableGroupMoveSpeed );
        else if (this.SlowestBoostableGroupMoveSpeed > 0)
            AddStateStringValues( Builder, originalBuilderLength, "29", this.SlowestBoostableGroupMoveSpeed );
        //free roam
        if (this.IsFreeRoaming)
			AddStateStringValue( Builder, originalBuilderLength, "30", "" );
		//carrier
		if ( this.TransportObjects != null ) {
			isFirstValueForVariableField = true;
			for ( int i = 0; i < this.TransportObjects.Count; i++ ) {
				ForegroundObject FGO = this.TransportObjects[i];
				if ( isFirstValueForVariableField ) {
					isFirstValueForVariableField = false;
					AddStateStringValue( Builder, originalBuilderLength, "31", FGO.FGObjectNumber );
				} else {
					Builder.Append( ":" );
					Builder.Append( FGO.FGObjectNumber );
				}
			}
		}
		if ( this.ObjectToTransport != null )
            AddStateStringValue( Builder, originalBuilderLength, "32", this.ObjectToTransport.FGObjectNumber );
        // Repeats the focal point under code 33 as a flag that the object is waiting there,
        // separate from field 26.
        if (this.IsWaitingAtFocalPoint)
			AddStateStringValues( Builder, originalBuilderLength, "33", FocalPoint.X, FocalPoint.Y );
		if ( this.NextBuildFGObjectNumber > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "34", this.NextBuildFGObjectNumber );
		if ( PreferredTargetType != ForegroundObjectType.None )
            AddStateStringValue( Builder, originalBuilderLength, "35", (int)this.PreferredTargetType );
        if (this.ActionStatus != ActionStatus.Normal)
            AddStateStringValue( Builder, originalBuilderLength, "36", (int)this.ActionStatus );
        if (this.ToBeRegeneratedOnAnotherPlanet)
            AddStateStringValue( Builder, originalBuilderLength, "37", "" );
        if (this.LastPerPlanetTimerStarted > 0)
            AddStateStringValue( Builder, originalBuilderLength, "38", this.LastPerPlanetTimerStarted );
        if (this.InvisibilityCloakFailCount > 0)
            AddStateStringValue( Builder, originalBuilderLength, "39", this.InvisibilityCloakFailCount );
        if (this.FormationOffsetX != 0 || this.FormationOffsetY != 0)
            AddStateStringValues( Builder, originalBuilderLength, "40", this.FormationOffsetX, this.FormationOffsetY );
        // Module slots are written only for unit types that have attachment points. Field 42 lists
        // every entry of Modules in order and writes SERIALIZED_NULL for empty slots, so positions
        // stay aligned. Field 43 then lists the remembered module type for each attachment point
        // as an integer.
        if (this.UnitData.Immutable.ShipAttachmentPoints != null && this.UnitData.Immutable.ShipAttachmentPoints.Length != 0) {
			isFirstValueForVariableField = true;
			for ( int i = 0; i < Modules.Length; i++ ) {
				ForegroundObject FGO = Modules[i];
				if ( isFirstValueForVariableField ) {
					isFirstValueForVariableField = false;
					AddStateStringValue( Builder, originalBuilderLength, "42", FGO == null ? ForegroundObject.SERIALIZED_NULL : FGO.FGObjectNumber.ToString() );
				} else {
					Builder.Append( ":" );
					Builder.Append( FGO == null ? ForegroundObject.SERIALIZED_NULL : FGO.FGObjectNumber.ToString() );
				}
			}
			isFirstValueForVariableField = true;
			for ( int i = 0; i < this.LastModuleTypeToAttachmentPointMappings.Length; i++ ) {
				ForegroundObjectType type = this.LastModuleTypeToAttachmentPointMappings[i];
				if ( isFirstValueForVariableField ) {
					isFirstValueForVariableField = false;
					AddStateStringValue( Builder, originalBuilderLength, "43", (int)type );
				} else {
					Builder.Append( ":" );
					Builder.Append( (int)type );
				}
			}
        }
		if ( this.Unloading )
			AddStateStringValue( Builder, originalBuilderLength, "44", "" );
        // Field 45 is written only if the transport unloaded during the current game second.
        if (this.LastTransportUnloadGameSecond == Game.Instance.GameSecond)
            AddStateStringValue( Builder, originalBuilderLength, "45", this.LastTransportUnloadGameSecond );
        // Written as a flag only when the coordinating ship is the same object this one is
        // guarding.
        if (this.CoordinatingShip != null && this.CoordinatingShip == this.GuardingObject)
            AddStateStringValue( Builder, originalBuilderLength, "46", "" );
		if ( this.SubroutineType != AISubroutineType.None ) {
            AddStateStringValue( Builder, originalBuilderLength, "47", (int)( this.SubroutineType ) );
        }
        if (SubroutineMissions != null && SubroutineMissions.Count > 0) {
            isFirstValueForVariableField = true;
            for (int i = 0; i < this.SubroutineMissions.Count; i++) {
                AISubroutineMissionDescription MD = this.SubroutineMissions[i];
                if (isFirstValueForVariableField) {
                    isFirstValueForVariableField = false;
                    AddStateStringValue(Builder, originalBuilderLength, "48", MD.SerializeToString());
                } else {
                    Builder.Append( ":" ).Append( MD.SerializeToString() );
                }
            }
        }
		if ( this.SubroutineMaturityExperiencePoints != 0 )
			AddStateStringValue( Builder, originalBuilderLength, "49", this.SubroutineMaturityExperiencePoints );
		if ( this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0 ) {
			isFirstValueForVariableField = true;
			for ( int i = 0; i < this.BarracksContainedUnits.Count; i++ ) {
				ForegroundObjectType type = BarracksContainedUnits[i];
				if ( isFirstValueForVariableField ) {
					isFirstValueForVariableField = false;
					AddStateStringValue( Builder, originalBuilderLength, "50", ( (int)type ).ToString() );
				} else {
					Builder.Append( ":" );
					Builder.Append( ( (int)type ).ToString() );
				}
			}
		}
		// A mine hit is kept only if it happened within the last 10 game seconds.
		if ( this.LastDamagedByMineGameSecond > 0 && LastDamagedByMineGameSecond >= Game.Instance.GameSecond - 10 )
			AddStateStringValue( Builder, originalBuilderLength, "51", this.LastDamagedByMineGameSecond );
		// Each unload item is written as "type,amount", and items are joined by ':'. For example,
		// types 3 and 7 with amounts 2 and 1 give "|523,2:7,1".
		if ( this.TransportUnloadQueue != null && this.TransportUnloadQueue.Count > 0 ) {
			isFirstValueForVariableField = true;
			for ( int i = 0; i < TransportUnloadQueue.Count; i++ ) {
				TransportUnloadQueueItem item = TransportUnloadQueue[i];
				if ( isFirstValueForVariableField ) {
					isFirstValueForVariableField = false;
					AddStateStringValue( Builder, originalBuilderLength, "52", ( (int)item.Type ).ToString() );
				} else {
					Builder.Append( ":" );
					Builder.Append( ( (int)item.Type ).ToString() );
				}
				Builder.Append( "," );
				Builder.Append( item.AmountToUnload.ToString() );
			}
		}
		if ( this.TargetOfGalaxyWideChase != null )
			AddStateStringValue( Builder, originalBuilderLength, "53", TargetOfGalaxyWideChase.FGObjectNumber );
		if ( this.AbilityRechargeSeconds > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "54", AbilityRechargeSeconds );
		// The window is 6 seconds for non-AI players and 30 seconds for AI players.
		if ( this.LastDamagedGameSecond > 0 && LastDamagedGameSecond >= Game.Instance.GameSecond - ( UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) )
			AddStateStringValue( Builder, originalBuilderLength, "55", this.LastDamagedGameSecond );
		//armor damage
		if ( this.ArmorDamage > 0 )
			AddStateStringValue( Builder, originalBuilderLength, "56", this.ArmorDamage );
		if ( this.IsAutoExploring )
			AddStateStringValue( Builder, originalBuilderLength, "57", "" );
		if ( this.IsDestinationLockedInForAttackRun )
			AddStateStringValue( Builder, originalBuilderLength, "58", "" );
        // Field 59 is written with an empty value, and then one amount per player is appended,
        // colon-separated, in player-index order. The array is read at every index of
        // Game.Instance.players, so it must hold at least that many entries. Fields 60 and 61
        // below follow the same layout.
        if (this.PlayerReclamationAmounts != null) {
            AddStateStringValue( Builder, originalBuilderLength, "59", "" );
            for (int i = 0; i < Game.Instance.players.Length; i++) {
                if ( i > 0 )
                    Builder.Append( ':' );
                Builder.Append( PlayerReclamationAmounts[i] );
            }
        }
        if (this.PlayerReprocessingAmounts != null) {
            AddStateStringValue( Builder, originalBuilderLength, "60", "" );
            for (int i = 0; i < Game.Instance.players.Length; i++) {
                if ( i > 0 )
                    Builder.Append( ':' );
                Builder.Append( PlayerReprocessingAmounts[i] );
            }
        }
        if (this.PlayerOverloadingAmounts != null) {
            AddStateStringValue( Builder, originalBuilderLength, "61", "" );
            for (int i = 0; i < Game.Instance.players.Length; i++) {
                if ( i > 0 )
                    Builder.Append( ':' );
                Builder.Append( PlayerOverloadingAmounts[i] );
            }
        }

        if (this.BeenFreeThreatSinceGameSecond > 0)
            AddStateStringValue( Builder, originalBuilderLength, "62", this.BeenFreeThreatSinceGameSecond );

        if (this.CarrierOnly_PartialDamageDone > 0) {
            AddStateStringValue( Builder, originalBuilderLength, "63", this.CarrierOnly_PartialDamageDone );
        }
        
        if (this.Flags != ForegroundObjectFlags.None)
            AddStateStringValue( Builder, originalBuilderLength, "64", (int)this.Flags );
        
        // Ends the record. Because this newline is always written, a later call on the same
        // builder starts a new line.
        Builder.Append( "\n" );
	}
	#region helpers for the above method
	/// <summary>
	/// This appends a simple value to a state string.  It will append a separator between two state string vlaeus as needed.
	/// </summary>
	private void AddStateStringValue( StringBuilder Builder, int StartingBuilderLength, string Prefix, int Value ) {
		// A separator is needed only if something was appended since the line began. The check
		// must come before the prefix is added.
		if ( StartingBuilderLength < Builder.Length )
			Builder.Append( "|" );
		// Codes must be exactly two characters, because a reader splits the code from the value by
		// position. Any other length throws.
		if ( Prefix.Length != 2 )
			throw new Exception( "Invalid prefix '" + Prefix + "'!" );
		Builder.Append( Prefix );
		Builder.Append( Value.ToString() );
	}
	private void AddStateStringValue( StringBuilder Builder, int StartingBuilderLength, string Prefix, long Value ) {
		if ( StartingBuilderLength < Builder.Length )
			Builder.Append( "|" );
		if ( Prefix.Length != 2 )
			throw new Exception( "Invalid prefix '" + Prefix + "'!" );
		Builder.Append( Prefix );
		Builder.Append( Value.ToString() );
	}
	/// <summary>
	/// Used with an empty string for flag fields, where the presence of the two-character code is
	/// the whole value.
	/// </summary>
	private void AddStateStringValue( StringBuilder Builder, int StartingBuilderLength, string Prefix, string Value ) {
		if ( StartingBuilderLength < Builder.Length )
			Builder.Append( "|" );
		if ( Prefix.Length != 2 )
			throw new Exception( "Invalid prefix '" + Prefix + "'!" );
		Builder.Append( Prefix );
		Builder.Append( Value.ToString() );
	}
	/// <summary>
	/// This appends a set of simple values to a state string.  It will append a separator between two state string vlaeus as needed.
	/// </summary>
	private void AddStateStringValues( StringBuilder Builder, int StartingBuilderLength, string Prefix, params int[] Values ) {
		if ( StartingBuilderLength < Builder.Length )
			Builder.Append( "|" );
		if ( Prefix.Length != 2 )
			throw new Exception( "Invalid prefix '" + Prefix + "'!" );
		Builder.Append( Prefix );
		bool IsFirstValue = true;
		for ( int i = 0; i < Values.Length; i++ ) {
			int Value = Values[i];
			if ( IsFirstValue )
				IsFirstValue = false;
			else
				Builder.Append( ":" );
			Builder.Append( Value.ToString() );
		}
	}
	/// <summary>
	/// Same layout as the int overload, for long values such as raw fixed-point numbers.
	/// </summary>
	private void AddStateStringValues( StringBuilder Builder, int StartingBuilderLength, string Prefix, params long[] Values ) {
		if ( StartingBuilderLength < Builder.Length )
			Builder.Append( "|" );
		if ( Prefix.Length != 2 )
			throw new Exception( "Invalid prefix '" + Prefix + "'!" );
		Builder.Append( Prefix );
		bool IsFirstValue = true;
		for ( int i = 0; i < Values.Length; i++ ) {
			long Value = Values[i];
			if ( IsFirstValue )
				IsFirstValue = false;
			else
				Builder.Append( ":" );
			Builder.Append( Value.ToString() );
		}
	}
	#endregion
	#endregion
}
