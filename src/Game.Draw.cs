/*
 * Renders one frame of the game view and its HUD from the current game state, guarded by
 * IsRendering so that a nested call returns at once. It picks the fog visibility for the current
 * planet and draws the starfield or galaxy backdrop. It then draws either the planet scene in
 * layered passes or the galaxy map with its planets, routes and names. Early passes set each
 * object's DidRender and refill selectedObjs, which later health, overlay, icon and button steps
 * read. buildingObject and relatedPlayer are recomputed near the end, so the ship-placement checks
 * use the values left by the previous frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public partial class Game {
	public void DrawGame () {
		// Reentry guard: the flag is set before the try block and cleared in its finally, so a
		// call made while a frame is being drawn returns without drawing anything.
		if (IsRendering) return;
		IsRendering = true;

		// While paused, and only when the settings stop the music during a pause, a bluish diffuse
		// offset tints what follows. The offset is switched off again after the galaxy planets are
		// drawn and before the system messages.
		if (RunStatus == RunStatus.Paused && !GameSettings.KeepPlayingMusicWhilePaused ) {
			renderer.DiffuseOffsets = ColorMath.FromRGB(80, 80, 120);
			renderer.UseDiffuseOffset = true;
		}


		// Finds the visible game button with the smallest Bounds.y, which is the one highest on
		// screen. BaseInfoY, the baseline for the info text drawn later, sits 6 pixels above it;
		// for example, a button at y 700.4 rounds to 700 and gives 694.
		HighestVisibleGameButton = null;
		for (int i = 0; i < GameButtonWindow.Instances.Count; i++) {
			GameButtonWindow window = GameButtonWindow.Instances[i];
			if ( window.ShouldBeDrawnNextGUIFrame ) {
				if ( HighestVisibleGameButton == null ) {
					HighestVisibleGameButton = window;
				} else if ( window.Bounds.y < HighestVisibleGameButton.Bounds.y ) {
					HighestVisibleGameButton = window;
				}
			}
		}

		if ( HighestVisibleGameButton != null ) {
			BaseInfoY = Mathf.RoundToInt( HighestVisibleGameButton.Bounds.y ) - 6;
		} else {
			// With no visible button, the info baseline falls back to 10 pixels above the bottom
			// of the base viewport.
			BaseInfoY = ViewportBaseHeight - 10;
		}

		try {
		#region Drawing background
		// Fog visibility for the current planet: Normal when there is no planet, in test mode, or
		// when fog is off. Otherwise it is Normal when team 0 has allied non-blind units there. A
		// planet that was ever scouted (LastScoutedGameSecond above 0) shows wormholes and
		// resources, and an unscouted one shows wormholes only.
		if ( LocalCurrentPlanetNonSim != null && !TestMode && Options.FowType != FogOfWarType.None ) {
			PlanetUnitRollup unitInfo = LocalCurrentPlanetNonSim.TeamUnits[0];
			if ( unitInfo.HumanAlliedNonBlind.Count > 0 ) {
				this.currentVisNonSim = FoWVisibilityType.Normal;
			} else {
				if (LocalCurrentPlanetNonSim.LastScoutedGameSecond > 0) {
					this.currentVisNonSim = FoWVisibilityType.WormholesAndResources;
				} else {
					this.currentVisNonSim = FoWVisibilityType.WormholesOnly;
				}
			}
		} else {
			this.currentVisNonSim = FoWVisibilityType.Normal;
		}

		// The galaxy view is forced off while the run is still at GameStart, so the first frames
		// always show the planet view.
		if (this.RunStatus == RunStatus.GameStart && ShowGalaxyView) {
			ShowGalaxyView = false;
		}

		if (ShowGalaxyView) {
			ApplyNoZoomTransform();
			Starfield.RenderGalaxyView( renderer, false );
		} else {
			int style = BaseStarfieldStyle;
			if (LocalCurrentPlanetNonSim != null) {
				style = LocalCurrentPlanetNonSim.StarfieldStyle;
			}

			// Planetary cloakers are passed to the starfield only when the planet has some and the
			// fog level is not WormholesOnly. Destroyed state, rotation and the offroad flag
			// default to false or 0 when there is no current planet.
			bool showCloakers = LocalCurrentPlanetNonSim != null && LocalCurrentPlanetNonSim.FgPlanetaryCloakers.Count > 0 && Instance.currentVisNonSim != FoWVisibilityType.WormholesOnly;
			Starfield.RenderStarfield( renderer, style, false, showCloakers, LocalCurrentPlanetNonSim != null && LocalCurrentPlanetNonSim.IsDestroyed, LocalCurrentPlanetNonSim != null ? LocalCurrentPlanetNonSim.PlanetRotationDegreesNonSim : 0, LocalCurrentPlanetNonSim != null && LocalCurrentPlanetNonSim.IsOffroad );
		}
		#endregion

		#region Background objects
		if ( !ShowGalaxyView ) {
			ApplyNoZoomTransform();
			// The zoom bands scale with MaxZoom / Zoom: at a ratio of 1 the value is 40, and at a
			// ratio of 2 it is 80. Two horizontal bands that thick are drawn, one near the top
			// edge and one mirrored near the bottom edge.
			int zoomIndicatorPoint = ((MaxZoom / Zoom) * 40).IntValue;
			renderer.DrawLineHorizontal( 0, ViewportBaseWidth, zoomIndicatorPoint - 1, zoomIndicatorPoint, ColorMath.ZoomIndicator, DrawIn.ScreenUnits, DrawLayer.ZoomIndicator );
			renderer.DrawLineHorizontal( 0, ViewportBaseWidth, ViewportBaseHeight - ( zoomIndicatorPoint - 1 ), zoomIndicatorPoint, ColorMath.ZoomIndicator, DrawIn.ScreenUnits, DrawLayer.ZoomIndicator );
		}
		#endregion

		// Right and bottom edges of the viewport, used with ViewportX and ViewportY to skip any
		// object whose display bounds lie wholly outside it.
		int renderVisBorderX = ViewportX + ViewportWidth;
		int renderVisBorderY = ViewportY + ViewportHeight;

		// selectedObjs is rebuilt on every frame, either by the visibility pass in planet view or
		// by the galaxy-view loop. The selection-derived steps near the end read it after that.
		selectedObjs.Clear();

		if ( LocalCurrentPlanetNonSim != null && !ShowGalaxyView ) {
			#region On-planet stuff
			////////////////////////
			// On-planet stuff
			ApplyZoomTransform();

			// The two range circles are centred on the screen point of world origin (0,0) and
			// drawn in screen space, so their size comes from Zoom. 80000/512 is 156.25 and
			// 60000/512 is 117.1875, each multiplied by Zoom before it is passed as the image
			// scale.
			if ( !Instance.GameSettings.DisableGravWellDisplay ) {
				ApplyNoZoomTransform();
				ZenmevelPoint centerScreen = Instance.PointToCursor( 0, 0 );
				{ //center grav well
					FInt scaledRange = (FInt)80000 / (FInt)512;
					scaledRange *= Instance.Zoom;

					renderer.DrawImageScaled( Circle.RangeImage, centerScreen.X, centerScreen.Y,
											ColorMath.MainDisplayCanMoveWithoutPenaltyCircle,
											ShaderType.Normal, Circle.OneEighthRotationDegreesFloatNonSim,
											scaledRange.ToFloatNonSim(), DrawFrom.CenterScreen,
											DrawLayer.PlanetBuildRadii );
				}
				{
					FInt scaledRange = (FInt)60000 / (FInt)512;
					scaledRange *= Instance.Zoom;

					renderer.DrawImageScaled( Circle.RangeImage, centerScreen.X, centerScreen.Y,
											ColorMath.MainDisplayCanBuildCircle,
											ShaderType.Normal, Circle.OneEighthRotationDegreesFloatNonSim,
											scaledRange.ToFloatNonSim(), DrawFrom.CenterScreen,
											DrawLayer.PlanetBuildRadii );
				}
				// Restores the zoomed transform that the on-planet drawing expects after the
				// screen-space circles.
				ApplyZoomTransform();
			}

			List<ForegroundObject>[] allUnitLists = LocalCurrentPlanetNonSim.AllUnitLists;
			List<ForegroundObject> moveObjs;
			PlanetUnitRollup unitInfo = LocalCurrentPlanetNonSim.TeamUnits[0];

			//draw space stuff under units here
				bool doRFAndMoveIndicators = ActiveKeyBinds[(int)KeyBind.ShowRanges];
				bool doEnemyRangeIndicators = ActiveKeyBinds[(int)KeyBind.RangeAndMoveIndicatorsForCursorOver];

				// Clears the per-frame range-drawing state before any counter-shot or attack range
				// is drawn below.
				ForegroundObject.ResetRangeDrawingData();

				#region Draw ZOM move indicators
				if ( doRFAndMoveIndicators ) {
					ApplyZoomTransform();

					bool isPlacement = this.InputMode == InputMode.ShipPlacement;
					ForegroundObject planetCounter = null;
					//draw the "planet radius" circles
					//NOTE: needs to be under exofields
					for ( int i = 0; i < unitInfo.HumanRenderAlliedCounterShooters.Count; i++ ) {
						planetCounter = unitInfo.HumanRenderAlliedCounterShooters[i];
						if ( !isPlacement ) {
							if (this.ActiveKeyBinds[(int)KeyBind.RangeAndMoveIndicatorForSelectionType]) {
								if ( !planetCounter.IsSelectedNonSim ) {
									continue;
								}
							} else {
								if ( !planetCounter.CursorIsOver && //these can be big so we want to skip if ANY of these are true
									 !planetCounter.IsSelectedNonSim ) {
									continue;
								}
							}
						}
						planetCounter.RenderCounterShotRange( this.renderer, true );
					}

					// Only in placement mode, force-field ranges of allied force fields are also
					// shown, either when the field is on or while the unit is still self-building.
					if ( isPlacement ) {
						planetCounter = null;
						//draw the "planet radius" circles
						for ( int i = 0; i < unitInfo.HumanRenderAlliedAllForceFields.Count; i++ ) {
							planetCounter = unitInfo.HumanRenderAlliedAllForceFields[i];
							if ( !planetCounter.IsSelfBuilding ) {
								if ( !planetCounter.IsForceFieldOn ) {
									continue;
								}
							}
							planetCounter.RenderCounterShotRange( this.renderer, true );
						}
					}
				}
				#endregion

				if ( ContextMenuWindow.Instance.ShouldDrawDestination ) {
					ApplyNoZoomTransform();
					// The destination marker follows the mouse while it is being set, or otherwise
					// the stored world point converted to the screen. It falls back to a (0,0)
					// point, and each marker is drawn only when Mat.IsPointEmpty does not treat
					// its point as empty.
					ZenmevelPoint destinationPoint = ContextMenuWindow.Instance.IsSettingDestination ? ZenmevelMouseInput.NonGUIInstance.ScreenPoint :
												  ( !Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) ?
														Instance.PointToCursor( ContextMenuWindow.Instance.DestinationPoint ) :
														ZenmevelPoint.Create( 0, 0 ) );
					if ( !Mat.IsPointEmpty( destinationPoint ) ) {
						// Half-size 24 gives a blue X 48 pixels across, made of two crossing
						// diagonals.
						int destinationHalf = 24;
						renderer.DrawLineAngled( destinationPoint.X - destinationHalf, destinationPoint.Y - destinationHalf,
												 destinationPoint.X + destinationHalf, destinationPoint.Y + destinationHalf,
												 2, ColorMath.Blue,
												 DrawIn.ScreenUnits,
												 DrawLayer.ShipHudLinesBySeries );
						renderer.DrawLineAngled( destinationPoint.X + destinationHalf, destinationPoint.Y - destinationHalf,
												 destinationPoint.X - destinationHalf, destinationPoint.Y + destinationHalf,
												 2, ColorMath.Blue,
												 DrawIn.ScreenUnits,
												 DrawLayer.ShipHudLinesBySeries );
					}
					// The point-on-circle marker is chosen the same way as the destination, but it
					// is drawn as a smaller orange X, 24 pixels across. When a destination is also
					// shown, a thinner orange line joins the two points.
					ZenmevelPoint pointOnCircle = ContextMenuWindow.Instance.IsSettingPointOnCircle ? ZenmevelMouseInput.NonGUIInstance.ScreenPoint :
											   ( !Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) ?
													Instance.PointToCursor( ContextMenuWindow.Instance.PointOnCircle ) :
													ZenmevelPoint.Create( 0, 0 ) );
					if ( !Mat.IsPointEmpty( pointOnCircle ) ) {
						int destinationHalf = 12; //note that this is the "radius", so 1/2 width
						renderer.DrawLineAngled( pointOnCircle.X - destinationHalf, pointOnCircle.Y - destinationHalf,
												 pointOnCircle.X + destinationHalf, pointOnCircle.Y + destinationHalf,
												 2, ColorMath.Orange,
												 DrawIn.ScreenUnits,
												 DrawLayer.ShipHudLinesBySeries );
						renderer.DrawLineAngled( pointOnCircle.X + destinationHalf, pointOnCircle.Y - destinationHalf,
												 pointOnCircle.X - destinationHalf, pointOnCircle.Y + destinationHalf,
												 2, ColorMath.Orange,
												 DrawIn.ScreenUnits,
												 DrawLayer.ShipHudLinesBySeries );
						if ( !Mat.IsPointEmpty( destinationPoint ) ) {
							renderer.DrawLineAngled( pointOnCircle.X, pointOnCircle.Y,
													 destinationPoint.X, destinationPoint.Y,
													 1.5f, ColorMath.Orange,
													 DrawIn.ScreenUnits,
													 DrawLayer.ShipHudLinesBySeries );
						}
					}
				}

				#region Other obj layer - space trash
				// Space trash is skipped under the WormholesOnly fog level or when junk display is
				// off. Each object's DidRender is reset and set again only if its bounds overlap
				// the viewport.
				if ( this.currentVisNonSim != FoWVisibilityType.WormholesOnly && !this.GameSettings.DisableJunkRockDisplay ) {
					//NOTE: this gets ignored for the "wormholes only" fog of war
					//other
					ApplyZoomTransform();
					for ( int i = 0; i < LocalCurrentPlanetNonSim.FgOther.Count; i++ ) {
						OtherObject obj = LocalCurrentPlanetNonSim.FgOther[i];
						ZenmevelRectangle objBounds = obj.CalculateDisplayBounds();
						obj.DidRender = false;
						if ( objBounds.Right < ViewportX ||
							 objBounds.Bottom < ViewportY ||
							 objBounds.X > renderVisBorderX ||
							 objBounds.Y > renderVisBorderY ) continue;

						obj.DidRender = true;
						obj.Render( renderer, DrawLayer.SpaceTrashBySeries );
					}
				}
				#endregion

				#region Power layers - obstacles and resources
				// invertWormholeLayers is the ShowWormholesOnTopOfShips binding, flipped when
				// AlwaysDisplayWormholeNamesTopmost is set. It decides whether wormhole text and
				// health are drawn in the early HUD pass or after the ships. wormholeNameLayer
				// follows the binding alone.
				bool invertWormholeLayers = ActiveKeyBinds[(int)KeyBind.ShowWormholesOnTopOfShips];
				DrawLayer wormholeNameLayer = ActiveKeyBinds[(int)KeyBind.ShowWormholesOnTopOfShips] ? DrawLayer.WormholesHighBySeries : DrawLayer.WormholesLowBySeries;
				if (GameSettings.AlwaysDisplayWormholeNamesTopmost) invertWormholeLayers = !invertWormholeLayers;
				
				// Resources that have a far-zoom image are drawn first, in screen space at far
				// zoom. The second loop, under the zoomed transform, draws those without such an
				// image, so each resource is handled by exactly one of the two loops.
				if (renderer.IsFarZoom) ApplyNoZoomTransform(); else ApplyZoomTransform();
				//wormholes and resource levels under the planets
				
				foreach (OtherObject baseObj in LocalCurrentPlanetNonSim.FgResources) {
					if (baseObj.Animator.FarZoomImage == null) continue;

					ZenmevelRectangle objBounds = baseObj.CalculateDisplayBounds();
					baseObj.DidRender = false;
					if (objBounds.Right < ViewportX ||
						objBounds.Bottom < ViewportY ||
						objBounds.X > renderVisBorderX ||
						objBounds.Y > renderVisBorderY) {
						continue;
					}
					// Under WormholesOnly fog, only wormhole-type resources get through. Wormholes
					// use the wormhole layer and other resources use the far-zoom or main resource
					// layer.
					if (this.currentVisNonSim == FoWVisibilityType.WormholesOnly && !baseObj.TypeData.IsWormhole) continue;

					baseObj.DidRender = true;
					if (baseObj.TypeData.Type == ForegroundObjectType.Wormhole)
						baseObj.Render(renderer, wormholeNameLayer);
					else
						baseObj.Render(renderer, renderer.IsFarZoom ? DrawLayer.FarZoomResourcesBySeries : DrawLayer.MainResourcesBySeries);
				}
				// AI wormholes are hidden completely under WormholesOnly fog. DidRender is set for
				// every one that passes culling, but only those without a parent ship are drawn,
				// in render pass 1.
				foreach ( ForegroundObject baseObj in LocalCurrentPlanetNonSim.FgAIWormholes ) {
						if (baseObj.UnitData.Immutable.Animator.FarZoomImage == null) continue;

						ZenmevelRectangle objBounds = baseObj.CalculateDisplayBounds();
						baseObj.DidRender = false;
						if (objBounds.Right < ViewportX ||
							objBounds.Bottom < ViewportY ||
							objBounds.X > renderVisBorderX ||
							objBounds.Y > renderVisBorderY ||
							this.currentVisNonSim == FoWVisibilityType.WormholesOnly ) {
							continue;
						}
						baseObj.DidRender = true;

					if ( baseObj.ParentShip == null )
						baseObj.Render( renderer, 1, wormholeNameLayer );

				}
				ApplyZoomTransform();
				foreach (OtherObject baseObj in LocalCurrentPlanetNonSim.FgResources) {
					if (baseObj.Animator.FarZoomImage != null) continue;


					ZenmevelRectangle objBounds = baseObj.CalculateDisplayBounds();
					baseObj.DidRender = false;
					if (objBounds.Right < ViewportX ||
						objBounds.Bottom < ViewportY ||
						objBounds.X > renderVisBorderX ||
						objBounds.Y > renderVisBorderY) {
						continue;
					}
					if (this.currentVisNonSim == FoWVisibilityType.WormholesOnly && !baseObj.TypeData.IsWormhole) continue;

					baseObj.DidRender = true;
					if (baseObj.TypeData.Type == ForegroundObjectType.Wormhole)
						baseObj.Render(renderer, wormholeNameLayer);
					else
						baseObj.Render(renderer, renderer.IsFarZoom ? DrawLayer.FarZoomResourcesBySeries : DrawLayer.MainResourcesBySeries);
				}

				// HUD text for resources and health for AI wormholes that rendered this frame.
				// Wormhole entries are skipped here when the layers are inverted, and are drawn
				// instead in the HUD block after the ships.
				if ( IsHUDEnabled ) {
					ApplyNoZoomTransform();
					for (int i = 0; i < LocalCurrentPlanetNonSim.FgResources.Count; i++) {
						OtherObject obj = LocalCurrentPlanetNonSim.FgResources[i];
						if (!obj.DidRender) continue;
						if (invertWormholeLayers && obj.TypeData.Type == ForegroundObjectType.Wormhole) continue;

						obj.RenderTextOverlay( renderer );
					}
					for ( int i = 0; i < LocalCurrentPlanetNonSim.FgAIWormholes.Count; i++ ) {
						ForegroundObject obj = LocalCurrentPlanetNonSim.FgAIWormholes[i];
						if ( !obj.DidRender ) continue;
						if ( invertWormholeLayers && obj.UnitData.Immutable.Type == ForegroundObjectType.Wormhole ) continue;


						obj.RenderHealth( renderer, false );
					}
				}

				#endregion

				#region Fog

				// Camouflage images share the space-trash condition. They are drawn on the
				// space-trash layer at each object's centre and rotation, scaled by RenderScale.
				if ( this.currentVisNonSim != FoWVisibilityType.WormholesOnly && !this.GameSettings.DisableJunkRockDisplay ) {
					ApplyZoomTransform();
					//draw the camouflages
					for ( int j = 0; j < allUnitLists.Length; j++ ) {
						moveObjs = allUnitLists[j];
						for ( int i = 0; i < moveObjs.Count; i++ ) {
							ForegroundObject obj = moveObjs[i];
							if ( !obj.IsCamouflaged ) continue;
							GameImage camouflageImage = obj.GetCamouflageImage();
							if ( camouflageImage == null ) continue;

							ZenmevelRectangle objBounds = obj.CalculateDisplayBounds();
							obj.DidRender = false;
							if ( objBounds.Right < ViewportX ||
								 objBounds.Bottom < ViewportY ||
								 objBounds.X > renderVisBorderX ||
								 objBounds.Y > renderVisBorderY ) continue;
							// Under reduced fog, a camouflaged object is shown only if it is
							// stationary, not a module, and already existed when its planet, or
							// its cold-storage planet, was last scouted. For example, with
							// LastScoutedGameSecond 500, an object existing since 450 is shown and
							// one existing since 600 is not.
							if ( this.currentVisNonSim != FoWVisibilityType.Normal &&
								 !( obj.UnitData.MoveSpeed <= 0 &&
									obj.UnitData.Immutable.ShipType != ShipType.ShipModule &&
									( !( obj.CurrentPlanet == null ||
										 obj.ExistedSinceGameSecond > obj.CurrentPlanet.LastScoutedGameSecond ) ||
									  ( obj.ColdStoragePlanet != null &&
										!( obj.ExistedSinceGameSecond > obj.ColdStoragePlanet.LastScoutedGameSecond ) ) ) ) ) continue;

							obj.DidRender = true;
							renderer.DrawImageScaled( camouflageImage, obj.LocationCenter.X,
													  obj.LocationCenter.Y, ColorMath.White,
													  ShaderType.Normal,
													  obj.rotationDegreesNonSim,
													  renderer.RenderScale, DrawFrom.CenterGameUnits,
													  DrawLayer.SpaceTrashBySeries );
						}
					}
				}
				#endregion

				#region Attack lines under ships
				// Attack ranges are drawn only under Normal fog. With the selection-type binding
				// they are drawn for selected objects, or modules of a selected parent. Otherwise
				// an unselected object still shows when hovered, or when the enemy-range binding
				// is held and it is a minor faction or not on the local team.
				if ( doRFAndMoveIndicators ) {
					if ( this.currentVisNonSim == FoWVisibilityType.Normal ) {
						ApplyNoZoomTransform();
						for ( int j = 0; j < allUnitLists.Length; j++ ) {

							moveObjs = allUnitLists[j];
							for ( int i = 0; i < moveObjs.Count; i++ ) {
								ForegroundObject obj = moveObjs[i];

								if (ActiveKeyBinds[(int)KeyBind.RangeAndMoveIndicatorForSelectionType]) {
									if (!obj.IsSelectedNonSim && (obj.ParentShip == null || !obj.ParentShip.IsSelectedNonSim))
											continue;
								} else {
									if (!obj.IsSelectedNonSim && (obj.ParentShip == null || !obj.ParentShip.IsSelectedNonSim)) {
										if (!(doEnemyRangeIndicators
												&& (obj.ActionStatus == ActionStatus.MinorFaction || !Player.AreSameTeam(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), obj.UnitData.PlayerNumber)))
												&& !obj.CursorIsOver)
											continue; //in this instance, all enemy or minor faction attack ranges are too much
									}
								}
								obj.RenderAttackRange(renderer, obj.CursorIsOver);
							}
						}
					}
				}
				#endregion

				#region Items under units when zoomed out

				// Per-frame reset of the hover target and of the six selection-rectangle tallies
				// before the visibility pass recounts them.
				objectWithCursorOver = null;

				SelectionRectangleAllMy = 0;
				SelectionRectangleAllAllied = 0;
				SelectionRectangleAllEnemy = 0;

				SelectionRectangleMilitaryMy = 0;
				SelectionRectangleMilitaryAllied = 0;
				SelectionRectangleMilitaryEnemy = 0;

				// Tallies are only updated for a drag rectangle wider and taller than 10. A
				// smaller drag leaves all six counts at zero.
				bool updateSelRect = SelectionRectangle.Width > 10 && SelectionRectangle.Height > 10;

				// Screen-space margins 60 pixels beyond each edge of the base viewport. At far
				// zoom, objects whose WorkingScreenCenter falls outside them are culled.
				int leftMargin = -60;
                int topMargin = -60;
                int rightMargin = ViewportBaseWidth + 60;
                int bottomMargin = ViewportBaseHeight + 60;

                // With icon grouping at far zoom, this pass only marks which objects render and
                // collects the selected ones. Modules are dropped before the screen test, and the
                // selection counts come from FarZoomIconCombination instead of the per-object
                // tally.
                if ( renderer.IsFarZoom && Instance.GameSettings.IconGroupingDistance != 0 ) {
					for ( int j = 0; j < allUnitLists.Length; j++ ) {
						moveObjs = allUnitLists[j];
						for ( int i = 0; i < moveObjs.Count; i++ ) {
							ForegroundObject obj = moveObjs[i];
							obj.DidRender = false;
							// Under reduced fog, an object stays visible if it belongs to the
							// local team and is not a minor faction, or if it passes the same
							// stationary, already-scouted test used for camouflage. Failing
							// objects keep DidRender false.
							if ( this.currentVisNonSim != FoWVisibilityType.Normal &&
								 !( Player.AreSameTeam( obj.UnitData.PlayerNumber,
														Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) &&
									obj.ActionStatus != ActionStatus.MinorFaction ) &&
								 !( obj.UnitData.MoveSpeed <= 0 &&
									obj.UnitData.Immutable.ShipType != ShipType.ShipModule &&
									( !( obj.CurrentPlanet == null ||
										 obj.ExistedSinceGameSecond > obj.CurrentPlanet.LastScoutedGameSecond ) ||
									  ( obj.ColdStoragePlanet != null &&
										!( obj.ExistedSinceGameSecond > obj.ColdStoragePlanet.LastScoutedGameSecond ) ) ) ) ) continue;
							if ( obj.UnitData.Immutable.ShipType == ShipType.ShipModule ) continue;

							//we have to calculate these now, because we need them next
							if ( renderer.IsFarZoom )
								obj.WorkingScreenCenter = Instance.PointToCursor( obj.LocationCenter );

							// Selected objects are added to selectedObjs before the screen-margin
							// test, so a selection is kept even when it is off screen.
							if ( obj.IsSelectedNonSim ) {
								selectedObjs.Add( obj );
							} else {
								bool mightShowObj;
								if ( renderer.IsFarZoom ) {
									if ( obj.WorkingScreenCenter.X < leftMargin ||
										 obj.WorkingScreenCenter.X > rightMargin ||
										 obj.WorkingScreenCenter.Y < topMargin ||
										 obj.WorkingScreenCenter.Y > bottomMargin ) continue;
								} else { //the non-zoom case is for a smarter way of rendering
									ZenmevelRectangle objBounds = obj.CalculateDisplayBounds();
									mightShowObj = objBounds.Right >= ViewportX &&
												   objBounds.Bottom >= ViewportY &&
												   objBounds.X <= renderVisBorderX &&
												   !( objBounds.Y > renderVisBorderY );
									if ( !mightShowObj &&
									  !( ActiveKeyBinds[(int)KeyBind.PathfindingPathsForCursorOver] &&
										obj.DestinationPoint.X >= 0 &&
										Player.AreSameTeam( obj.UnitData.PlayerNumber,
															Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) ) continue;
								}
							}

							obj.DidRender = true;
						}
					}
					//must get the icon groups before rendering objs, otherwise the shot lines will show up above the icons they should be behind
					FarZoomIconCombination.ResetIconGroupDataForNextCycle( LocalCurrentPlanetNonSim.PlanetNumber );
					FarZoomIconCombination.UpdateIconGroups( allUnitLists );
					FarZoomIconCombination.GetSelectionCountsByAllegiance( updateSelRect );
				} else { //go by the closer zoom levels
					// Without icon grouping, each object that passes the fog test is counted into
					// the selection-rectangle tallies, then culled and marked for rendering.
					for ( int j = 0; j < allUnitLists.Length; j++ ) {
						moveObjs = allUnitLists[j];
						for ( int i = 0; i < moveObjs.Count; i++ ) {
							ForegroundObject obj = moveObjs[i];
							obj.DidRender = false;
							if ( this.currentVisNonSim != FoWVisibilityType.Normal &&
								 !( Player.AreSameTeam( obj.UnitData.PlayerNumber,
														Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) &&
									obj.ActionStatus != ActionStatus.MinorFaction ) &&
								 !( obj.UnitData.MoveSpeed <= 0 &&
									obj.UnitData.Immutable.ShipType != ShipType.ShipModule &&
									( !( obj.CurrentPlanet == null ||
										 obj.ExistedSinceGameSecond > obj.CurrentPlanet.LastScoutedGameSecond ) ||
									  ( obj.ColdStoragePlanet != null &&
										!( obj.ExistedSinceGameSecond > obj.ColdStoragePlanet.LastScoutedGameSecond ) ) ) ) ) continue;

							if ( updateSelRect &&
								 obj.UnitData.Immutable.ShipType != ShipType.ShipModule ) {
								// Minor factions are counted by stance: EnemyToAll and AIAlly as
								// enemy, PlayerAlly and AllyToAll as allied, and other stances not
								// at all. An object with AttackPower above 0 also counts as
								// military; for example, three own ships of which two are armed
								// give AllMy 3 and MilitaryMy 2.
								if ( Mat.RectIntersectsCircle( SelectionRectangle, obj.LocationCenter, obj.UnitData.Immutable.LoneUnitRadius ) ) {
									if ( obj.ActionStatus == ActionStatus.MinorFaction ) {
										switch ( obj.UnitData.Immutable.MinorFactionStance ) {
											case MinorFactionStance.EnemyToAll:
											case MinorFactionStance.AIAlly:
												SelectionRectangleAllEnemy++;
												if ( obj.UnitData.AttackPower > 0 )
													SelectionRectangleMilitaryEnemy++;
												break;
											case MinorFactionStance.PlayerAlly:
											case MinorFactionStance.AllyToAll:
												SelectionRectangleAllAllied++;
												if ( obj.UnitData.AttackPower > 0 )
													SelectionRectangleMilitaryAllied++;
												break;
										}
									} else {
										// For non-minor objects, the local player's own units
										// count as "my" and teammates as allied. Enemies count
										// only when not fully cloaked.
										if ( obj.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) {
											SelectionRectangleAllMy++;
											if ( obj.UnitData.AttackPower > 0 )
												SelectionRectangleMilitaryMy++;
										} else if ( Player.AreSameTeam( obj.UnitData.PlayerNumber,
																		Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) {
											SelectionRectangleAllAllied++;
											if ( obj.UnitData.AttackPower > 0 )
												SelectionRectangleMilitaryAllied++;
										} else {
											if ( !( obj.CloakingLevel == CloakingLevel.Full ) ) { //do not count enemy cloaked ships
												SelectionRectangleAllEnemy++;
												if ( obj.UnitData.AttackPower > 0 )
													SelectionRectangleMilitaryEnemy++;
											}
										}
									}
								}

							}
							//skip modules
							if ( renderer.IsFarZoom && obj.UnitData.Immutable.ShipType == ShipType.ShipModule ) continue;
							//if we're at far zoom, we have to calculate the object apparent position instead of the actual one
							if ( renderer.IsFarZoom )
								obj.WorkingScreenCenter = Instance.PointToCursor( obj.LocationCenter );
							if ( obj.IsSelectedNonSim ) {
								selectedObjs.Add( obj );
							} else {
								bool mightShowObj;
								if ( renderer.IsFarZoom ) {
									if ( obj.WorkingScreenCenter.X < leftMargin ||
										 obj.WorkingScreenCenter.X > rightMargin ||
										 obj.WorkingScreenCenter.Y < topMargin ||
										 obj.WorkingScreenCenter.Y > bottomMargin ) continue;
								} else { //the non-zoom case is for a smarter way of rendering
									ZenmevelRectangle objBounds = obj.CalculateDisplayBounds();
									mightShowObj = objBounds.Right >= ViewportX &&
												   objBounds.Bottom >= ViewportY &&
												   objBounds.X <= renderVisBorderX &&
												   !( objBounds.Y > renderVisBorderY );
									// An off-screen object is still marked rendered when
									// ShowAllMyShipPathLines is held, it has a destination with X
									// at or above 0, and it is on the local team.
									if ( !mightShowObj &&
									  !( ActiveKeyBinds[(int)KeyBind.ShowAllMyShipPathLines] &&
										obj.DestinationPoint.X >= 0 &&
										Player.AreSameTeam( obj.UnitData.PlayerNumber,
															Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) ) continue;
								}
							}
							// Hover state is refreshed only for objects that passed culling in
							// this branch. The icon-grouping branch does not call SetCursorIsOver.
							obj.SetCursorIsOver( renderer.IsFarZoom, true );

							obj.DidRender = true;
						}
					}
				}
				#endregion

				#region Draw moving objects, part 1
				//NOTE - the below may look like a mess, but it's to keep the camouflage etc below ships
				//this renders the parent ships
				if ( renderer.IsFarZoom && Instance.GameSettings.IconGroupingDistance != 0 ) {
					RenderShipToShipLines( allUnitLists );
					FarZoomIconCombination.RenderIconGroups( renderer );
				} else {
					if ( renderer.IsFarZoom ) ApplyNoZoomTransform();
					else ApplyZoomTransform();

					// Underlays go to the far-zoom or main underlay layer depending on the zoom.
					// Render pass 0 draws parent ships, plus their modules when not at far zoom.
					DrawLayer shipFxBorderLayer = renderer.IsFarZoom ? DrawLayer.FarZoomShipUnderlaysBySeries : DrawLayer.MainShipUnderlaysBySeries;

					for ( int j = 0; j < allUnitLists.Length; j++ ) {
						moveObjs = allUnitLists[j];
						for ( int i = 0; i < moveObjs.Count; i++ ) {
							ForegroundObject obj = moveObjs[i];
							if ( !obj.DidRender ) continue;
							if ( obj.ParentShip == null ) {
								obj.Render( renderer, 0, shipFxBorderLayer );
								if ( !renderer.IsFarZoom && obj.Modules != null ) {
									ForegroundObject[] array = obj.Modules;
									for ( int k = 0; k < array.Length; k++ ) {
										ForegroundObject module = array[k];
										if ( module != null ) module.Render( renderer, 0, shipFxBorderLayer );
									}
								}
							}
							// Hover target: the first hovered object wins. A later hovered one
							// replaces it only if the zoom is far or the current one is not a
							// module, and either we are zoomed in and the new one is a module, or
							// the current one is on the local team. So a module stays picked once
							// chosen while zoomed in.
							if ( obj.CursorIsOver ) {
								if ( objectWithCursorOver == null ) {
									objectWithCursorOver = obj;
								} else {
									if ( renderer.IsFarZoom || objectWithCursorOver.UnitData.Immutable.ShipType != ShipType.ShipModule ) { //modules below are only relevant when zoomed in
										if ( !renderer.IsFarZoom &&
											 obj.UnitData.Immutable.ShipType == ShipType.ShipModule ) {
											//if we're zoomed in and this is a module, set to this
											objectWithCursorOver = obj;
										} else if ( Player.AreSameTeam( objectWithCursorOver.UnitData.PlayerNumber,
																		Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) {
											objectWithCursorOver = obj;
										}
									}
								}
							}
						}
					}

					// Ship-to-ship lines are drawn between render pass 0 and passes 1 and 2 of the
					// parents and their modules. The zoomed transform is restored before those
					// passes.
					RenderShipToShipLines( allUnitLists );
					ApplyZoomTransform();
					//this renders the parent ships
					for ( int j = 0; j < allUnitLists.Length; j++ ) {
						moveObjs = allUnitLists[j];
						for ( int i = 0; i < moveObjs.Count; i++ ) {
							ForegroundObject obj = moveObjs[i];
							if ( !obj.DidRender ) continue;
							if ( obj.ParentShip != null ) continue;
							obj.Render( renderer, 1, shipFxBorderLayer );
							obj.Render( renderer, 2, shipFxBorderLayer );
							if ( obj.Modules != null ) {
								ForegroundObject[] array = obj.Modules;
								for ( int k = 0; k < array.Length; k++ ) {
									ForegroundObject module = array[k];
									if ( module != null ) {
										module.Render( renderer, 1, shipFxBorderLayer );
										module.Render( renderer, 2, shipFxBorderLayer );
									}
								}
							}
						}
					}
				}

				//this renders the children
				//note that this has to go after the above!
				RenderOtherMoving();
				#endregion

				#region Draw moving objects health
				// Health bars use the group bars when icon grouping is active. Otherwise every
				// rendered object gets RenderHealth with true in one full pass, then with false in
				// a second pass.
				if ( IsHUDEnabled ) {
					if ( renderer.IsFarZoom && Instance.GameSettings.IconGroupingDistance != 0 ) {
						FarZoomIconCombination.RenderIconGroupHealthBars(renderer);
					} else {
						ApplyNoZoomTransform();
						for ( int j = 0; j < allUnitLists.Length; j++ ) {
							moveObjs = allUnitLists[j];
							for ( int i = 0; i < moveObjs.Count; i++ ) {
								ForegroundObject obj = moveObjs[i];
								if ( !obj.DidRender ) continue;
								obj.RenderHealth( renderer, true );
							}
						}
						ApplyNoZoomTransform();
						for ( int j = 0; j < allUnitLists.Length; j++ ) {
							moveObjs = allUnitLists[j];
							for ( int i = 0; i < moveObjs.Count; i++ ) {
								ForegroundObject obj = moveObjs[i];
								if ( !obj.DidRender ) continue;
								obj.RenderHealth( renderer, false );
							}
						}
					}
				}
				#endregion

			#region Force fields
			// Ship-based force fields are drawn first. They are visible under Normal fog, or for
			// local-team objects that are not minor factions.
			ApplyZoomTransform();
			for ( int j = 0; j < allUnitLists.Length; j++ ) {
				moveObjs = allUnitLists[j];
				for ( int i = 0; i < moveObjs.Count; i++ ) {
					ForegroundObject obj = moveObjs[i];
					if ( !obj.UnitData.Immutable.IsShipBasedForceField ) continue;
					if ( this.currentVisNonSim == FoWVisibilityType.Normal ||
						 ( Player.AreSameTeam( obj.UnitData.PlayerNumber,
											   Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) &&
						   obj.ActionStatus != ActionStatus.MinorFaction ) )
						obj.RenderForceField( renderer, false, renderVisBorderY, renderVisBorderX );
				}
			}
			ApplyZoomTransform();
			for ( int j = 0; j < allUnitLists.Length; j++ ) {
				moveObjs = allUnitLists[j];
				for ( int i = 0; i < moveObjs.Count; i++ ) {
					ForegroundObject obj = moveObjs[i];
					// Temporary invincibility is drawn as a force field with the second argument
					// true, using the same visibility rule, before the type check below can skip
					// the object.
					if ( obj.GetHasTemporaryInvincibility() ) {
						if ( this.currentVisNonSim == FoWVisibilityType.Normal ||
							 ( Player.AreSameTeam( obj.UnitData.PlayerNumber,
												   Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) &&
							   obj.ActionStatus != ActionStatus.MinorFaction ) )
							obj.RenderForceField( renderer, true, renderVisBorderY, renderVisBorderX );
					}
					// Remaining force fields come from units that create one or have an exo-shield
					// type. Ship-based ones are skipped here because the first loop already drew
					// them.
					if ( ( !obj.UnitData.Immutable.CreatesForceField && obj.UnitData.Immutable.ExoShieldShipType == ShipType.None ) ||
						 obj.UnitData.Immutable.IsShipBasedForceField ) continue;
					if ( this.currentVisNonSim == FoWVisibilityType.Normal ||
						 ( Player.AreSameTeam( obj.UnitData.PlayerNumber,
											   Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) &&
						   obj.ActionStatus != ActionStatus.MinorFaction ) )
						obj.RenderForceField( renderer, false, renderVisBorderY, renderVisBorderX );
				}
			}
			#endregion

			#region Flares and overlays
			// Flares are drawn only when some exist and HideFlares is not held. Each flare shows
			// only if it came from a player on the local team.
			if ( LocalCurrentPlanetNonSim.Flares.Count > 0 && !ActiveKeyBinds[(int)KeyBind.HideFlares] ) {
				ApplyNoZoomTransform();
				foreach ( Flare flare in LocalCurrentPlanetNonSim.Flares ) {
					if ( Player.AreSameTeam( flare.FromPlayer, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) )
						flare.Render( renderer );
				}
			}

			// When team 0 sees enemy attrition emitters under Normal fog, the attrition colour is
			// advanced and drawn at alpha 80 on the darkness layer as a line as wide as the base
			// viewport.
			if ( this.currentVisNonSim == FoWVisibilityType.Normal && LocalCurrentPlanetNonSim != null &&
				 LocalCurrentPlanetNonSim.TeamUnits[0].EnemyAttritionEmitters.Count > 0 ) {
				ApplyNoZoomTransform();
				attritionColors.Update();
				renderer.DrawLineVertical( ViewportBaseWidth / 2, 0, ViewportBaseWidth, ViewportBaseWidth,
										   ColorMath.FromARGB( 80, attritionColors.CurrentColor ),
										   DrawIn.ScreenUnits, DrawLayer.DarknessAndGlows );
			}

			// Under any reduced fog level, a fog-coloured horizontal band 10 units thick is drawn
			// on the darkness layer.
			if ( !ShowGalaxyView && this.currentVisNonSim != FoWVisibilityType.Normal ) {
				ApplyNoZoomTransform();
				int fogLineY = ViewportBaseWidth / 2;
				renderer.DrawLineHorizontal( 0, ViewportBaseWidth, fogLineY, fogLineY + 10, ColorMath.FogOfWar, DrawIn.ScreenUnits, DrawLayer.DarknessAndGlows );
			}
			#endregion

            // Placement checks run only in ship-placement mode with a template whose first entry
            // names a type. The results are cached in the LastShipPlacementMode fields and
            // recomputed only when the snapped cursor differs from LastShipPlacementModePoint.
            if (this.InputMode == InputMode.ShipPlacement && Instance.ShipPlacementConstructionTemplate != null &&
				Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0 &&
				Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem != ForegroundObjectType.None ) {
				Player placingPlayer = players[relatedPlayer];
				SnappedCursorPosition = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
				if ( LastShipPlacementModePoint != SnappedCursorPosition ) {
					// The red flag carries across template entries, and each later check runs only
					// while it is still false. So the first failing check of the first failing
					// entry sets the reason that is shown.
					LastShipPlacementModePoint = SnappedCursorPosition;

					LastShipPlacementModeHarvestPoint = null;
					LastShipPlacementModeRed = false;
					LastShipPlacementModeRedReason = "";
					// Supply: placement is red with no building object. It is also red unless the
					// builder has supply, its planet reports supply for team 0, or its type
					// provides its own supply.
					if ( buildingObject == null ||
					  !( buildingObject.HasSupply ||
					   ( buildingObject.CurrentPlanet != null &&
						 buildingObject.CurrentPlanet.TeamUnits[0].PlanetHasSupply ) ||
					   buildingObject.UnitData.Immutable.ProvidesSelfSupply ) ) {
						LastShipPlacementModeRed = true;
						LastShipPlacementModeRedReason = Language.Place_Supply;
					}

					// Each template entry is placed at the snapped point plus its offset. Its type
					// comes from relatedPlayer's unit types and its prototype from the shared
					// database prototypes.
					foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> pair in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
						ForegroundUnitType unitType = players[relatedPlayer].UnitTypes[(int)pair.RightItem];
						ForegroundObject unitProto = DatabaseContent.FgPrototypes[(int)pair.RightItem];
						ZenmevelPoint worldPoint = ZenmevelPoint.Create( LastShipPlacementModePoint.X + pair.LeftItem.X,
																   LastShipPlacementModePoint.Y + pair.LeftItem.Y );

						// Types destroyed with the command station need an orbital command station
						// on the current planet that belongs to the local team.
						if ( !LastShipPlacementModeRed &&
							 unitType.Immutable.IsDestroyedWithCommandStation ) {
							if ( LocalCurrentPlanetNonSim == null ||
								 LocalCurrentPlanetNonSim.OrbitalCommandStation == null ||
								 !Player.AreSameTeam( LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) {
								LastShipPlacementModeRed = true;
								LastShipPlacementModeRedReason = Language.Current.GetValue( "CannotBeBuiltOnEnemyOrNeutralPlanet" );
							}
						}

						if ( !LastShipPlacementModeRed ) {
							// CanBuildTypeOnPlanet fills the reason through its out parameter, so
							// the reason is overwritten even when the placement stays green.
							LastShipPlacementModeRed = !placingPlayer.CanBuildTypeOnPlanet( unitType, LocalCurrentPlanetNonSim, out LastShipPlacementModeRedReason );
							// The distance rules apply only when the type has a positive distance
							// and the builder does not ignore the limits. For example, with a
							// limit of 2000, a constructor 2500 away makes the placement red.
							if ( !LastShipPlacementModeRed &&
								 ( buildingObject == null ||
								   !buildingObject.UnitData.Immutable.IgnoreMustBeBuiltWithinLimitsIfThisIsConstructor ) &&
								 unitType.Immutable.MustBeBuiltWithinThisDistanceOfDesignatedTypes > 0 ) {
								if ( unitType.Immutable.MustBeBuiltWithinCertainDistanceOfConstructor ) {
									if ( buildingObject == null ||
										 Mat.ApproxDistanceBetweenPointsFast( buildingObject.LocationCenter,
																			  worldPoint, unitType.Immutable.MustBeBuiltWithinThisDistanceOfDesignatedTypes ) > unitType.Immutable.MustBeBuiltWithinThisDistanceOfDesignatedTypes ) {
										LastShipPlacementModeRed = true;
										LastShipPlacementModeRedReason = Language.Current.GetValue( "MustBeBuiltWithinRangeOfConstructor" );
									}
								}

								if ( !LastShipPlacementModeRed ) {
									// With a required-type list, at least one listed type must lie
									// within the same distance of the placement point. The search
									// stops at the first match.
									if ( unitType.Immutable.MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes != null ) {
										bool found = false;
										for ( int i = 0; i < unitType.Immutable.MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes.Length; i++ ) {
											if (Instance.LocalCurrentPlanetNonSim.HasAnyOfTypeWithinDistanceOfPoint(unitType.Immutable.MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes[i],
																									unitType.Immutable.MustBeBuiltWithinThisDistanceOfDesignatedTypes,
																									worldPoint)) {
												found = true;
												break;
											}
										}
										if ( !found ) {
											LastShipPlacementModeRed = true;
											LastShipPlacementModeRedReason = Language.Current.GetValue( "MustBeBuiltWithinRangeOfRequiredType" );
										}
									}
								}
							}
						}

                        if (!LastShipPlacementModeRed) {
                            // A positive shadow capacitor cost needs a builder whose player has at
                            // least that much stored.
                            if (unitType.Immutable.ShadowCapacitorCost > 0) {
                                if (buildingObject == null || unitType.Immutable.ShadowCapacitorCost > buildingObject.UnitData.Player.StoredShadowCapacitor) {
                                    LastShipPlacementModeRed = true;
                                    LastShipPlacementModeRedReason = Language.Current.GetValue("InsufficientShadowCapacitor");
                                }
                            }
                        }


                        if ( !LastShipPlacementModeRed ) {
							// Metal harvesters snap to the nearest energy capsule within 600 that
							// has no harvester centred on it. Each node's WorkingDistance is
							// written during the scan and compared against the current best, and
							// the placement is red when no node qualifies.
							if ( unitType.Immutable.Type == ForegroundObjectType.MetalHarvester ||
								 unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterII ||
								 unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterIII ) {
								LastShipPlacementModeHarvestPoint = null;
								foreach ( OtherObject node in LocalCurrentPlanetNonSim.FgEnergyCapsules ) {
									node.MobileData.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( node.LocationCenter,
																										   worldPoint, 600 );
									if ( node.MobileData.WorkingDistance > 600 )
										continue;
									if ( LastShipPlacementModeHarvestPoint != null &&
										 LastShipPlacementModeHarvestPoint.MobileData.WorkingDistance < node.MobileData.WorkingDistance )
										continue; //if this isn't closer than the closest one, ignore it
													//we need to ignore nodes that have something built on them
									if ( !Configuration.ObjectInListHasCenterAtLocation( node.LocationCenter,
																						 LocalCurrentPlanetNonSim.FgMetalHarvesters ) )
										LastShipPlacementModeHarvestPoint = node;
								}

								LastShipPlacementModeRed = LastShipPlacementModeHarvestPoint == null;

								// Snapping moves LastShipPlacementModePoint onto the node centre.
								// It then differs from the cursor, so the checks run again on the
								// next frame.
								if ( LastShipPlacementModeHarvestPoint != null ) //don't counteract the above too, so check here
									LastShipPlacementModePoint = LastShipPlacementModeHarvestPoint.LocationCenter;
								if ( LastShipPlacementModeRed )
									LastShipPlacementModeRedReason = Language.Place_Harvester;
							}
						}

						// Harvesters are checked against command posts with a 60 allowance, at the
						// snapped node centre when one was found.
						if ( !LastShipPlacementModeRed &&
						     unitType.Immutable.Type != ForegroundObjectType.HarvesterExoShield ) {
							if ( !LastShipPlacementModeRed ) {
								if ( unitType.Immutable.Type == ForegroundObjectType.MetalHarvester ||
								   unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterII ||
								   unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterIII ) {
									//REALLY huge allowance for harvesters, because they are supposed to be on the nodes
									LastShipPlacementModeRed = null != Configuration.ObjectCollidesWithList( LastShipPlacementModeHarvestPoint != null ? LastShipPlacementModeHarvestPoint.LocationCenter : worldPoint,
																											 unitType.Immutable.LoneUnitRadius,
																											 LocalCurrentPlanetNonSim.CommandPosts,
																											 60, false );
									if ( LastShipPlacementModeRed )
										LastShipPlacementModeRedReason = Language.Place_HarvesterBlocked;
								}
							}
						}
						// The shared prototype's LocationCenter is moved to the placement point.
						// The drawing passes below set it again for each entry.
						unitProto.LocationCenter = worldPoint;
						if ( !LastShipPlacementModeRed ) {
							// Red when the ship cap is on and none remain on this planet, or when
							// the type uses energy and net energy minus the buffer is below its
							// use. For example, net 50 against a use of 80 is red. Types with a
							// per-planet cap of 0 or more report the one-per-planet reason instead
							// of resources.
							LastShipPlacementModeRed = unitType.GetShipCapRemaining( LocalCurrentPlanetNonSim ) <= 0 && Options.UseShipCap ||
													   ( placingPlayer.GetNetEnergyMinusBuffer() < unitType.EnergyUse && unitType.EnergyUse > 0 );
							if ( LastShipPlacementModeRed ) {
								if ( unitType.Immutable.HumanPerPlanetShipCap >= 0 )
									LastShipPlacementModeRedReason = Language.Place_OnePerPlanet;
								else
									LastShipPlacementModeRedReason = Language.Place_Resources;
							}
						}
						if ( !unitType.Immutable.ShouldNeverBeConsideredForCollisionChecks ) {
							// Units that take part in collisions must stay within 59000 minus
							// twice their radius of the origin. For example, with LoneUnitRadius2X
							// 200, a point 58900 away is red.
							if ( !LastShipPlacementModeRed &&
								 Mat.ApproxDistanceBetweenPointsFast( worldPoint,
																	  ZenmevelPoint.Create( 0, 0 ), -1 ) > 59000 - unitType.Immutable.LoneUnitRadius2X ) {
								LastShipPlacementModeRed = true;
								LastShipPlacementModeRedReason = Language.Place_Center;
							}
						}
						// Harvesters need a planet controlled by relatedPlayer's team and fewer
						// harvesters than energy capsules. For example, 3 capsules already holding
						// 3 harvesters is red with the "many" reason.
						if ( !LastShipPlacementModeRed &&
							 ( unitType.Immutable.Type == ForegroundObjectType.MetalHarvester ||
							   unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterII ||
							   unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterIII ) ) {
							LastShipPlacementModeRed = !Player.AreSameTeam( LocalCurrentPlanetNonSim.ControllingPlayer, relatedPlayer );
							if ( !LastShipPlacementModeRed ) {
								if ( unitType.Immutable.Type == ForegroundObjectType.MetalHarvester ||
								   unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterII ||
								   unitType.Immutable.Type == ForegroundObjectType.MetalHarvesterIII )
									LastShipPlacementModeRed = LocalCurrentPlanetNonSim.FgMetalHarvesters.Count >= LocalCurrentPlanetNonSim.FgEnergyCapsules.Count;
								if ( LastShipPlacementModeRed )
									LastShipPlacementModeRedReason = Language.Place_HarvesterMany;
							} else
								LastShipPlacementModeRedReason = Language.Place_HarvesterOther;
						}
						ForegroundObject hit = null;
						if ( !LastShipPlacementModeRed ) {
							// Collision with player units: an exo shield over a unit of its ship
							// type is red only if that unit already has guarding objects. Any
							// other hit is red unless the type must be built on, and consumes, the
							// hit unit's type.
							hit = Configuration.ObjectCollidesWithList( worldPoint, unitType.Immutable.LoneUnitRadius,
																	 LocalCurrentPlanetNonSim.FgPlayerUnits, false,
																	 players[relatedPlayer], unitType.Immutable.Type,
																	 unitType.Immutable.CollisionPriority, false,
																	 null );
							if ( hit != null ) {
								if ( ( unitType.Immutable.ExoShieldShipType == hit.UnitData.Immutable.ShipType ) ) {
									if ( hit.GuardingObjects != null && hit.GuardingObjects.Count > 0 ) {
										LastShipPlacementModeRed = true;
									}
								} else {
									if ( unitType.Immutable.MustBeBuiltOnAndConsumes == hit.UnitData.Immutable.Type ) {
										//do nothing
									} else {
										LastShipPlacementModeRed = true;
									}
								}

								if ( LastShipPlacementModeRed )
									LastShipPlacementModeRedReason = Language.Place_Coll;
							} else {
								// With no hit, exo shields and must-be-built-on types are red,
								// because they need something underneath. The built-on reason
								// appends the localized full name of the required type.
								if ( unitType.Immutable.ExoShieldShipType != ShipType.None ) { //exo but not over anything
									LastShipPlacementModeRed = true;
									LastShipPlacementModeRedReason = Language.Place_ExoNoColl;
								}
								if ( unitType.Immutable.MustBeBuiltOnAndConsumes != ForegroundObjectType.None ) {
									LastShipPlacementModeRed = true;
									LastShipPlacementModeRedReason = Language.Place_BuiltOnNoColl
																	 + Language.CurrentShips.GetValue( unitType.Immutable.MustBeBuiltOnAndConsumes + "_Full" );
								}
							}
						}
						// Everything needs 120 of clearance from wormholes. Types other than
						// harvesters and harvester exo shields also need 60 of clearance from
						// energy capsules.
						if ( !LastShipPlacementModeRed ) {
							LastShipPlacementModeRed = Configuration.DoesObjectCollidesWithList( worldPoint, unitType.Immutable.LoneUnitRadius,
																							   LocalCurrentPlanetNonSim.FgWormholes, 120, false );
							if ( LastShipPlacementModeRed )
								LastShipPlacementModeRedReason = Language.Place_Worm;
						}
						if ( !LastShipPlacementModeRed &&
							 unitType.Immutable.Type != ForegroundObjectType.HarvesterExoShield ) { //harvester explos are ok here
							if ( !LastShipPlacementModeRed ) {
								if ( unitType.Immutable.Type != ForegroundObjectType.MetalHarvester &&
									 unitType.Immutable.Type != ForegroundObjectType.MetalHarvesterII &&
									 unitType.Immutable.Type != ForegroundObjectType.MetalHarvesterIII ) {
									LastShipPlacementModeRed = Configuration.DoesObjectCollidesWithList( worldPoint, unitType.Immutable.LoneUnitRadius,
																									   LocalCurrentPlanetNonSim.FgEnergyCapsules,
																									   60, false );
									if ( LastShipPlacementModeRed )
										LastShipPlacementModeRedReason = Language.Place_ResourceClose;
								}
							}
						}
					}
				}

				// Preview drawing: range circles for counter-shooter or engineering types. The
				// extra argument is true only for a single-entry template.
				ApplyNoZoomTransform();
				int bracketDistance = -1;

				//render range
				foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> pair in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
					ForegroundUnitType unitType = players[relatedPlayer].UnitTypes[(int)pair.RightItem];
					ForegroundObject unitProto = DatabaseContent.FgPrototypes[(int)pair.RightItem];
					ZenmevelPoint worldPoint = ZenmevelPoint.Create( LastShipPlacementModePoint.X + pair.LeftItem.X, LastShipPlacementModePoint.Y + pair.LeftItem.Y );
					if ( unitProto.UnitData.Immutable.CounterShooterRadius > 0 ||
						 unitProto.UnitData.Immutable.EngineeringRange > 0 ) {
						ApplyZoomTransform();
						unitProto.LocationCenter = worldPoint;
						unitProto.RenderCounterShotRange( renderer, Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count <= 1 );
					}

					// bracketDistance keeps the smallest constructor-distance limit among entries
					// that need one, starting at -1 for none. For example, limits of 3000 and 2000
					// give 2000, which is drawn as the builder's build range when positive.
					if ( unitType.Immutable.MustBeBuiltWithinCertainDistanceOfConstructor && ( buildingObject == null || !buildingObject.UnitData.Immutable.IgnoreMustBeBuiltWithinLimitsIfThisIsConstructor ) ) {
						if ( bracketDistance == -1 || bracketDistance > unitType.Immutable.MustBeBuiltWithinThisDistanceOfDesignatedTypes ) {
							bracketDistance = unitType.Immutable.MustBeBuiltWithinThisDistanceOfDesignatedTypes;
						}
					}
				}

				ApplyNoZoomTransform();

				//render attack lines
				foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> pair in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
					ForegroundUnitType unitType = players[relatedPlayer].UnitTypes[(int)pair.RightItem];
					ForegroundObject unitProto = DatabaseContent.FgPrototypes[(int)pair.RightItem];
					ZenmevelPoint worldPoint = ZenmevelPoint.Create( LastShipPlacementModePoint.X + pair.LeftItem.X, LastShipPlacementModePoint.Y + pair.LeftItem.Y );
					// Attack ranges are shown for armed prototypes that are not exo shields and
					// whose attack range is above -1000.
					if ( unitProto.UnitData.AttackPower > 0 && unitProto.UnitData.Immutable.AttackRange > -1000 && unitProto.UnitData.Immutable.ExoShieldShipType == ShipType.None ) {
						unitProto.LocationCenter = worldPoint;
						unitProto.RenderAttackRange( renderer, Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count <= 1 );
					}
				}

				if ( buildingObject != null && bracketDistance > 0 ) {
					buildingObject.RenderBuildRange( renderer, true, bracketDistance );
				}

				//render objects
				foreach ( RefPair<ZenmevelPoint, ForegroundObjectType> pair in Instance.ShipPlacementConstructionTemplate.UnitPlacements ) {
					ApplyNoZoomTransform();
					ForegroundUnitType unitType = players[relatedPlayer].UnitTypes[(int)pair.RightItem];
					ForegroundObject unitProto = DatabaseContent.FgPrototypes[(int)pair.RightItem];
					ZenmevelPoint worldPoint = ZenmevelPoint.Create( LastShipPlacementModePoint.X + pair.LeftItem.X, LastShipPlacementModePoint.Y + pair.LeftItem.Y );
					unitProto.LocationCenter = worldPoint;
					// At far zoom, types with a far-zoom image are drawn in screen space with red
					// or green icon and border tints. The niche image is queued for loading while
					// its texture is missing, so it appears on later frames.
					if ( renderer.IsFarZoom && unitProto.UnitData.Immutable.Animator.FarZoomImage != null ) {
						ZenmevelPoint point =
							PointToCursor( worldPoint );
						renderer.DrawImage( unitProto.UnitData.Immutable.Animator.FarZoomImage, point.X,
																	  point.Y,
																	  LastShipPlacementModeRed ? ColorMath.PlacementIconRed :
																	  ColorMath.PlacementIconGreen,
																	  ShaderType.Normal,
																	  0,
																	  DrawFrom.CenterScreen,
																	  DrawLayer.ShipPlacementBySeries );
						if ( unitProto.UnitData.Immutable.Animator.FarZoomBorderImage != null ) {
							renderer.DrawImage( unitProto.UnitData.Immutable.Animator.FarZoomBorderImage, point.X,
																		  point.Y,
																		  LastShipPlacementModeRed ? ColorMath.PlacementBorderRed :
																		  ColorMath.PlacementBorderGreen,
																		  ShaderType.Normal,
																		  0,
																		  DrawFrom.CenterScreen,
																		  DrawLayer.ShipPlacementBySeries );
						}
						if ( unitProto.UnitData.Immutable.NicheImage != null ) {
							if ( unitProto.UnitData.Immutable.NicheImage.Texture == null )
								unitProto.UnitData.Immutable.NicheImage.QueueForLoading();
							else {
								// The niche image sits 8 below the icon centre, or 24 for a
								// 64-pixel-wide sprite, then moves up by the type's
								// NicheImageYOffsetOnFullsize.
								ZenmevelPoint adjustedForNicheOffset = point;
								adjustedForNicheOffset.Y += 8;
								if ( unitProto.UnitData.Immutable.Animator.FarZoomImage.SpriteWidth == 64 ) {
									adjustedForNicheOffset.Y += 16;
								}
								adjustedForNicheOffset.Y -= unitProto.UnitData.Immutable.NicheImageYOffsetOnFullsize;

								renderer.DrawImage( unitProto.UnitData.Immutable.NicheImage, adjustedForNicheOffset.X,
																			  adjustedForNicheOffset.Y,
																			  ShaderType.Normal,
																			  0,
																			  DrawFrom.CenterScreen,
																			  DrawLayer.ShipPlacementBySeries );
							}
						}
					} else {
						// Zoomed in, the unit's radius circle and full image are drawn in game
						// units. The image is tinted red or green at alpha 220.
						ApplyZoomTransform();
						unitProto.UnitData.Immutable.LoneUnitRadiusCircle.Render( renderer, unitProto.LocationCenter,
																				ColorMath.White,
																				true, DrawFrom.CenterGameUnits,
																				DrawLayer.ShipPlacementBySeries );
						renderer.DrawImage( unitProto.UnitData.Immutable.Animator.Image, unitProto.LocationCenter.X,
																	  unitProto.LocationCenter.Y,
																	  LastShipPlacementModeRed ?
																	  ColorMath.FromARGB( 220, 255, 60, 60 ) :
																	  ColorMath.FromARGB( 220, 60, 255, 60 ),
																	  ShaderType.Normal,
																	  0,
																	  DrawFrom.CenterGameUnits,
																	  DrawLayer.ShipPlacementBySeries );
					}
				}

				ApplyNoZoomTransform();
			}


			if ( IsHUDEnabled ) {
				#region Wormhole and AI wormhole health
				// With inverted wormhole layers, wormhole text overlays and AI wormhole health are
				// drawn here, after the ships, and only for entries that rendered this frame.
				if ( invertWormholeLayers ) {
					ApplyNoZoomTransform();
					for ( int i = 0; i < LocalCurrentPlanetNonSim.FgWormholes.Count; i++ ) {
						OtherObject obj = LocalCurrentPlanetNonSim.FgWormholes[i];
						if ( !obj.DidRender ) continue;

						obj.RenderTextOverlay( renderer );
					}
					for ( int i = 0; i < LocalCurrentPlanetNonSim.FgAIWormholes.Count; i++ ) {
						ForegroundObject obj = LocalCurrentPlanetNonSim.FgAIWormholes[i];
						if ( !obj.DidRender ) continue;


						obj.RenderHealth( renderer, false );
					}
				}
				#endregion
			}
			#endregion
		}

		if ( ShowGalaxyView ) {
			#region Galaxy view

			#region ensure selected objects
			// In galaxy view, the selection comes from the selected player units on the current
			// planet. No visibility pass runs here.
			if ( LocalCurrentPlanetNonSim != null ) {
				List<ForegroundObject> myUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
				for ( int i = 0; i < myUnits.Count; i++ ) {
					ForegroundObject obj = myUnits[i];
					if ( obj.IsSelectedNonSim ) selectedObjs.Add( obj );
				}
			}
			#endregion

			#region base rending
			ApplyNoZoomTransform();

			// Drawing order: obstacle planets, then every planet's circle, then the route lines,
			// then the remaining planets, so the lines lie between the obstacles and the planets.
			for ( int i = 0; i < planets.Count; i++ ) {
				Planet planet = planets[i];
				if ( planet.IsObstacle )
					planet.RenderGalaxyView( renderer, false );
			}
			for ( int i = 0; i < planets.Count; i++ ) {
				Planet planet = planets[i];
				planet.RenderGalaxyViewCircle( renderer, false );
			}

			// The hover path is drawn only if each consecutive pair of planets is linked and the
			// link is visible to humans. Otherwise nothing is drawn, and the whole path is checked
			// before any segment is drawn.
			if ( HoverPlanetPathNonSim.Count > 0 && !ActiveKeyBinds[(int)KeyBind.Pathfinding_GalaxyMap] && InputMode != InputMode.FindShips ) {
				Planet last = null;
				bool wasValid = true;
				for ( int i = 0; i < HoverPlanetPathNonSim.Count; i++ ) {
					Planet planet = HoverPlanetPathNonSim[i];
					if ( last != null ) {
						if ( !last.LinkedPlanets.Contains( planet ) ||
							 !last.HumansCanSeeLinkTo( planet ) ) {
							wasValid = false;
							break;
						}
					}
					last = planet;
				}
				if ( wasValid ) {
					last = null;
					for ( int i = 0; i < HoverPlanetPathNonSim.Count; i++ ) {
						Planet planet = HoverPlanetPathNonSim[i];
						if ( last != null )
							renderer.DrawLineAngled( last.DisplayOnly_EffectiveGalaxyLocationCenter.X, last.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
													 planet.DisplayOnly_EffectiveGalaxyLocationCenter.X, planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
													 2,
													 ColorMath.HoverPlanetPath, ShaderType.AdditiveDouble,
													 null, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPathsBySeries );
						last = planet;
					}
				}

			} else {
				// Without a drawable hover path, the hovered planet shows its visible links when
				// it is the current planet, the pathfinding binding is held, or the Find Ships
				// mode is active.
				if ( HoverPlanet != null &&
					 ( HoverPlanet == LocalCurrentPlanetNonSim ||
					   ActiveKeyBinds[(int)KeyBind.Pathfinding_GalaxyMap] ||
					   InputMode == InputMode.FindShips ) ) {
					foreach ( Planet planet in HoverPlanet.LinkedPlanets ) {
						if ( HoverPlanet.HumansCanSeeLinkTo( planet ) )
							renderer.DrawLineAngled( HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
													 planet.DisplayOnly_EffectiveGalaxyLocationCenter.X, planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
													 2, ColorMath.HoverPlanetAdjacent, ShaderType.AdditiveDouble,
													 null, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPathsBySeries );
					}
				}
			}

			if ( ActiveKeyBinds[(int)KeyBind.Pathfinding_GalaxyMap] && selectedObjs.Count > 0 ) {
				if ( lastPlanetPaths == null )
					lastPlanetPaths = new Dictionary<Planet, List<Planet>>();
				// The selected units' wormhole routes are rebuilt once per game second, and on
				// every frame when the game is not running. Each wormhole command's target becomes
				// the next starting planet; for example, a unit on A ordered to B then C records A
				// to [B] and B to [C].
				if ( LastPlanetPathsGameSecond < GameSecond ||
				     RunStatus != RunStatus.Running ) {
					IsThereAnyReasonToDrawAFrameRightNow = true; //just for quality of life, draw an extra frame
					LastPlanetPathsGameSecond = GameSecond;
					lastPlanetPaths.Clear();
					Planet startingPlanet = null;
					ForegroundObject sObj = null;
					for ( int k = 0; k < selectedObjs.Count; k++ ) {
						sObj = selectedObjs[k];
						//objects with no commands - fine, nothing for you to do, as we already reset lastPlanetPaths.Clear() above

						if ( sObj.CurrentCommands == null ||
							 sObj.CurrentCommands.Count == 0 ) continue;

						startingPlanet = sObj.CurrentPlanet;
						if ( startingPlanet == null ) continue; //space unit with no planet - also nothing for you to do

						for ( int i = 0; i < sObj.CurrentCommands.Count; i++ ) {
							UnitCommand command = sObj.CurrentCommands[i];
							if ( command.Type != UnitCommandType.Wormhole ||
								 command.TargetPlanet == null ) continue;

							//add the starting planet if it isn't already here, and create the List<Planet> for it to add to
							if ( !lastPlanetPaths.ContainsKey( startingPlanet ) ) {
								lastPlanetPaths[startingPlanet] = new List<Planet>();
							}
							List<Planet> pathPlanets = lastPlanetPaths[startingPlanet];
							if ( !pathPlanets.Contains( command.TargetPlanet ) )
								pathPlanets.Add( command.TargetPlanet );
							//the last planet our last command was to go to is the next starting planet
							startingPlanet = command.TargetPlanet;
						}
					}
				}

				// A starting planet's lines are drawn only when every listed target is a link
				// visible to humans. One hidden link suppresses all lines from that planet.
				if ( lastPlanetPaths.Count > 0 ) {
					foreach ( KeyValuePair<Planet, List<Planet>> kv in lastPlanetPaths ) {
						if ( kv.Key == null ) continue;

						bool wasValid = true;
						foreach ( Planet planet in kv.Value ) {
							if ( planet == null ) continue;
							if ( !kv.Key.HumansCanSeeLinkTo( planet ) ) {
								wasValid = false;
								break;
							}
						}

						if ( wasValid ) {
							foreach ( Planet planet in kv.Value ) {
								if ( planet == null ) continue;
								renderer.DrawLineAngled( kv.Key.DisplayOnly_EffectiveGalaxyLocationCenter.X, kv.Key.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
														 planet.DisplayOnly_EffectiveGalaxyLocationCenter.X, planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
														 2,
														 ColorMath.HoverPlanetSelectedPath, ShaderType.AdditiveDouble,
														 null, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPathsBySeries );
							}
						}
					}
				}
			}

			for ( int i = 0; i < planets.Count; i++ ) {
				Planet planet = planets[i];
				if ( !planet.IsObstacle )
					planet.RenderGalaxyView( renderer, false );
			}
			// Ends the paused tint after the planets, so the text and the later drawing use normal
			// colours.
			renderer.UseDiffuseOffset = false;

			#endregion

			#region text rending
			//determine showing planet names
			bool showAllPlanetNames = ActiveKeyBinds[(int)KeyBind.ShowAllPlanetNames];
			if (GameSettings.AlwaysShowPlanetNames) showAllPlanetNames = !showAllPlanetNames;
			// By operator precedence, names are drawn either when the popup list exists and is
			// empty, or when all names are shown. HoverPlanet and the hover path are refreshed
			// only inside this block.
			if ( PopupListbox != null && PopupListbox.Items.Count == 0 || showAllPlanetNames ) {
				ApplyNoZoomTransform();
				Planet hoverPlanet = null;
				for ( int i = 0; i < planets.Count; i++ ) {
					Planet planet = planets[i];
					if ( ( planet.ShowGalaxyTextAbove || showAllPlanetNames ) && !planet.IsObstacle && planet.KnownToHumans() ) {
						string planetName = planet.Name;
						// The hovered planet's label gets a hop count when its path is fully
						// visible and longer than one planet. For example, a path of 4 planets
						// reads 3 hops.
						if ( planet.ShowGalaxyTextAbove ) {
							hoverPlanet = planet;
							if ( HoverPlanetPathNonSim.Count > 0 ) {
								bool wasValid = true;
								Planet last = null;
								foreach ( Planet current in HoverPlanetPathNonSim ) {
									if ( last != null && !last.HumansCanSeeLinkTo( current ) ) {
										wasValid = false;
										break;
									}
									last = current;
								}
								if ( wasValid && HoverPlanetPathNonSim.Count > 1 )
									planetName += " (" + ( HoverPlanetPathNonSim.Count - 1 ) + " " + Language.Hops + ")";
							}
						}

						//determine color
						Color color = ColorMath.White;
						// Label colour: white unless the local player knows a controller. A planet
						// held by the local team is light green. Otherwise it is light red if it
						// has no warp jammers and a non-team wave warp gate, light salmon if
						// anyone controls it, and white if not.
						if ( planet.LastKnownControllingPlayers[Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)] >= 0 ) {
							if ( Player.AreSameTeam( planet.ControllingPlayer,
													 Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) )
								color = ColorMath.LightGreen;
							else {
								bool wasRed = false;
								if ( planet.FgWarpJammers.Count == 0 )
									for ( int j = 0; j < planet.FgWarpGatesWave.Count; j++ ) {
										ForegroundObject warpGate = planet.FgWarpGatesWave[j];
										if ( !Player.AreSameTeam( warpGate.UnitData.PlayerNumber,
																  Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) {
											wasRed = true;
											break;
										}
									}
								if ( wasRed )
									color = ColorMath.LightRed;
								else if ( planet.ControllingPlayer >= 0 )
									color = ColorMath.LightSalmon;
							}
						}

						//calculate the horizontal center of the text
						int estimatedTextLength = renderer.MeasureGUIText( planetName, FontType.SmallInfo ).Width;

						// The label is centred about 16 pixels right of the planet and kept on
						// screen. For example, at x 500 with a 100-wide text, the offset is 34; at
						// x 1250 on a 1280 viewport the offset becomes 70, so the text ends at
						// 1280; and no text starts left of 40.
						int xOffset = ( estimatedTextLength - 32 ) / 2;
						if ( planet.DisplayOnly_EffectiveGalaxyLocationCenter.X + estimatedTextLength > ViewportBaseWidth )
							xOffset = estimatedTextLength - ( ViewportBaseWidth - planet.DisplayOnly_EffectiveGalaxyLocationCenter.X );
						if ( planet.DisplayOnly_EffectiveGalaxyLocationCenter.X - xOffset < 40 )
							xOffset = planet.DisplayOnly_EffectiveGalaxyLocationCenter.X - 40;

						renderer.DrawDelayedGUITextAutosized( planetName, planet.DisplayOnly_EffectiveGalaxyLocationCenter.X - xOffset,
															  planet.DisplayOnly_EffectiveGalaxyLocationCenter.Y - 30,
															  10000, AnchorLocation.Down,
															  color, FontType.SmallInfo,
															  DrawIn.ScreenUnits, 6 );
					}
				}
				// HoverPlanet becomes the last planet, in list order, with ShowGalaxyTextAbove
				// set, or null when none has it.
				HoverPlanet = hoverPlanet;
				// The hover path runs from the selection's planet (the current one) to the hovered
				// planet as a right click would send the selection, that planet first. It stays
				// empty with nothing selected, over that planet itself or with no visible route.
				HoverPlanetPathNonSim.Clear();
				if ( hoverPlanet != null && selectedObjs.Count > 0 && hoverPlanet != LocalCurrentPlanetNonSim ) {
					HoverPlanetPathNonSim.AddRange( FindShortestPathBetweenPlanetsSimOrNonSim( LocalCurrentPlanetNonSim, hoverPlanet, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), true, false, true, false, false ) );
					if ( HoverPlanetPathNonSim.Count > 0 )
						HoverPlanetPathNonSim.Insert( 0, LocalCurrentPlanetNonSim );
				}
			}
			if ( ShowGalaxyView ) {
				ApplyNoZoomTransform();
			}
			renderer.UseDiffuseOffset = false;
			#endregion
			#endregion
		}
		#region Determine what objs are up front
		// The building object is the first selected object that is not a minor faction, or whose
		// stance is not NeverAMinorFaction. relatedPlayer is its owner when its stance is
		// NeverAMinorFaction, and otherwise the local player. The placement checks read both on
		// the next frame.
		buildingObject = null;
		ForegroundObject selObj;
		for ( int i = 0; i < selectedObjs.Count; i++ ) {
			selObj = selectedObjs[i];
			if ( selObj.ActionStatus != ActionStatus.MinorFaction ||
				     selObj.UnitData.Immutable.MinorFactionStance != MinorFactionStance.NeverAMinorFaction ) {
				buildingObject = selObj;
				break;
			}
		}
		if ( buildingObject != null &&
			 buildingObject.UnitData.Immutable.MinorFactionStance == MinorFactionStance.NeverAMinorFaction )
			relatedPlayer = buildingObject.UnitData.PlayerNumber;
		else relatedPlayer = Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
		#endregion

		#region Selected icons determination
		// Group icons are flagged by each selected type's GroupIdentifierField, split between the
		// local player's own units and everyone else's.
		for ( int i = 0; i < selectedObjIconsMy.Length; i++ )
			selectedObjIconsMy[i] = false;
		for ( int i = 0; i < selectedObjIconsAllies.Length; i++ )
			selectedObjIconsAllies[i] = false;
		for ( int i = 0; i < selectedObjs.Count; i++ ) {
			ForegroundObject selectedObj = selectedObjs[i];
			if ( selectedObj.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
				selectedObjIconsMy[selectedObj.UnitData.Immutable.GroupIdentifierField] = true;
			else
				selectedObjIconsAllies[selectedObj.UnitData.Immutable.GroupIdentifierField] = true;
		}
		for ( int i = 0; i < selectedObjControlGroups.Length; i++ )
			selectedObjControlGroups[i] = false;
		ForegroundObject selectedObj2;
		for ( int i = 0; i < selectedObjs.Count; i++ ) {
			selectedObj2 = selectedObjs[i];
			// The first ten control-group flags of each selected object are merged, so a group is
			// marked when any selected member belongs to it.
			for ( int j = 0; j < 10; j++ ) {
				if ( selectedObj2.ControlGroup != null && selectedObj2.ControlGroup[j] ) {
					selectedObjControlGroups[j] = true;
				}
			}
		}
		#endregion

		#region System messages
		renderer.UseDiffuseOffset = false;
		ApplyNoZoomTransform();

		// Status messages stack downward from messageY, which is 60 or 10 below the messages
		// window. Each shown message adds its measured height to messageOffsetY, so the next one
		// starts below it.
		if ( this.RunStatus != RunStatus.GameStart ) {
			int messageY = 60;
			if ( MessagesWindow.Instance.ShouldBeDrawnNextGUIFrame )
				messageY = Mathf.RoundToInt( MessagesWindow.Instance.Bounds.yMax ) + 10;

			// Clearing this flag whenever no turn is awaited lets the host's waiting or desync
			// chat notice be sent again the next time a wait starts.
			if (!WaitingOnNextTurn)
				InGameStatsWindow.Instance.WaitingForPlayersMessageIsShowing = false;

			if (IsHUDEnabled && !IsExportingUnitRelativeChart) {
				int messageOffsetY = 0;
				// Only one of trial-expired, win or loss, or connection-lost is shown. Win and
				// loss start at 70 instead of messageY, use the giant font and no padding, and
				// their colour alternates with whether energyImage is the first entry of
				// energyImages.
				if (IsTrialModeEffective &&
					GameSecond >= Options.Campaign.MaxTrialTime &&
					CurrentTutorial == null ) { //dont add the trial message when you are in a tutorial
					renderer.DrawDelayedGUITextAutosized(Language.TrialExpired, ViewportBaseWidth / 2, messageY + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
															  energyImage == energyImages[0] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits, 6);
					messageOffsetY += renderer.MeasureGUIText(Language.TrialExpired, FontType.Normal).Height;
				} else if (IsGameOver) {
					if (Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)
							    .HasWon) {
						renderer.DrawDelayedGUITextAutosized(Language.Win, ViewportBaseWidth / 2,
							70 + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
							energyImage == energyImages[0] ? ColorMath.Green : ColorMath.LightGreen, FontType.WinLossGiant,
							DrawIn.ScreenUnits, -1);
						messageOffsetY += renderer.MeasureGUIText(Language.Win, FontType.WinLossGiant).Height;
					} else {
						renderer.DrawDelayedGUITextAutosized(Language.Lost, ViewportBaseWidth / 2,
							70 + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
							energyImage == energyImages[0] ? ColorMath.Red : ColorMath.LightRed, FontType.WinLossGiant,
							DrawIn.ScreenUnits, -1);
						messageOffsetY += renderer.MeasureGUIText(Language.Lost, FontType.WinLossGiant).Height;
					}
				} else if (DisconnectedFromServer) {
					renderer.DrawDelayedGUITextAutosized(Language.ConnectionLost, ViewportBaseWidth / 2,
						messageY + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
						energyImage == energyImages[0] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits,
						6);
					messageOffsetY += renderer.MeasureGUIText(Language.ConnectionLost, FontType.Normal).Height;
				}
				if (IsPausing) {
					renderer.DrawDelayedGUITextAutosized(Language.Pausing, ViewportBaseWidth / 2,
						messageY + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
						energyImage == energyImages[0] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits,
						6);
					messageOffsetY += renderer.MeasureGUIText(Language.Pausing, FontType.Normal).Height;
				} else if (RunStatus == RunStatus.Paused) {
					renderer.DrawDelayedGUITextAutosized(Language.Paused, ViewportBaseWidth / 2,
						messageY + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
						energyImage == energyImages[0] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits,
						6);
					messageOffsetY += renderer.MeasureGUIText(Language.Paused, FontType.Normal).Height;
				} else if (WaitingOnNextTurn && DateTime.Now.Subtract(LastTurnEnd).TotalSeconds >= 3) {
					if (!InGameStatsWindow.Instance.WaitingForPlayersMessageIsShowing) {
						InGameStatsWindow.Instance.WaitingForPlayersMessageIsShowing = true;
						// The host sends one chat line per wait. It names the desynced players if
						// there are any, and otherwise the players being waited on, as a
						// comma-separated list such as "A, B".
						if (Instance.IsGameHostNonSim) {
							string desynchedPlayers = "";
							string waitingPlayers = "";
							for (int i = 0; i < players.Length; i++) {
								Player pl = players[i];
								if (pl.HasDesync) {
									if (desynchedPlayers.Length > 0)
										desynchedPlayers += ", ";
									desynchedPlayers += pl.Name;
								}
								if (pl.IsBeingWaitedOn) {
									if (waitingPlayers.Length > 0)
										waitingPlayers += ", ";
									waitingPlayers += pl.Name;
								}
							}

							if (desynchedPlayers.Length > 0)
								Instance.SendIngameChat(Language.Current.GetValue("DesyncChat") + desynchedPlayers, true);
							else if (waitingPlayers.Length > 0)
								Instance.SendIngameChat(Language.Current.GetValue("WaitingChat") + waitingPlayers, true);
						}
					}
					string text = Language.WaitingNoDesync;
					if (HasHadDesync) {
						text = Language.WaitingDesync;
					}
					renderer.DrawDelayedGUITextAutosized(text, ViewportBaseWidth / 2,
						messageY + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
						energyImage == energyImages[0] ? ColorMath.Red : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits,
						6);
					messageOffsetY += renderer.MeasureGUIText(text, FontType.Normal).Height;
				}
				if (CurrentTutorial != null && CurrentTutorial.IsComplete) {
					renderer.DrawDelayedGUITextAutosized(Language.TutorialEnd, ViewportBaseWidth / 2,
						messageY + LastMessageYOffset + messageOffsetY, 10000, AnchorLocation.Down,
						energyImage == energyImages[0] ? ColorMath.Cyan : ColorMath.White, FontType.Normal, DrawIn.ScreenUnits,
						6);
					messageOffsetY += renderer.MeasureGUIText(Language.TutorialEnd, FontType.Normal).Height;
				}
				if (MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen) {
					renderer.DrawDelayedGUITextAutosized(Language.ShowingMinimap, ViewportBaseWidth / 2,
						Instance.ActualHeight - 120, 10000, AnchorLocation.Down,
						energyImage == energyImages[0] ? ColorMath.Red : ColorMath.White, FontType.Normal,
						DrawIn.ScreenUnits, 6);
				}
			}

            if (!ShowGalaxyView) {
				#region Render small buttons for mobile - lots of based on screen sizes
				// The small buttons are created once, the first time this branch runs while the
				// list is empty. Four zoom buttons are constructed without being added to
				// SmallButtons.
				if ( SmallButtons.Count == 0 ) {
					new GameSmallButton( 0, 0, GameSmallButtonType.Zoom0, renderer, GameSmallButtonSize.Half );
					new GameSmallButton( 0, 0, GameSmallButtonType.Zoom1, renderer, GameSmallButtonSize.Half );
					new GameSmallButton( 0, 0, GameSmallButtonType.Zoom2, renderer, GameSmallButtonSize.Half );
					new GameSmallButton( 0, 0, GameSmallButtonType.Zoom3, renderer, GameSmallButtonSize.Half );

					SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.DisplayMinimap, renderer, GameSmallButtonSize.Half ) );
					SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.Map, renderer, GameSmallButtonSize.Normal ) );
					SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.Flare, renderer, GameSmallButtonSize.Half ) );
					SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.MinimapPlus, renderer, GameSmallButtonSize.Normal ) );
					SmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.MinimapMinus, renderer, GameSmallButtonSize.Normal ) );
				}
				#endregion
			}

			if ( !ShowGalaxyView && IsHUDEnabled ) {
				if ( planetarySummary != null ) {
                    // While network cycles are being added, their count is shown just left of the
                    // planetary summary window.
                    if ( AddedNetworkCycles > 0 )
                        renderer.DrawDelayedGUIText("Network +" + AddedNetworkCycles.ToString(), ( (int)PlanetarySummaryWindow.Instance.Bounds.x - 80 ), (int)PlanetarySummaryWindow.Instance.Bounds.y + 42, ColorMath.White, FontType.SmallInfo, DrawIn.ScreenUnits);
				}
			}

			if ( IsHUDEnabled )
				PopupListbox.Render( renderer );

			// After a selection change, the route cache second is reset so the galaxy routes
			// rebuild. The four action buttons are disabled until the code below re-enables them,
			// and one more frame is requested.
			if ( SelectedChangedNonSim ) {
				LastPlanetPathsGameSecond = 0;

				BuyTechButton.IsEnabled = false;
				GiveButton.IsEnabled = false;
				ProductionPlayPauseButton.IsEnabled = false;
				UnloadButton.IsEnabled = false;
				SelectedChangedNonSim = false;
				IsThereAnyReasonToDrawAFrameRightNow = true;
			}

			// When the popup was opened by a delegate, that delegate is called again after
			// clearing the popup. Otherwise the spawning button's click is replayed.
			if ( ShipPauseChangedNonSim ) {
				if ( Instance.PopupListbox.IsVisible && ( Instance.PopupListbox.ButtonThatSpawnedThisListbox != null || Instance.PopupListbox.DelegateThatSpawnedThisListbox != null ) ) {
					//kind of a hack, but basically if you initiated this via a popup, and then changed something that changed that
					//popup, close and open it
					Instance.PopupListbox.IsVisible = false;
					Instance.PopupListbox.Title = "";
					Instance.PopupListbox.ClearItems();
					if ( Instance.PopupListbox.DelegateThatSpawnedThisListbox != null )
						Instance.PopupListbox.DelegateThatSpawnedThisListbox();
					else
						Instance.PopupListbox.ButtonThatSpawnedThisListbox.DoTypeClicked( true, true );
				}
				ShipPauseChangedNonSim = false;
			}

			if ( !ShowGalaxyView ) { //used to spot if we're trying to do a manufacture/tech update in galaxy view, and avoid it
				#region Setup button enabled stuff
				// Buying for all needs the first object to have buy categories and to be either
				// not self-building or holding a build queue. Every object must share its type,
				// and no later object may be a hero ship of a different player.
				bool canBuyForAll = false; //say the object types match, and one of them is on downtime; there's no need for it to be enabled then
				bool canTechForAll = false; //say the object types match, and one of them is on downtime; there's no need for it to be enabled then
				bool canPauseForAll = false;
				bool unloadForAll = false;
				if ( selectedObjs.Count > 0 ) {
					ForegroundObjectType firstType = selectedObjs[0].UnitData.Immutable.Type;
					if ( selectedObjs[0].UnitData.Immutable.BuyCategories.Length > 0 &&
					   ( !selectedObjs[0].IsSelfBuilding ||
						 selectedObjs[0].UnitData.Immutable.HasBuildQueue ) ) //ones that can't build or have a build queue should never get a buy button
							canBuyForAll = true;
					canTechForAll = true;
					canPauseForAll = true;
					unloadForAll = true;

					ForegroundObject selectedObj;
					for ( int i = 0; i < selectedObjs.Count; i++ ) {
						selectedObj = selectedObjs[i];
						// Tech needs every object to have tech types and none to be self-building.
						// Pause needs every object to be able to pause, and unload needs every
						// object to have transport capacity.
						if ( selectedObj.UnitData.Immutable.AvailableTechTypes.Length == 0 ||
						   selectedObj.IsSelfBuilding ) canTechForAll = false;
						if ( !selectedObj.GetEffectiveCanPause() ) canPauseForAll = false;
						if ( !( selectedObj.UnitData.Immutable.TransportCapacity > 0 ) ) unloadForAll = false;
						if ( canBuyForAll ) {
							if ( !( selectedObj.UnitData.Immutable.Type == firstType ) ) canBuyForAll = false;
							else if ( selectedObjs[0].IsSelfBuilding &&
								 !selectedObjs[0].UnitData.Immutable.HasBuildQueue ) canBuyForAll = false;
							else if ( i != 0 && //if this isn't the first unit
								 selectedObj.UnitData.Immutable.IsHeroShip &&
								 selectedObj.UnitData.PlayerNumber != selectedObjs[0].UnitData.PlayerNumber ) canBuyForAll = false;
						}
					}
				}

				CanBuy = canBuyForAll;
				CanTech = canTechForAll;
				CanUnload = unloadForAll;
				CanGive = selectedObjs.Count > 0;

				// Tech takes priority over buy on the shared button: when tech applies it is
				// always enabled, otherwise it becomes Buy and is enabled only if buying applies.
				if ( CanTech ) {
					BuyTechButton.Type = GameButtonType.Tech;
					BuyTechButton.IsEnabled = true;
				} else {
					BuyTechButton.Type = GameButtonType.Buy;
					BuyTechButton.IsEnabled = CanBuy;
				}

				if ( canPauseForAll ) {
					// The pause button is enabled only when buying is off or the first object's
					// buy categories fill row 1. Otherwise it keeps its current state.
					if ( CanBuy &&
						selectedObjs[0].UnitData.Immutable.BuyCategories.Length < Instance.ButtonRows[1].Length ) {
					} else {
						ForegroundObject pauseObject;
						pauseObject = selectedObjs[0];
						if ( pauseObject.GetEffectiveCanPause() ) {
							ProductionPlayPauseButton.Tag = pauseObject;
                            ProductionPlayPauseButton.SecondaryTag = null;
							ProductionPlayPauseButton.IsEnabled = true;
						}
					}
				}
				GiveButton.IsEnabled = CanGive;
				UnloadButton.IsEnabled = CanUnload;

				// A disabled give, pause or unload button has its type set to None.
				GiveButton.Type = GiveButton.IsEnabled ? GameButtonType.Give : GameButtonType.None;
				ProductionPlayPauseButton.Type = ProductionPlayPauseButton.IsEnabled ? GameButtonType.ProductionPlayPause : GameButtonType.None;
				UnloadButton.Type = UnloadButton.IsEnabled ? GameButtonType.Unload : GameButtonType.None;
				#endregion
			}

			#region Attempting to build in a red zone
			if ( !ShowGalaxyView && IsHUDEnabled ) {
				bool doneShippingMeMessage = false;
				if ( this.InputMode == InputMode.ShipPlacement &&
				     !doneShippingMeMessage ) {
					// During a single-entry placement, the button rows from index 2 onward are
					// scanned for the buy button of that type. Its detail text is drawn with the
					// placement label 18 pixels above, and the scan stops after the first match.
					bool alreadyDidAMessage = false;
					for ( int b = 2; b < ButtonRows.Count; b++ )
					{
						GameButton[] rowButtons = ButtonRows[b];
						foreach ( GameButton gb in rowButtons )
						{
							if ( gb.Type != GameButtonType.BuyType || gb.Tag == null || !( gb.Tag is ForegroundUnitType ) )
							{
								continue;
							}
							if ( Instance.ShipPlacementConstructionTemplate != null &&
								 Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count == 1 &&
								 Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem == ( (ForegroundUnitType)gb.Tag ).Immutable.Type )
							{
								alreadyDidAMessage = true;
								int messageOffset = gb.DrawBuyTypeText((ForegroundUnitType)gb.Tag, renderer, selectedObjs, false, true, -1);

								renderer.DrawDelayedGUIText(Language.ShipPlacement, (int)BuyTypeDetailWindow.Instance.Bounds.xMin, messageOffset - 18, Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.White, FontType.MediumInfo,
									DrawIn.ScreenUnits);
								break;
							}
						}
						if ( alreadyDidAMessage )
						{
							break;
						}
					}
				}
			}
			#endregion

			// The mini map and the planetary summary are created on first use. The summary is
			// recalculated once per game second, and while paused at most once per 1000 ms of real
			// time.
			if ( miniMap == null ) miniMap = new MiniMap();
			if ( planetarySummary == null ) planetarySummary = new PlanetarySummary();
			if ( LastCurrentPlanetShipTypesGameSecond < GameSecond ||
			   ( RunStatus == RunStatus.Paused && LastPausedPlanetarySummaryUpdateRealMillisecond + 1000 < Environment.TickCount ) ) {
				LastCurrentPlanetShipTypesGameSecond = GameSecond;
				planetarySummary.Recalculate();
				if ( RunStatus == RunStatus.Paused )
					LastPausedPlanetarySummaryUpdateRealMillisecond = Environment.TickCount;
			}
		}

		if ( IsHUDEnabled ) {
			bool glowForReplays = false;

			// When the UI shows a player other than the logged-in one, a "viewing" label is drawn.
			// glowForReplays then lifts the alternate-layout label from 12 to 20 pixels above the
			// baseline, so the two labels do not overlap.
			if ( Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) != Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) ) {
				Player pl = Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
				if ( pl != null ) {
					glowForReplays = true;
					renderer.DrawDelayedGUIText( Language.Current.GetValue( "ViewingUIForPlayer" ) + pl.Name, ViewportBaseWidth - 300, ShowGalaxyView ? BaseInfoY - 12 : ViewportBaseHeight - 10, Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.LightRed,
												 FontType.TinyBold, DrawIn.ScreenUnits );
				}
			}

			if (ShowGalaxyView) {
				if ( InputMode == InputMode.FindShips ) {
					renderer.DrawDelayedGUIText( Language.FindInstructions, 40 * 1 + 14, BaseInfoY-12, Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits );
				}
				else {
					// The alternate-layout label names "player N" using the index plus 1 when it
					// belongs to someone else, and "your" when it is the viewer's own.
					if ( Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != -1 ) {
						renderer.DrawDelayedGUIText(
							( Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ? Language.StatPlayer
							+ " " + ( Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer + 1 ) + " " : Language.AlternateGalaxyLayout_Your + " " ) 
							+ Language.AlternateGalaxyLayout, ViewportBaseWidth - 300, BaseInfoY - ( glowForReplays ? 20 : 12 ), Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits );
					}
					string fowMessage = "";
					switch ( Options.FowType ) {
						case FogOfWarType.None:
							fowMessage = Language.Fow_None;
							break;
						case FogOfWarType.Full:
							fowMessage = Language.Fow_Full;
							break;
						case FogOfWarType.PlanetOwnershipAlwaysVisible:
							fowMessage = Language.Fow_PO;
							break;
						case FogOfWarType.Extra:
							fowMessage = Language.Fow_Extra;
							break;
					}
					renderer.DrawDelayedGUIText( fowMessage, 54, BaseInfoY - 12, ColorMath.White, FontType.TinyBold, DrawIn.ScreenUnits );
				}
				if (this.InputMode == InputMode.PlanetPriority) {
					int priorityLevel = PlanetPriorityLevel;
					// In priority mode, a non-negative level is shown next to the cursor in its
					// inner priority colour.
					if (priorityLevel >= 0) {
						renderer.DrawDelayedGUIText(Language.Current.GetValue("CursorPriority") + priorityLevel, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - 12, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - 12, Planet.PlanetPriorityColorsInner[priorityLevel], FontType.TinyBold, DrawIn.ScreenUnits);
					}
				} else if (this.InputMode == InputMode.PlanetNotes) {
					renderer.DrawDelayedGUIText(Language.Header_notes, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - 12, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - 12, ColorMath.White, FontType.TinyBold, DrawIn.ScreenUnits);
				}
			}

			if ( this.InputMode == InputMode.Flare ) {
                renderer.DrawImage( Flare.flareImageTiny,
									ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - 16,
									ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - 16,

									ShaderType.Normal,
									Circle.RotationDegreesFloatNonSim,
									DrawFrom.UpperLeftScreen,
									DrawLayer.JustUnderMouseCursor );
			}
			// The selection box is drawn in game units as four one-unit lines. The counts are
			// written 10 pixels above the cursor as the military count with the non-military
			// remainder in parentheses, such as 2 (1).
			if ( SelectionRectangle.Width > 0 && !ShowGalaxyView ) {
				ApplyNoZoomTransform();
				Color color = ColorMath.SelectionBox;
				renderer.DrawLineHorizontal( SelectionRectangle.X, SelectionRectangle.Right,
											 SelectionRectangle.Y,
											 1, color, DrawIn.GameUnits, DrawLayer.JustUnderMouseCursor );
				renderer.DrawLineHorizontal( SelectionRectangle.X, SelectionRectangle.Right,
											 SelectionRectangle.Bottom,
											 1, color, DrawIn.GameUnits, DrawLayer.JustUnderMouseCursor );
				renderer.DrawLineVertical( SelectionRectangle.X, SelectionRectangle.Y, SelectionRectangle.Bottom,
										   1, color, DrawIn.GameUnits, DrawLayer.JustUnderMouseCursor );
				renderer.DrawLineVertical( SelectionRectangle.Right, SelectionRectangle.Y, SelectionRectangle.Bottom,
										   1, color, DrawIn.GameUnits, DrawLayer.JustUnderMouseCursor );
				ZenmevelPoint point = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
				point.Y -= 10;
				string resultMy = "";
				string resultAllied = "";
				string resultEnemy = "";
				int mySize = 0, alliedSize = 0, enemySize = 0;
				if ( SelectionRectangleAllMy > 0 ) {
					int restMy = SelectionRectangleAllMy - SelectionRectangleMilitaryMy;
					resultMy += Language.Selection_My + SelectionRectangleMilitaryMy.ToString( "#,##0" )
					            + ( restMy > 0 ? " (" + restMy.ToString( "#,##0" ) + ")" : "" );
					mySize = renderer.MeasureGUIText( resultMy, FontType.TinyBold ).Width;
				}
				if ( SelectionRectangleAllAllied > 0 ) {
					if ( resultMy.Length > 0 ) resultAllied += "    ";
					int restAllied = SelectionRectangleAllAllied - SelectionRectangleMilitaryAllied;
					resultAllied += Language.Selection_Allied + SelectionRectangleMilitaryAllied.ToString( "#,##0" )
					                + ( restAllied > 0 ? " (" + restAllied.ToString( "#,##0" ) + ")" : "" );
					alliedSize = renderer.MeasureGUIText( resultAllied, FontType.TinyBold ).Width;
				}
				if ( SelectionRectangleAllEnemy > 0 ) {
					// Enemy counts are visible with fog off, or on a planet held by the local
					// team, or when allied scouts are present. With fog on, allied non-blind units
					// are also needed; otherwise the enemy count shows as ???.
					bool canSeeEnemies = Instance.Options.FowType == FogOfWarType.None;
					if ( !canSeeEnemies && LocalCurrentPlanetNonSim != null ) {
						canSeeEnemies = Player.AreSameTeam( LocalCurrentPlanetNonSim.ControllingPlayer, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) );
						PlanetUnitRollup teamRollup = LocalCurrentPlanetNonSim.TeamUnits[0];
						if ( !canSeeEnemies && teamRollup.HumanAlliedScouts.Count > 0 )
							canSeeEnemies = true;
						if ( canSeeEnemies &&
							 Instance.Options.FowType != FogOfWarType.None )
							canSeeEnemies = teamRollup.HumanAlliedNonBlind.Count > 0;
					}

					if ( resultMy.Length > 0 || resultAllied.Length > 0 ) resultEnemy += "    ";
					int restEnemy = SelectionRectangleAllEnemy - SelectionRectangleMilitaryEnemy;
					resultEnemy += Language.Selection_Enemy
								   + ( canSeeEnemies ? SelectionRectangleMilitaryEnemy.ToString( "#,##0" )
										+ ( restEnemy > 0 ? " (" + restEnemy.ToString( "#,##0" ) + ")" : "" ) : "???" );
					enemySize = renderer.MeasureGUIText( resultEnemy, FontType.TinyBold ).Width;
				}
				//this checks which direction we expanded from
				if ( Math.Abs( ZenmevelMouseInput.NonGUIInstance.WorldPoint.X - SelectionRectangle.X ) >
					 Math.Abs( ZenmevelMouseInput.NonGUIInstance.WorldPoint.X - SelectionRectangle.Right ) ) {
					//if the left border is closer than the right, then expanded to the right, and we need to position the text on the left side
					point.X -= ( mySize + alliedSize + enemySize );
				}
				// The three parts are drawn side by side in their allegiance colours, each moved
				// right by the measured width of the part before it.
				if ( resultMy != "" ) {
					renderer.DrawDelayedGUIText( resultMy, point.X, point.Y, ColorMath.YouBlue, FontType.TinyBold, DrawIn.ScreenUnits );
					point.X += mySize;
				}
				if ( resultAllied != "" ) {
					renderer.DrawDelayedGUIText( resultAllied, point.X, point.Y, ColorMath.AlliesYellow, FontType.TinyBold, DrawIn.ScreenUnits );
					point.X += alliedSize;
				}
				if ( resultEnemy != "" ) {
					renderer.DrawDelayedGUIText( resultEnemy, point.X, point.Y, ColorMath.EnemyRed, FontType.TinyBold, DrawIn.ScreenUnits );
					point.X += enemySize;
				}
			}
		}
		// Whiteout fades by one step per drawn frame, using WhiteoutAmount for alpha and for all
		// colour channels. For example, 255 fades out over 255 frames. With reduced visual
		// stimulation the wash is neither drawn nor decremented.
		if ( !ShowGalaxyView && LocalCurrentPlanetNonSim != null && LocalCurrentPlanetNonSim.WhiteoutAmount > 0 &&
			 !Instance.GameSettings.ReduceVisualStimulation ) {
			ApplyNoZoomTransform();
			renderer.DrawLineVertical( ViewportBaseWidth / 2, 0, ViewportBaseWidth, ViewportBaseWidth, ColorMath.FromARGB(
														   LocalCurrentPlanetNonSim.WhiteoutAmount,
														   LocalCurrentPlanetNonSim.WhiteoutAmount,
														   LocalCurrentPlanetNonSim.WhiteoutAmount,
														   LocalCurrentPlanetNonSim.WhiteoutAmount ),
									   DrawIn.ScreenUnits, DrawLayer.Whiteout );
			LocalCurrentPlanetNonSim.WhiteoutAmount--;
		}
		#endregion
		} finally {
		// Clearing the flag in finally keeps rendering possible on later frames even after an
		// exception part way through.
		IsRendering = false;
		}
	}
}
