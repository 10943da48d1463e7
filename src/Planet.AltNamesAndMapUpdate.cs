/*
 * Extends Planet with alarm triggering, alternate-name assignment, galaxy-map link drawing and
 * per-frame display updates. PrepareAltNamesList loads the optional name file once into a shared
 * static array and rebuilds a shared working list on every call. SetAltNameFromList draws from
 * that list and removes each pick, so names don't repeat until the list is prepared again.
 * UpdateNonSim advances rotation and fired-on flicker, then calls UpdatePositionNonSim, whose
 * effective center RenderGalaxyViewCircle uses to place links and circles.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

public partial class Planet {
	/// <summary>
	/// Each alarm in FgAlarms is triggered with a null argument.
	/// </summary>
	public void TriggerAlarms() {
		foreach ( ForegroundObject alarm in this.FgAlarms ) {
			alarm.TriggerAlarm( null );
		}
	}

	//(BuildCode) Call this in a spot where there's the opportunity to load the alt planet names
	public static void PrepareAltNamesList() {
		// The file is read only while the static array is still null. If the file is missing or
		// the read throws, the array stays null and the read is tried again on the next call.
		if ( Planet.AllAltPlanetNames == null ) {
			string path = Configuration.CurrentDirectory + "altplanetnames.txt";
			if ( File.Exists ( path ) ) {
				try {
					Planet.AllAltPlanetNames = File.ReadAllLines( path );
				}catch{
					//skip
				}
			}
		}

		// The working list is rebuilt on every call, so names removed by earlier
		// SetAltNameFromList calls become available again.
		if ( Planet.CurrentAltPlanetNames != null )
			Planet.CurrentAltPlanetNames.Clear ();
		else
			Planet.CurrentAltPlanetNames = new List<string>();

		if ( Planet.AllAltPlanetNames != null ) {
			foreach( String line in Planet.AllAltPlanetNames ) {
				if ( line == "" || line == null )
					continue;
				
				// Empty lines are skipped and long lines are cut to their first 30 characters. A
				// 45-character line keeps characters 0 through 29.
				if ( line.Length > 30 )
					Planet.CurrentAltPlanetNames.Add( line.Substring( 0, 30 ) );
				else
					Planet.CurrentAltPlanetNames.Add( line );
			}
		}
	}

	public void SetAltNameFromList( MersenneTwister Rand, bool UseOldRandom ) {
		// Obstacles, and a list that is unprepared or used up, leave Name unchanged.
		if ( this.IsObstacle || Planet.CurrentAltPlanetNames == null || Planet.CurrentAltPlanetNames.Count < 1 )
			return;

		// The result indexes the list directly, so it must fall below Count.
		int index = Rand.NextNewOrOld( 0, Planet.CurrentAltPlanetNames.Count, UseOldRandom );

		this.Name = Planet.CurrentAltPlanetNames[ index ];

		//remove so that we don't end up with duplicate names!
		Planet.CurrentAltPlanetNames.RemoveAt( index );
	}

	//Call this from the render thread, never the sim thread!
	public void RenderGalaxyViewCircle( UnityRenderer R, bool IsForLobby ) {
		// Planets skipped here draw neither links nor circles.
		if ( this.IsObstacle )
			return;

		if ( this.IsOffroad && !OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers() )
			return;

		if ( this.IsRemovedFromGame )
			return;

		ZenmevelPoint warpToLoc = this.DisplayOnly_EffectiveGalaxyLocationCenter;
		int controllingPlayer;
		// In the lobby the live controller is used. In game it is the controller last known to the
		// player this UI shows, so colors can lag behind the real state.
		if ( IsForLobby)
			controllingPlayer = this.ControllingPlayer;
		else
			controllingPlayer = this.LastKnownControllingPlayers[ Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ];
		
		bool controlledByLocalTeam = Player.AreSameTeam( this.ControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) );

		// Supply is read from TeamUnits[0] and is never shown in the lobby.
		bool displayLinksWithSupply = !IsForLobby && this.TeamUnits[ 0 ].PlanetHasSupply;
		bool displayLinksAsOwned = displayLinksWithSupply && controlledByLocalTeam;
		bool displayLinksWithSupplyBonus = false;
		foreach ( Planet otherPlanet in this.LinkedPlanets ) {
			// Each link is drawn once, by its higher-numbered end. With planets 3 and 7 linked,
			// planet 3 skips 7 and planet 7 draws the line to 3.
			if ( otherPlanet.PlanetNumber > this.PlanetNumber ) continue; //if the number is greater than us, then they'll iterate to us eventually
			int otherControllingPlayer;
			if ( IsForLobby)
				otherControllingPlayer = otherPlanet.ControllingPlayer;
			else
				otherControllingPlayer = otherPlanet.LastKnownControllingPlayers[ Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ];

			if ( this.HumansCanSeeLinkTo( otherPlanet ) ) {
				// The flag is reset for each link because it is declared outside the loop.
				displayLinksWithSupplyBonus = false;
				if ( displayLinksWithSupply && otherPlanet.TeamUnits[ 0 ].PlanetHasSupply ) {
					if ( displayLinksAsOwned || Player.AreSameTeam( otherControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
						displayLinksWithSupplyBonus = true;
				}
				// Example: a local-team planet linked to an uncontrolled one (-1) gives
				// GalaxyLineAllyNeutral. If neither end is local and both are uncontrolled, the
				// line stays GalaxyLineEmpty.
				Color renderLink = ColorMath.GalaxyLineEmpty;
				if ( controlledByLocalTeam ) {
					if ( otherControllingPlayer < 0 )
						renderLink = ColorMath.GalaxyLineAllyNeutral;
					else if ( Player.AreSameTeam( otherControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
						renderLink = ColorMath.GalaxyLineAllyAlly;
					else if ( otherControllingPlayer >= 0 )
						renderLink = ColorMath.GalaxyLineAllyEnemy;
				} else {
					if ( Player.AreSameTeam( otherControllingPlayer, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ) {
						if ( controllingPlayer < 0 )
							renderLink = ColorMath.GalaxyLineAllyNeutral;
						else
							renderLink = ColorMath.GalaxyLineAllyEnemy;
					} else if ( otherControllingPlayer >= 0 || controllingPlayer >= 0 )
						renderLink = ColorMath.GalaxyLineEnemyEnemy;
				}

				R.DrawLineAngled( warpToLoc.X, warpToLoc.Y, otherPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, otherPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
					displayLinksWithSupplyBonus ? 2f : 2f,
					renderLink, ShaderType.AdditiveDouble, null, DrawIn.ScreenUnits, DrawLayer.GalaxyViewPlanetCirclesBySeries );
			}
		}

		// The current planet gets a full white circle. In the lobby, valid start positions get a
		// circle at 0.8 scale in the controller's color at 0.4 alpha.
		if ( Game.Instance.LocalCurrentPlanetNonSim == this ) {
			Circle.Sizes[20].Render( R, warpToLoc, ColorMath.White, true, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetCirclesBySeries );
		} else {
			if ( IsForLobby ) {
				if ( this.IsValidStartingPosition ) {
					Circle.Sizes[20].RenderScaled( R, warpToLoc, ColorMath.FromAlphaAndColor( this.ControllingPlayerColor, 0.4f ), true, 0.8f, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetCirclesBySeries );
				}
			}
		}
	}
	
	public void UpdateNonSim() {
		if ( !this.IsDestroyed ) {
			// On reaching 360 the angle resets to 0 rather than wrapping, so any excess is
			// dropped. 359.5 plus 1.0 becomes 0, not 0.5.
			this.PlanetRotationDegreesNonSim += this.RotationSpeed * Game.Instance.GameDeltaTime;
			if ( this.PlanetRotationDegreesNonSim >= 360 )
				this.PlanetRotationDegreesNonSim = 0;
		}

		//global moves
		if ( this.IsObstacle ) {
			// Asteroid belts are pinned at 0 and black holes turn at 0.72 degrees per unit of
			// delta time. Other obstacle types keep their angle, while non-obstacles turn at 4.
			if ( this.Type == PlanetType.AsteroidBelt ) {
				this.GalaxyRotationDegreesNonSim = 0;
			} else if ( this.Type == PlanetType.BlackHole ) {
				float speed = 0.72f;
				this.GalaxyRotationDegreesNonSim += speed * Game.Instance.GameDeltaTime;
			}
		}
		else {
			//if it's NOT an obstacle, it's a permanently orbital thing
			this.GalaxyRotationDegreesNonSim += 4 * Game.Instance.GameDeltaTime;
		}

		if ( this.GalaxyRotationDegreesNonSim >= 360 )
			this.GalaxyRotationDegreesNonSim = 0;
		
		UpdatePositionNonSim();


		// While ReduceVisualStimulation is on, IsFiredOnDrawSkip is not updated and keeps its last
		// value.
		if ( !Game.Instance.GameSettings.ReduceVisualStimulation ) {
			// A negative LocalPlayerLastFiredOnNonSim means the planet has not been fired on.
			// Otherwise the flicker runs for 30 game seconds, with the counter's result choosing
			// whether to skip drawing this frame.
			if ( Game.Instance.GameSecond - this.LocalPlayerLastFiredOnNonSim < 30 && this.LocalPlayerLastFiredOnNonSim >= 0 ) {
				int mod = this.firedOnCounter.Update();
				if ( mod >= 1 )
					this.IsFiredOnDrawSkip = true;
				else
					this.IsFiredOnDrawSkip = false;
			} else {
				this.IsFiredOnDrawSkip = false;
			}
		}
	}

	public void UpdatePositionNonSim() {
		// -1 means no alternate layout is active; any other value indexes the alternate centers.
		// Example: for the lobby with scale 2, (330, 130) maps to ((330-30)/2, 10+(130-30)/2) =
		// (150, 60). On the main map with scale 2, X 300 maps to 15+150 = 165.
		if ( Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == -1 )
			this.DisplayOnly_EffectiveGalaxyLocationCenter = this.GalaxyLocationOriginalCenter;
		else
			this.DisplayOnly_EffectiveGalaxyLocationCenter = this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[ Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer ];

		// The lobby map takes off a 30 unit margin and adds 10 to Y, while
		// the main map adds a 15 unit margin after scaling.
		if ( LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame )
			this.DisplayOnly_EffectiveGalaxyLocationCenter = ZenmevelPoint.Create(
				((this.DisplayOnly_EffectiveGalaxyLocationCenter.X - 30) / Game.Instance.WidthScaleFGalaxyLobby).IntValue, 
				10 + ((this.DisplayOnly_EffectiveGalaxyLocationCenter.Y - 30) / Game.Instance.HeightScaleFGalaxyLobby).IntValue );
		else
			this.DisplayOnly_EffectiveGalaxyLocationCenter = ZenmevelPoint.Create( 15 + (this.DisplayOnly_EffectiveGalaxyLocationCenter.X / Game.Instance.WidthScaleFGalaxy).IntValue
				,15 + (this.DisplayOnly_EffectiveGalaxyLocationCenter.Y / Game.Instance.HeightScaleFGalaxy).IntValue );
	}
}
