/*
 * Fills each non-obstacle planet with energy capsules, scattered junk or rock objects and
 * wormholes from the map seed, then gives every such planet a starfield style, and may run a
 * second, lighter pass on itself. It also plays short sounds from a lazily loaded clip cache with
 * per-clip cooldowns and a pool of audio sources, and computes their volume from settings. The
 * per-frame display step resets the draw state, then draws the lobby, the game or the title
 * screen, and records render timings. The rest shows popups and keeps the orthographic camera and
 * audio objects centred when the screen size changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Place all potential junk deposits so that they have the relevant information if any junk objects rely upon it
    /// </summary>
    public void PopulateJunk( bool PopulateMinor, int CallNumber )
    {
        bool UseOldRandom = true; //every draw here takes the old-style scaling path
        // Upper bound for the extra capsule sites drawn from SystemWideRand, and the gate (3 or
        // more) for the second pass at the end.
        int GalaxySize = Options.OriginalStartingHumanPlayers;
        // All three generators share the map seed, but each is advanced on its own, so the same
        // seed gives the same layout. Minor objects draw only from MinorRand, so capsule positions
        // from LocalRand come out the same whether or not PopulateMinor is set.
        MersenneTwister LocalRand = new MersenneTwister( this.MapRandomSeed );

        MersenneTwister MinorRand = new MersenneTwister( this.MapRandomSeed );
        MersenneTwister SystemWideRand = new MersenneTwister( this.MapRandomSeed );

        //so we can have multiple minor sets

        int Num;
        int Roll;
        int Scatter;
        ZenmevelPoint LocationCenter;
        ZenmevelPoint Sample;
        OtherObject Obj;
        FInt Rotation;

        int IterationCountdown = planets.Count;

        bool LookForNewSite = false;
        // Counter that picks the spacing threshold in the site search of the second loop; it is
        // reset to 0 for each new site.
        int DistanceCheckRelevant = 0;
        int DistanceCheckShortcut;

        bool WasOffroad = false;

        List<OtherObject> CurrentList = new List<OtherObject>();
        // First pass: offroad planets skip the capsules but still reach the wormhole step below.
        foreach ( Planet Planet in planets )
        {
            if ( Planet.IsObstacle ) continue;

            CurrentList.Clear();

            #region EnergyCapsulesAndRocks
            if ( !Planet.IsOffroad )
            {
                // Holds whether the planet was originally a home planet; such planets draw their
                // capsule count from 4 to 10 instead of 0 to 5.
                WasOffroad = Planet.WasOriginallyHomePlanet; //scatter more junk in home areas
                if ( Planet.OnLoadOnly_MetalDepositPoints != null )
                {
                    // Planets with stored deposit points get one capsule per point on the first
                    // call and none on later calls.
                    if ( CallNumber > 1 )
                        Num = 0;
                    else
                        Num = Planet.OnLoadOnly_MetalDepositPoints.Count; //add more sites
                }
                else
                {
                    // On later calls, planets without stored points get only 0 to GalaxySize extra
                    // sites from SystemWideRand.
                    if ( CallNumber > 1 )
                        Num = SystemWideRand.NextNewOrOld( 0, GalaxySize, UseOldRandom ); //add more sites
                    else if ( WasOffroad )
                        Num = LocalRand.NextNewOrOld( 4, 10, UseOldRandom );
                    else
                    {
                        Num = LocalRand.NextNewOrOld( 0, 5, UseOldRandom );
                        if ( GalaxySize > 1 )
                            Num += SystemWideRand.NextNewOrOld( 0, GalaxySize, UseOldRandom ); //add more sites
                    }
                }

                for ( int index1 = 0; index1 < Num; index1++ )
                {
                    // Roll is both the number of minor objects around this capsule and the base of
                    // the scatter radius. For example, Roll 100 with a multiplier of 10 gives a
                    // scatter radius of 1000.
                    Roll = LocalRand.NextNewOrOld( 20, 150, UseOldRandom );
                    Scatter = Roll * LocalRand.NextNewOrOld( 5, 20, UseOldRandom );
                    // A stored deposit point is used as is. Otherwise a point is drawn in the ring
                    // 6000 to 45000 around the origin, then jittered within Scatter and shifted by
                    // 16 on each axis. Sample keeps the unjittered point that the minor objects
                    // scatter around.
                    if (Planet.OnLoadOnly_MetalDepositPoints != null && Planet.OnLoadOnly_MetalDepositPoints.Count > index1)
                    {
                        Sample = Planet.OnLoadOnly_MetalDepositPoints[index1];
                        LocationCenter = Sample;
                    }
                    else
                    {
                        Sample = Mat.GetRandomPointFromCircleCenter( LocalRand, ZenmevelPoint.Create(0,0), 6000, 45000, UseOldRandom ); //tighten the start
                        LocationCenter = Mat.GetRandomPointFromCircleCenter( LocalRand, Sample, 0, Scatter, UseOldRandom );
                        LocationCenter.X -= 16;
                        LocationCenter.Y -= 16;
                    }
                    Obj = DatabaseContent.GetNewReusableObject( LocationCenter.X, LocationCenter.Y, Planet, ForegroundObjectType.EnergyCapsule );
                    // Only capsules go into CurrentList; minor junk is never added, so it plays no
                    // part in later spacing checks.
                    CurrentList.Add( Obj );
                    
                    if ( PopulateMinor )
                    {
                        for ( int minor = 0; minor < Roll; minor++ )
                        {
                            // The drawn number is turned into an enum member name such as "Junk7",
                            // so ForegroundObjectType must define a Junk member for every number
                            // this draw can return.
                            int MinorRoll = MinorRand.NextNewOrOld( 1, 39, UseOldRandom );
                            LocationCenter = Mat.GetRandomPointFromCircleCenter( MinorRand, Sample, 0, Scatter, UseOldRandom );
                            Rotation = Mat.DegreesToRadiansF((FInt) MinorRand.NextNewOrOld( 0, 360, UseOldRandom ));
                            Obj = DatabaseContent.GetNewReusableObject( LocationCenter.X, LocationCenter.Y, Planet, ( ForegroundObjectType ) Enum.Parse( typeof( ForegroundObjectType ), "Junk" + MinorRoll ) );
                            Obj.RotationRadians = Rotation;
                        }
                    }
                }
            }

            // Wormholes.
            if ( CallNumber <= 1 )
                Planet.SpawnNecessaryWormholes( UseOldRandom, LocalRand, CurrentList, true );
            #endregion

            // Decremented each planet but not read again in this method.
            IterationCountdown--;
        }

        // We maintain a list of objects on each planet to verify no new object will come within a certain distance.
        foreach ( Planet Planet in planets )
        {
            // Second pass: only non-obstacle, non-offroad planets without stored deposit points
            // get extra capsules.
            if ( Planet.IsObstacle || Planet.IsOffroad ) continue;
            if ( Planet.OnLoadOnly_MetalDepositPoints != null ) continue;

            WasOffroad = Planet.WasOriginallyHomePlanet; //scatter more junk in home areas

            // The spacing list is seeded with the planet's current wormholes and capsules, so new
            // sites keep their distance from objects placed by the first pass.
            CurrentList.Clear();
            foreach ( OtherObject ExistingLocation in Planet.FgWormholes )
            {
                Obj = ExistingLocation;
                CurrentList.Add( Obj );
            }
            foreach ( OtherObject ExistingLocation in Planet.FgEnergyCapsules )
            {
                Obj = ExistingLocation;
                CurrentList.Add( Obj );
            }

            if ( CallNumber > 1 )
                Num = SystemWideRand.NextNewOrOld( 0, GalaxySize, UseOldRandom ); //add more sites
            else if ( WasOffroad )
            {
                // Former home planets are topped up toward 12 capsules. For example, 5 existing
                // capsules give 7, then a draw between 7 and 9. The floor of 2 applies when 10 or
                // more already exist.
                Num = 12 - Planet.FgEnergyCapsules.Count;
                Num = LocalRand.NextNewOrOld( Num, Num + 2, UseOldRandom );
                if ( Num < 2 ) Num = 2;
            }
            else
            {
                Num = LocalRand.NextNewOrOld( 0, 5, UseOldRandom );
                if ( GalaxySize > 1 )
                    Num += SystemWideRand.NextNewOrOld( 0, GalaxySize, UseOldRandom ); //add more sites
            }

            for ( int index1 = 0; index1 < Num; index1++ )
            {
                LookForNewSite = true;
                LocationCenter = ZenmevelPoint.Create( 0, 0 );
                DistanceCheckRelevant = 0;
                // Rejection sampling: draw a point in the ring 25000 to 50000 around the origin
                // and retry while any listed object lies closer than the threshold. With
                // DistanceCheckRelevant at 0 the threshold is 6000. The expression steps it down
                // to 3000, 1200 and 600 as the counter reaches 3, 5 and 10.
                while ( LookForNewSite )
                {
                    LocationCenter = Mat.GetRandomPointFromCircleCenter( LocalRand, ZenmevelPoint.Create(0,0), 25000, 50000, UseOldRandom ); //tighten the start
                    LookForNewSite = false;
                    foreach ( OtherObject Location in CurrentList )
                    {
                        DistanceCheckShortcut = ( DistanceCheckRelevant < 3 ? 6000 : ( DistanceCheckRelevant < 5 ? 3000 : ( DistanceCheckRelevant < 10 ? 1200 : 600 ) ) );
                        if ( Mat.ApproxDistanceBetweenPointsFast( Location.LocationCenter, LocationCenter, -1 ) < DistanceCheckShortcut )
                        {
                            LookForNewSite = true;
                            break;
                        }
                        if ( LookForNewSite && Planet.IsOffroad )
                            DistanceCheckRelevant++;
                    }
                }
                // Smaller clusters than in the first pass: Roll 20 to 50 and a multiplier of 3 to
                // 6, so at most 300 units of scatter.
                Roll = LocalRand.NextNewOrOld( 20, 50, UseOldRandom );
                Scatter = Roll * LocalRand.NextNewOrOld( 3, 6, UseOldRandom );
                Sample = LocationCenter;
                LocationCenter = Sample;
                LocationCenter.X -= 8;
                LocationCenter.Y -= 8;
                Obj = DatabaseContent.GetNewReusableObject( LocationCenter.X, LocationCenter.Y, Planet, ForegroundObjectType.EnergyCapsule );
                // Added so the following sites in this planet's loop keep their distance from this
                // capsule.
                CurrentList.Add( Obj );

                if ( PopulateMinor )
                {
                    for ( int minor = 0; minor < Roll; minor++ )
                    {
                        // Maps a draw to a member name "Rock1", "Rock2" and so on, in the same way
                        // as the Junk names above.
                        int MinorRoll = MinorRand.NextNewOrOld( 1, 13, UseOldRandom );
                        LocationCenter = Mat.GetRandomPointFromCircleCenter( MinorRand, Sample, 0, Scatter, UseOldRandom );
                        Rotation = Mat.DegreesToRadiansF( ( FInt )MinorRand.NextNewOrOld( 0, 360, UseOldRandom ) );
                        Obj = DatabaseContent.GetNewReusableObject( LocationCenter.X, LocationCenter.Y, Planet, ( ForegroundObjectType ) Enum.Parse( typeof( ForegroundObjectType ), "Rock" + MinorRoll ) );
                        Obj.RotationRadians = Rotation;
                    }
                }
            }
        }
        
        //now for starfield, assign a style to each non-obstacle planet
        if ( PopulateMinor && CallNumber == 1 )
        {
            List<Planet> PlanetsShuffle = new List<Planet>();
            foreach ( Planet Planet in planets )
            {
                if ( Planet.IsObstacle ) continue;
                PlanetsShuffle.Add( Planet );
            }
            // The non-obstacle planets are shuffled four times with MinorRand before consecutive
            // style numbers are handed out.
            Configuration.Randomize( PlanetsShuffle, MinorRand );
            Configuration.Randomize( PlanetsShuffle, MinorRand );
            Configuration.Randomize( PlanetsShuffle, MinorRand );
            Configuration.Randomize( PlanetsShuffle, MinorRand );
            // Styles run on from a random start and wrap from 14000000 to 1. For example, a start
            // of 13999999 gives 13999999, 14000000, 1, 2 and so on.
            int StarfieldAssignment = MinorRand.NextNewOrOld( 1, 14000000, UseOldRandom );
            foreach ( Planet Planet in PlanetsShuffle )
            {
                Planet.StarfieldStyle = StarfieldAssignment;
                StarfieldAssignment++;
                if ( StarfieldAssignment > 14000000 )
                    StarfieldAssignment = 1;
            }

            Starfield.PopulateGalaxyFlavorImages();

            // The second call reseeds all three generators from the same map seed and adds 0 to
            // GalaxySize sites to planets without stored points. It skips wormholes, because
            // CallNumber is 2.
            if ( CallNumber < 2 && GalaxySize >= 3 )
                PopulateJunk( PopulateMinor, CallNumber + 1 );
        }
    }
    public bool PlaySound( string Filename, SoundType Type )
    {
        // Default cooldown in ms; Interface sounds use 200 and Explosion sounds use 500.
        int Cooldown = 700; //certain ambient noises cooldown until someone can hear them
        switch ( Type )
        {
            case SoundType.Interface:
                Cooldown = 200;
                break;
            case SoundType.Explosion:
                Cooldown = 500;
                break;
        }
        // Overlap is allowed; only the per-clip cooldown throttles this call.
        return PlaySound( Filename, Type, true, Cooldown, 1.0f );
    }
    public bool PlaySound( string Filename, SoundType Type, float ContextualVolumeMultiplier )
    {
        // Same cooldown choice as the overload above; only the volume multiplier differs.
        int Cooldown = 700; //certain ambient noises cooldown until someone can hear them
        switch ( Type )
        {
            case SoundType.Interface:
                Cooldown = 200;
                break;
            case SoundType.Explosion:
                Cooldown = 500;
                break;
        }
        return PlaySound( Filename, Type, true, Cooldown, ContextualVolumeMultiplier );
    }
    public bool PlaySound( string Filename, SoundType Type, bool PlayEvenIfMightAlreadyBePlaying, int MaxMsPerSound, float ContextualVolumeMultiplier )
    {
        // Returns true when nothing is played for an empty name, disabled sound or a missing clip.
        // False only means the sound was throttled.
        if ( Filename == "" || GameSettings.DisableSound ) return true;
        // Makes sure the key exists before the indexer below; a missing file is cached as a null
        // entry.
        InitializeSound( Filename );
        RefPair<AudioClip, DateTime> Found = InstantSounds[Filename];
        if ( Found == null || Found.LeftItem == null ) return true;

        // Throttles by time since this clip last started. New entries are stamped one minute in
        // the past, so a first play passes any cooldown under 60000 ms.
        if ( System.DateTime.Now.Subtract( Found.RightItem ).TotalMilliseconds < MaxMsPerSound )
            return false; //can never play due to ms tick
        if ( !PlayEvenIfMightAlreadyBePlaying )
        {
            // When overlap is not allowed, the clip is treated as still playing until its full
            // length in seconds has passed since it started.
            if ( System.DateTime.Now.Subtract( Found.RightItem ).TotalSeconds < Found.LeftItem.length )
                return false; //it was "playing" but not according to unity timings
        }
        // If every pooled source is busy, nothing plays and the timestamp stays unchanged, yet the
        // method still returns true.
        GameObject obj = GetFirstAvailableSoundObject();
        if ( obj != null )
        {
            Found.RightItem = DateTime.Now;
            obj.GetComponent<AudioSource>().volume = GetVolume( Type, Filename, ContextualVolumeMultiplier );
            obj.GetComponent<AudioSource>().clip = Found.LeftItem;
            obj.GetComponent<AudioSource>().Play();
        }
        return true;
    }
    public void InitializeSound( string Filename )
    {
        // Each name is looked up once. The result, a clip or null, is cached, so a missing file
        // logs and reports its message only on the first call.
        if ( !InstantSounds.ContainsKey( Filename ) )
        {
            // The AI subfolder is tried only if the clip is not found directly under
            // InstantSounds.
            AudioClip sound = ( AudioClip ) Resources.Load( "InstantSounds/" + Filename );
            if ( sound == null )
                sound = ( AudioClip ) Resources.Load( "InstantSounds/AI/" + Filename );
            if ( sound == null )
            {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( Language.Current.GetValue( "CouldNotFindSound" ) + " '" + Filename + "'", Verbosity.Silent );
                ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "CouldNotFindSound" ) + " '" + Filename + "'", ColorMath.LightRed );
                InstantSounds[Filename] = null;
            }
            else
                InstantSounds[Filename] = RefPair<AudioClip, DateTime>.Create( sound, System.DateTime.Now.AddMinutes( -1 ) );
            return;
        }
    }
    public bool IsSoundPotentiallyPlaying( string Filename )
    {
        // Unlike PlaySound, this check never loads the clip, so a name not yet played counts as
        // not playing.
        if ( !InstantSounds.ContainsKey( Filename ) ) return false;
        RefPair<AudioClip, DateTime> Found = InstantSounds[Filename];
        if ( Found == null || Found.LeftItem == null ) return false;

        // A fixed 400 ms window after the last start always counts as playing, even for clips
        // shorter than that.
        if ( System.DateTime.Now.Subtract( Found.RightItem ).TotalMilliseconds < 400 )
            return true; //can never play due to ms tick
        if ( System.DateTime.Now.Subtract( Found.RightItem ).TotalSeconds < Found.LeftItem.length )
            return true; //it was "playing" but not according to unity timings
        return false;
    }
    public void PlaySoundIfNotPlaying( string Filename, SoundType Type )
    {
        // Also stays silent while a unit relative chart is being exported.
        if ( Filename == "" || GameSettings.DisableSound || IsExportingUnitRelativeChart ) return;
        if ( IsSoundPotentiallyPlaying( Filename ) ) return;
        // Goes through the two-argument overload, so the type-based cooldown still applies after
        // the playing check.
        PlaySound( Filename, Type );
    }
    public static GameObject GetFirstAvailableSoundObject()
    {
        GameObject Obj;
        // Returns the first pooled object whose AudioSource exists and is idle. Null pool slots
        // and objects without an AudioSource are skipped; null is returned when none is free.
        for ( int index1 = 0; index1 < Instance.soundObjs.Length; index1++ )
        {
            Obj = Instance.soundObjs[index1];
            if ( Obj == null || Obj.GetComponent<AudioSource>() == null || Obj.GetComponent<AudioSource>().isPlaying )
                continue;
            return Obj;
        }
        return null;
    }
    public static float GetVolume( SoundType Type, string Filename, float ContextualMultiplier )
    {
        float Total;
        switch ( Type )
        {
            case SoundType.Alerts:
                Total = Game.Instance.GameSettings.EffectiveAlertsVolume;
                break;
            case SoundType.Explosion:
                Total = Game.Instance.GameSettings.EffectiveExplosionVolume;
                break;
            case SoundType.Interface:
                Total = Game.Instance.GameSettings.EffectiveInterfaceVolume;
                break;
            case SoundType.ShipSounds:
                Total = Game.Instance.GameSettings.EffectiveShipSoundsVolume;
                break;
            case SoundType.Voice:
                Total = Game.Instance.GameSettings.EffectiveVoiceVolume;
                break;
            case SoundType.Weapon:
                Total = Game.Instance.GameSettings.EffectiveWeaponVolume;
                break;
            // Every SoundType without a volume setting case throws here.
            default: throw new Exception( "Unknown sound type!" );
        }
        // Clamps the category volume to 1 first, then scales it to 80%. For example, 1.3 becomes 1
        // and then 0.8.
        if ( Total > 1 )
            Total = 1; //cap it for safety!
        Total *= 0.8f; //Don't go too hard too fast on ear-breaker max sound

        // Only multipliers below 1 are applied, so a context can lower but never raise the volume.
        // For example, 0.8 × 0.5 gives 0.4.
        if ( ContextualMultiplier < 1 )
            Total *= ContextualMultiplier;

        if ( Total > 1 ) Total = 1;
        return Total;
    }
    public void IncrementDrawCycle()
    {
        // Frame counter kept within 0 to 200000, wrapping to 0 after passing 200000.
        drawCycleNonSim++;
        if ( drawCycleNonSim > 200000 )
            drawCycleNonSim = 0;

        // Per-frame pools and the renderer are reset before any drawing; UpdateDisplay calls this
        // first for that reason.
        DelayedRenderer.ResetUsage();
        DelayedGUIText.ResetUsage();
        ClearDisplay();
        renderer.Reset();
    }
    public void UpdateDisplay( bool IsFullVisualUpdate )
    {
        // UI-less runs skip every part of the display, including the timing stats.
        if ( IsUILess ) return;
        IncrementDrawCycle();
        IsDrawingMinimap = false;

        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        #region Draw Main Elements
        // The lobby takes priority. Any state other than GameStart draws the game. Otherwise the
        // title screen is drawn.
        if ( LobbyOptions.Instance != null && LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame )
        {
            DrawLobby();
        }
        else if ( Instance.RunStatus != RunStatus.GameStart )
        {
            DrawGame();
            miniMap.DrewMiniMapLastFrame = false; //must come after the DrawGame() call, so we know that it was set
            // The minimap is drawn when the toggle bind is active, when the map context menu
            // forces it open, or while the middle mouse button is held with the minimap-scale
            // scrolling bind active.
            if ( ActiveKeyBinds[(int)KeyBind.ToggleMinimap] || MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen ||
                ( ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown && ActiveKeyBinds[(int)KeyBind.MakeMiddleMouseScrollingUseMiniMapScale] ) ) DrawMinimap();
        }
        else
        {
            if ( Instance.GameSettings.DisableNewTitleScreen )
                Starfield.RenderStarfield( renderer, BaseStarfieldStyle, true, false, false, 0, false );
            else
            {
                if ( Instance.RunStatus == RunStatus.GameStart && !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame && Instance.CurrentMultiStageProcess == MultiStageProcessType.None && !imgMainMenu.CheckIfNeedsToLoad() )
                {
                    // The fade value rises by half the delta time each frame and drops back to 0
                    // whenever the menu image cannot be shown.
                    MainMenuImageAlpha += ( Instance.GameDeltaTime ) * 0.5f;
                    // Centres the 1920x1080 menu image. For example, a 2560x1440 screen gives 320
                    // and 180; smaller screens give negative offsets.
                    int x = ( Instance.ActualWidth - 1920 ) / 2;
                    int y = ( Instance.ActualHeight - 1080 ) / 2;
                    renderer.DrawImage( imgMainMenu, x, y, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxPlanets );
                }
                else MainMenuImageAlpha = 0f;
            }
            #endregion Draw Main Elements

            #region Add Skybox Logos
            if ( Instance.RunStatus == RunStatus.GameStart )
            {
                // The logo stack is anchored to the bottom edge. The vendor logo, if present, sits
                // 256 px above the bottom, and the developer logo sits 170 px above that.
                int BaseDrawY = Instance.ActualHeight;
                if ( vendorLogo != null )
                {
                    BaseDrawY = Instance.ActualHeight - 256;
                    renderer.DrawImage( vendorLogo, Instance.ActualWidth - 210, BaseDrawY, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                }
                renderer.DrawImage( zenmevelLogo, Instance.ActualWidth - 210, BaseDrawY - 170, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                int DrawX = Instance.ActualWidth - 405;
                int DrawY = 5;
                renderer.DrawImage( gameLogo, DrawX, DrawY, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                DrawY += 130;
                DrawX += 10;
                GameImage image;
                // Expansion logos start at index 1 and stack 60 px apart below the game logo. Any
                // logo whose texture is not loaded yet is queued and skipped, taking no space this
                // frame.
                for ( int i = 1; i < ExpansionLogos.Length; i++ )
                {
                    image = ExpansionLogos[i];
                    if ( image == null ) continue;
                    if ( image.Texture == null )
                    {
                        image.QueueForLoading();
                        continue;
                    }
                    renderer.DrawImage( image, DrawX, DrawY, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                    DrawY += 60;
                }

            }
            #endregion Add Skybox Logos
        }

        DrawDebugText();

        if ( Instance.RunStatus == RunStatus.GameStart )
        {
            // Version line in the top-left corner with optional trial, server, client, host and
            // Steam details, each appended only when its condition holds.
            renderer.DrawDelayedGUIText( Language.Start_version + " " + GameVersionString +
                ( Instance.IsTrialModeEffective ? Language.Trial : "" ) +
            ( !NetworkServerWrapper.Instance.IsServerRunning ? "" : " (" + Language.Start_server + " " + Instance.GameSettings.NetworkPort + ")" ) +
            ( !NetworkClientWrapper.Instance.IsClientRunning ? "" : " (" + Language.Start_client + " " + Instance.GameSettings.NetworkPort + ")" ) +
            ( Instance.IsGameHostNonSim ? " " + Language.Start_host : "" ) +
            ( Instance.IsTrialModeEffective ? "\n" + Language.Start_trial : "" ) +
            ( Instance.IsTrialModeEffective && IsExpansionTrial ? "\n" + Language.Start_trial_expansion : "" ) +
            ( IS_STEAM_VERSION || SteamworksController.IsRunning ? "\n" + Language.Start_Steam + " (" + SteamworksController.PersonaName + ")" : "" )
            , 2, 2, ColorMath.White, FontType.LightSmall, DrawIn.ScreenUnits );
        }

        stopWatch.Stop();
        stopWatch.Stop();
        // Frame render time is added to the turn total and tracked as a high mark.
        LastRenderMS = ( int ) stopWatch.ElapsedMilliseconds;
        TotalTurnRenderMS += LastRenderMS;
        if ( LastRenderMS > MaxRenderMS )
        {
            MaxRenderMS = LastRenderMS;
            MaxRenderTime = System.DateTime.Now;
        }
        else if ( ( System.DateTime.Now - MaxRenderTime ).TotalSeconds > 10.0 ) //keep the high mark degrading so we can track performance in real time better
        {
            MaxRenderMS = 0;
            MaxTurnFullMS = 0;
            MaxTurnPartMS = 0;
        }

        // Sorts the draw calls queued this frame.
        DelayedRenderer.SortToOptimize();
    }
    public void ClearDisplay()
    {
        Instance.MainCameraCamera.backgroundColor = Color.black;
    }
    public void ShowExternalPopup( string Header, string Text )
    {
        // Hides any showing popup first, then fills in new text and shows it again. A null or
        // empty header falls back to the localized general notice title.
        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame ) Popup.Instance.ShouldBeDrawnNextGUIFrame = false;
        if ( Header != null && Header != "" ) Popup.Instance.ToolbarText = Header;
        else Popup.Instance.ToolbarText = Language.Current.GetValue("GeneralNotice");
        Popup.Instance.Content = Text;
        Popup.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
    public void ShowInternalPopup( string Header, string Text )
    {
        // Same steps as ShowExternalPopup.
        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame ) Popup.Instance.ShouldBeDrawnNextGUIFrame = false;
        if ( Header != null && Header != "" ) Popup.Instance.ToolbarText = Header;
        else Popup.Instance.ToolbarText = Language.Current.GetValue("GeneralNotice");
        Popup.Instance.Content = Text;
        Popup.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
    public void SetOrthographicPerfect()
    {
        // Runs only when the screen size differs from the last size stored here.
        if ( LastWidth != ActualWidth || LastHeight != ActualHeight )
        {
            LastWidth = ActualWidth;
            LastHeight = ActualHeight;
            // Half the pixel height as the orthographic size maps one world unit to one screen
            // pixel. The camera sits at the screen centre with z = -1.
            Instance.MainCameraCamera.orthographicSize = Instance.MainCameraCamera.pixelHeight / 2f;
            Vector3 MiddleOfScreen = new Vector3( Instance.MainCameraCamera.pixelWidth / 2f, Instance.MainCameraCamera.pixelHeight / 2f, -1 );
            Instance.MainCameraCamera.transform.position = MiddleOfScreen;
            // Music, pooled sound objects and other audio objects are all moved to the camera
            // position.
            if ( Instance.musicObj != null ) Instance.musicObj.transform.position = MiddleOfScreen;

            {
                GameObject Obj;
                for ( int index1 = 0; index1 < Instance.soundObjs.Length; index1++ )
                {
                    Obj = Instance.soundObjs[index1];
                    if ( Obj != null )
                        Obj.transform.position = MiddleOfScreen;
                }
            }
            foreach(GameObject Obj in audioObjects)
                Obj.transform.position = MiddleOfScreen;
            SetViewportSize(ActualWidth, ActualHeight);
        }
    }

    /// <summary>
    /// Returns the entry of energyImages at currentEnergyImage; gatherPointImage below does the
    /// same with its own array and index.
    /// </summary>
    public static GameImage energyImage { get { return energyImages[currentEnergyImage]; } }

    public static GameImage gatherPointImage { get { return gatherPointImages[currentGatherPointImage]; } }

}
