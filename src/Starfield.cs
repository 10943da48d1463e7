/*
 * Builds and draws the game's backgrounds: a starfield skybox behind a planet view, and a tiled,
 * framed galaxy map. Initialize loads every image array and border piece once and then sets
 * HasInitialized, which UpdateNonSim, RenderGalaxyView and RenderStarfield check before doing
 * anything. PopulateGalaxyFlavorImages places decorative images on the galaxy map from the map
 * seed. RenderGalaxyView draws those decorations each frame after the tiled background and the
 * scanline. RenderStarfield reseeds a shared generator with its seed on every call, so the same
 * seed and settings repeat the same picks. UpdateNonSim advances the scanline and the drifting
 * starfield offsets, whose speeds RenderStarfield picks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Starfield
{
    public const int MAX_STARFIELD_INDEX = 14000000;
    public const int STAR_IMAGE_SIZE = 512;
    public const int NEBULA_IMAGE_SIZE = 512;

    /// <summary>
    /// Image pools filled by Initialize. RenderStarfield and RenderGalaxyView index them with
    /// random picks bounded by each array's Length, so resizing an array in Initialize changes
    /// which images a given seed yields.
    /// </summary>
    private static GameImage[] StarfieldImages, NebulaImages, PlanetImages, AsteroidImages, NebulaCloseImages, GalaxyViewCenters;
    /// <summary>
    /// Single pieces for the galaxy view's tiled frame (GalaxyView*) and for the panel strips and
    /// corners drawn over it (Panel*). All are loaded in Initialize and stay null until then.
    /// </summary>
    static GameImage GalaxyViewBorderN = null,
                        GalaxyViewBorderS = null,
                        GalaxyViewBorderE = null,
                        GalaxyViewBorderW = null,
                        GalaxyViewCornerNE = null,
                        GalaxyViewCornerNW = null,
                        GalaxyViewCornerSE = null,
                        GalaxyViewCornerSW = null,
                        PanelBorderN = null,
                        PanelBorderS = null,
                        PanelBorderE = null,
                        PanelCornerNE = null,
                        PanelCornerNW = null,
                        PanelCornerSE = null,
                        PanelCornerSW = null,
                        PanelBorderMetalN = null,
                        PanelBorderMetalCenter = null,
                        PanelBorderMetalS = null,
                        PanelBorderVentN = null,
                        PanelBorderVentCenter = null,
                        PanelBorderVentS = null;

    /// <summary>
    /// One placed decoration on the galaxy map: the image, its center in the unscaled galaxy space
    /// used by PopulateGalaxyFlavorImages, and the shader to draw it with.
    /// </summary>
    public class GalaxyFlavorImage
    {
        public ZenmevelPoint LocationCenter;
        public ShaderType Shader;
        public GameImage Image;
        public int Radius = 0;
        public GalaxyFlavorImage(GameImage Image, ZenmevelPoint LocationCenter, ShaderType Shader )
        {
            this.Image = Image;
            // Radius starts as the image's DesiredImageSize. The placement loop adds it to each
            // later candidate's ImageWidth to decide overlap.
            this.Radius = Image.DesiredImageSize;
            this.LocationCenter = LocationCenter;
            this.Shader = Shader;
        }
    }
    /// <summary>
    /// Pool of candidate decorations. AddGalaxyFlavorImage adds only images that loaded, so the
    /// pool can be empty, in which case PopulateGalaxyFlavorImages does nothing.
    /// </summary>
    public static List<GameImage> GalaxyFlavorImages = new List<GameImage>();
    /// <summary>
    /// The decorations for the current map, cleared and rebuilt by PopulateGalaxyFlavorImages and
    /// drawn every frame by RenderGalaxyView.
    /// </summary>
    public static List<GalaxyFlavorImage> CurrentGalaxyFlavorImages = new List<GalaxyFlavorImage>();

    /// <summary>
    /// Set at the end of Initialize. The update and render methods return at once while it is
    /// false, since the image arrays would still be null.
    /// </summary>
    public static bool HasInitialized = false;
    /// <summary>
    /// Offset added to the camera position for asteroids, nebulae and the planet when
    /// RenderStarfield is called with IsForGameStart.
    /// </summary>
    public static float GameStartX = 0, GameStartY = 0;
    /// <summary>
    /// Accumulated drift, advanced by UpdateNonSim. Starfall2 shifts the tiled starfield's texture
    /// offset in RenderStarfield.
    /// </summary>
    public static float Starfall2X = 0f, Starfall2Y = 0f, Starfall3X = 0f, Starfall3Y = 0f;
    /// <summary>
    /// Drift speeds per unit of GameDeltaTime, chosen by RenderStarfield from the seed. One axis
    /// gets ±1.2 for Starfall2 or ±1.4 for Starfall3, and the other axis gets 0.
    /// </summary>
    public static float Starfall2OffsetXAmount = 0, Starfall2OffsetYAmount = 0, Starfall3OffsetXAmount = 0, Starfall3OffsetYAmount = 0;
    /// <summary>
    /// Screen Y of the galaxy view's moving scanline, advanced and wrapped in UpdateNonSim.
    /// </summary>
    public static float GalaxyViewLineY = 0f;
    /// <summary>
    /// All four colors share one RGB with falling alpha (180, 120, 100, 80), so the four scanline
    /// rows fade out behind the leading row.
    /// </summary>
    public static Color GalaxyViewLineColor1 = ColorMath.FromARGB( 180, 44, 74, 80 );
    public static Color GalaxyViewLineColor2 = ColorMath.FromARGB(120, 44, 74, 80);
    public static Color GalaxyViewLineColor3 = ColorMath.FromARGB(100, 44, 74, 80);
    public static Color GalaxyViewLineColor4 = ColorMath.FromARGB(80, 44, 74, 80);
    /// <summary>
    /// Seed of the most recent RenderStarfield call.
    /// </summary>
    public static int LastStarfieldSeed = 0;
    /// <summary>
    /// Loaded on first use by RenderStarfield rather than in Initialize.
    /// </summary>
    public static GameImage ExplodedPlanetImage = null, CloakedPlanetImage = null;
    /// <summary>
    /// Pulse amount subtracted from each grey channel of the cloaked or exploded planet tint. It
    /// moves a fixed step per RenderStarfield call, not per unit of time. Both cases share it, so
    /// switching between them continues the current pulse.
    /// </summary>
    public static int DestroyedOffset = 0;
    /// <summary>
    /// Direction of the DestroyedOffset pulse; it flips at the top limit and at zero.
    /// </summary>
    public static bool IsDestroyedOffsetCountingUp = true;

    /// <summary>
    /// Shared generator that RenderStarfield reseeds on every call, so the order and number of
    /// draws made from it decide what each seed shows.
    /// </summary>
    static MersenneTwister starfieldRand = new MersenneTwister( 0 );

    /// <summary>
    /// Allocates each image array at a fixed size, loads every image into it and only then sets
    /// HasInitialized. Image folders are numbered from 0 except planets, whose files start at 1, so
    /// PlanetImages[i] holds file i + 1.
    /// </summary>
    public static void Initialize()
    {
        StarfieldImages = new GameImage[ 8 ];
        NebulaImages = new GameImage[ 33 ];
        PlanetImages = new GameImage[ 37 ];
        AsteroidImages = new GameImage[ 21 ];
        NebulaCloseImages = new GameImage[ 2 ];
        GalaxyViewCenters = new GameImage[ 8 ];

        String Path = "Menu/GalaxyView/";
        // Center tiles use Repeat wrapping and compression. The border and corner pieces below use
        // Clamp and no compression.
        for ( int i = 0; i < 8; i++ )
        {
            GalaxyViewCenters[ i ] = Game.Instance.LoadImage( Path + "StarsCenter" + ( i + 1 ), Configuration.BaseImagePartSize, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
        }
        GalaxyViewBorderN = Game.Instance.LoadImage( Path + "StarsBorderN", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewBorderS = Game.Instance.LoadImage( Path + "StarsBorderS", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewBorderE = Game.Instance.LoadImage( Path + "StarsBorderE", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewBorderW = Game.Instance.LoadImage( Path + "StarsBorderW", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewCornerNE = Game.Instance.LoadImage( Path + "StarsCornerNE", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewCornerNW = Game.Instance.LoadImage( Path + "StarsCornerNW", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewCornerSE = Game.Instance.LoadImage( Path + "StarsCornerSE", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        GalaxyViewCornerSW = Game.Instance.LoadImage( Path + "StarsCornerSW", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        // Panel pieces are loaded at fixed sizes of 64 or 128 instead of BaseImagePartSize.
        // RenderGalaxyView places them on a 64-pixel grid.
        PanelBorderN = Game.Instance.LoadImage( Path + "TopBorderCenterN", 64, CompressionType.None, TextureWrapMode.Clamp );
        PanelBorderS = Game.Instance.LoadImage( Path + "TopBorderCenterS", 128, CompressionType.None, TextureWrapMode.Clamp );
        PanelBorderE = Game.Instance.LoadImage( Path + "TopBorderCenterE", 64, CompressionType.None, TextureWrapMode.Clamp );
        PanelCornerNE = Game.Instance.LoadImage( Path + "TopBorderCornerNE", 64, CompressionType.None, TextureWrapMode.Clamp );
        PanelCornerNW = Game.Instance.LoadImage( Path + "TopBorderCornerNW", 64, CompressionType.None, TextureWrapMode.Clamp );
        PanelCornerSE = Game.Instance.LoadImage( Path + "TopBorderCornerSE", 128, CompressionType.None, TextureWrapMode.Clamp );
        PanelCornerSW = Game.Instance.LoadImage( Path + "TopBorderCornerSW", 128, CompressionType.None, TextureWrapMode.Clamp );

        PanelBorderMetalN = Game.Instance.LoadImage( Path + "TopBorderMetalN", 64, CompressionType.None, TextureWrapMode.Clamp );
        PanelBorderMetalCenter = Game.Instance.LoadImage( Path + "TopBorderMetalCenter", 64, CompressionType.None, TextureWrapMode.Clamp );
        PanelBorderMetalS = Game.Instance.LoadImage( Path + "TopBorderMetalS", 64, CompressionType.None, TextureWrapMode.Clamp );

        PanelBorderVentN = Game.Instance.LoadImage( Path + "TopBorderVentN", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        PanelBorderVentCenter = Game.Instance.LoadImage( Path + "TopBorderVentCenter", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );
        PanelBorderVentS = Game.Instance.LoadImage( Path + "TopBorderVentS", Configuration.BaseImagePartSize, CompressionType.None, TextureWrapMode.Clamp );

        // The second argument is the size each decoration is loaded at. Each call that yields an
        // image adds one entry to GalaxyFlavorImages, in this order.
        AddGalaxyFlavorImage( "GalaxyView/Star", 5, ShaderType.AdditiveDouble );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/1", 16, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/2", 10, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/3", 10, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/4", 29, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/5", 16, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/6", 4, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/7", 4, ShaderType.Normal );
        AddGalaxyFlavorImage( "GalaxyView/AsteroidSmall/8", 7, ShaderType.Normal );

        // Starfield tiles use Repeat wrapping because RenderStarfield scrolls their texture offset
        // across the whole screen.
        for ( int i = 0; i < StarfieldImages.Length; i++ )
        {
            StarfieldImages[ i ] = Game.Instance.LoadImage( "Starfield/" + i, true, CompressionType.AlwaysCompressed, TextureWrapMode.Repeat );
        }
        for ( int i = 0; i < NebulaImages.Length; i++ )
        {
            NebulaImages[ i ] = Game.Instance.LoadImage( "Starfield/Nebula/" + i, false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
        }
        for ( int i = 0; i < PlanetImages.Length; i++ )
        {
            PlanetImages[ i ] = Game.Instance.LoadImage( "Starfield/Planets/" + (i + 1), false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
        }
        for ( int i = 0; i < AsteroidImages.Length; i++ )
        {
            AsteroidImages[ i ] = Game.Instance.LoadImage( "Starfield/Asteroids/" + i, false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
        }
        for ( int i = 0; i < NebulaCloseImages.Length; i++ )
        {
            NebulaCloseImages[ i ] = Game.Instance.LoadImage( "Starfield/NebulaClose/" + i, false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
        }

        // Set last, so callers never treat a partly filled set of arrays as ready.
        HasInitialized = true;
    }

    /// <summary>
    /// Loads one decoration at the given size, tags it with the shader it should be drawn with and
    /// adds it to the pool. A null load is skipped without any error.
    /// </summary>
    static void AddGalaxyFlavorImage( string ImageName, int SizeWidthHeight, ShaderType Shader )
    {
        GameImage GI = Game.Instance.LoadImage( ImageName, SizeWidthHeight, CompressionType.None, TextureWrapMode.Clamp );
        if ( GI != null )
        {
            GI.PreferredShader = Shader;
            GalaxyFlavorImages.Add( GI );
        }
    }
    
    /// <summary>
    /// Rebuilds the map decorations from MapRandomSeed, so a map gets the same layout whenever the
    /// pool, planets and links are the same. It picks a target count, then repeatedly proposes a
    /// random image at a random center. A candidate is kept only if it clears earlier decorations,
    /// planets and the link lines between planets. Each rejection counts toward a cap of 40000, so
    /// a crowded map ends with fewer than the target instead of looping forever.
    /// </summary>
    public static void PopulateGalaxyFlavorImages()
    {
        // Returning here, before the Clear, leaves any earlier layout in CurrentGalaxyFlavorImages
        // untouched.
        if ( GalaxyFlavorImages.Count < 1 ) return; //we (well, I) sometimes do crazy no-image tests
        CurrentGalaxyFlavorImages.Clear();
        // A fresh generator on the map seed, separate from starfieldRand, so the layout does not
        // depend on anything else drawn this session.
        MersenneTwister rand = new MersenneTwister(Game.Instance.MapRandomSeed);

        int TryCount = 0;

        GameImage GI = null;
        ZenmevelPoint Center;
        bool wasOverlap = false;

        // Target number of decorations, between 40 and 120.
        int Target = rand.Next( 40, 120 );
        while ( CurrentGalaxyFlavorImages.Count < Target && TryCount < 40000)
        {
            wasOverlap = false;
            // Centers lie in a fixed galaxy space with a 64-unit margin. RenderGalaxyView divides
            // them by the galaxy scale factors to reach screen pixels.
            Center = ZenmevelPoint.Create(rand.Next(64, 1014), rand.Next(64, 694));
            GI = GalaxyFlavorImages[rand.Next( 0, GalaxyFlavorImages.Count ) ];


            foreach ( GalaxyFlavorImage CFI in CurrentGalaxyFlavorImages )
            {
                // The overlap test adds the placed image's Radius to the candidate's width. For
                // example, a placed decoration of size 16 and a candidate 10 wide must be more
                // than 26 units apart, by the approximate distance, to pass.
                int sizeSum = CFI.Radius + GI.ImageWidth;
                if ( Mat.ApproxDistanceBetweenPointsFast( CFI.LocationCenter, Center, sizeSum ) > sizeSum )
                {
                    continue; //not on top of each other so nearly
                }
                else
                {
                    TryCount++;
                    wasOverlap = true;
                    break;
                }
            }
            // Only rejections increase TryCount, so the 40000 cap counts failures, not placements.
            if ( wasOverlap) continue; //no more work to do here
            //else, check planets
            foreach ( Planet P in Game.Instance.planets )
            {
                
                // Planets are tested by their GalaxyPlacementRadius and original center, not by
                // where they are currently drawn.
                int sizeSum = P.GalaxyPlacementRadius + GI.ImageWidth;
                if ( Mat.ApproxDistanceBetweenPointsFast( P.GalaxyLocationOriginalCenter, Center, sizeSum ) > sizeSum )
                {
                    continue; //not on top of each other so nearly
                }
                else
                {
                    TryCount++;
                    wasOverlap = true;
                    break;
                }
            }
            if ( wasOverlap) continue; //no more work to do here
            //else, check connection lines
            foreach ( Planet P in Game.Instance.planets )
            {

                // A hit on any link between a planet and a planet it lists in LinkedPlanets
                // rejects the candidate. The inner break is followed by the outer break just after
                // it.
                foreach ( Planet P2 in P.LinkedPlanets )
                {
                    // Here the candidate's DesiredImageSize serves as the circle's radius, while
                    // the tests above use its ImageWidth.
                    if ( Mat.LineIntersectsCircle( P.GalaxyLocationOriginalCenter, P2.GalaxyLocationOriginalCenter,
                           Center, GI.DesiredImageSize ) )
                    {
                        TryCount++;
                        wasOverlap = true;
                        break;
                    }
                }
                if ( wasOverlap) break;
            }
            if ( wasOverlap) continue; //no more work to do here

            //if we get here, we're good to add it
            CurrentGalaxyFlavorImages.Add( new GalaxyFlavorImage( GI, Center, GI.PreferredShader ) );
        }
    }

    /// <summary>
    /// Advances animation state that is outside the simulation: the galaxy scanline and both
    /// starfield drifts, each scaled by GameDeltaTime.
    /// </summary>
    public static void UpdateNonSim()
    {
        if (!HasInitialized) return;
        
        // The scanline moves 580 pixels per unit of GameDeltaTime and resets to 0 only 1500 pixels
        // past the bottom. RenderGalaxyView stops drawing it beyond ActualHeight + 8, so each
        // sweep is followed by an off-screen pause. On a 1080-pixel screen the line is hidden from
        // 1088 until 2580, about 2.6 time units.
        GalaxyViewLineY += 580 * Game.Instance.GameDeltaTime;
        if ( GalaxyViewLineY > Game.Instance.ActualHeight + 1500 ) GalaxyViewLineY = 0;

        Starfall2X += Starfall2OffsetXAmount * Game.Instance.GameDeltaTime;
        Starfall2Y += Starfall2OffsetYAmount * Game.Instance.GameDeltaTime;
        // Drift positions reset to 0 once they pass ±2,000,000,000, so they stay bounded however
        // long the game runs.
        if ( Starfall2X > 2000000000 || Starfall2X < -2000000000 ) Starfall2X = 0;
        if ( Starfall2Y > 2000000000 || Starfall2Y < -2000000000 ) Starfall2Y = 0;
        
        Starfall3X += Starfall3OffsetXAmount * Game.Instance.GameDeltaTime;
        Starfall3Y += Starfall3OffsetYAmount * Game.Instance.GameDeltaTime;
        if ( Starfall3X > 2000000000 || Starfall3X < -2000000000 ) Starfall3X = 0;
        if ( Starfall3Y > 2000000000 || Starfall3Y < -2000000000 ) Starfall3Y = 0;
    }

    /// <summary>
    /// Draws the galaxy map background. In the lobby one center texture covers the screen;
    /// otherwise it draws a grid of tiles with border and corner pieces at the edges. The scanline
    /// and the placed decorations come next, and outside the lobby the panel frame is drawn on top.
    /// </summary>
    public static void RenderGalaxyView( UnityRenderer R, bool IsForLobby )
    {

        if (!HasInitialized) return;
        // Reseeded with the map seed on every call, so the tile picks below repeat each frame and
        // the background holds still. This holds while the screen size, and so the number of
        // picks, stays the same.
        MersenneTwister ImageRand = new MersenneTwister(Game.Instance.MapRandomSeed);

        int ImageStride = Configuration.BaseImagePartSize;


        if ( IsForLobby )
        {
            //center it
            GameImage GI = GalaxyViewCenters[ ImageRand.Next( 0, GalaxyViewCenters.Length ) ];
            // Uses ExtendedTiled UVs over the full screen size, so a single texture covers the
            // screen instead of a grid.
            R.DrawImage( GI, 0, 0, ColorMath.White, ShaderType.Normal, 0, false, false, 0f, 0f, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxUnsorted );
        }
        else
        {
            bool isNorthBorder = false, isSouthBorder = false, isEastBorder = false, isWestBorder = false;
            GameImage GI = null;
            int ActualY, ActualX;
            // Steps by the tile size over the screen. Only interior tiles consume a random pick;
            // edge tiles are fixed pieces.
            for ( int y = 0; y < Game.Instance.ActualHeight; y += ImageStride )
            {
                for ( int x = 0; x < Game.Instance.ActualWidth; x += ImageStride )
                {
                    //special handling for the border
                    isNorthBorder = (y == 0);
                    // A tile counts as the south or east edge when the next step would reach the
                    // screen's end, so the last row and column are always border pieces.
                    isSouthBorder = (y + ImageStride >= Game.Instance.ActualHeight);
                    isEastBorder = ( x + ImageStride >= Game.Instance.ActualWidth );
                    isWestBorder = (x == 0);

                    if ( isNorthBorder )
                    {
                        // East is tested before west, so on a screen no wider than one tile the
                        // top-left tile gets the NE corner.
                        if ( isEastBorder )
                            GI = GalaxyViewCornerNE;
                        else if ( isWestBorder )
                            GI = GalaxyViewCornerNW;
                        else
                            GI = GalaxyViewBorderN;
                    }
                    else if ( isSouthBorder )
                    {
                        if ( isEastBorder )
                            GI = GalaxyViewCornerSE;
                        else if ( isWestBorder )
                            GI = GalaxyViewCornerSW;
                        else
                            GI = GalaxyViewBorderS;
                    }
                    else if ( isEastBorder )
                        GI = GalaxyViewBorderE;
                    else if ( isWestBorder )
                        GI = GalaxyViewBorderW;
                    else
                        GI = GalaxyViewCenters[ ImageRand.Next( 0, GalaxyViewCenters.Length ) ];

                    ActualX = x;
                    ActualY = y;

                    // Edge tiles snap flush to the right and bottom edges, overlapping the tile
                    // before them. With a stride of 256 and a width of 1000, x runs 0, 256, 512,
                    // 768. Since 768 + 256 >= 1000, that tile is east and is drawn at 744.
                    if ( isEastBorder ) ActualX = Game.Instance.ActualWidth - ImageStride;
                    if ( isSouthBorder ) ActualY = Game.Instance.ActualHeight - ImageStride;


                       R.DrawImage( GI, ActualX, ActualY, ColorMath.White, ShaderType.Normal, 0, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxUnsorted );
                }
            }
        }

        // The scanline is skipped when ReduceVisualStimulation is set, while UpdateNonSim still
        // moves it.
        if(!Game.Instance.GameSettings.ReduceVisualStimulation)
        {
            if ( GalaxyViewLineY <= Game.Instance.ActualHeight + 8 )
            {
                // Four rows two pixels apart: the brightest at the line's Y and fainter ones above
                // it, forming a trail behind the downward-moving line.
                R.DrawLineHorizontal( 0, Game.Instance.ActualWidth, Mathf.RoundToInt( GalaxyViewLineY ), 0.5f, GalaxyViewLineColor1, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanlineBySeries );
                R.DrawLineHorizontal( 0, Game.Instance.ActualWidth, Mathf.RoundToInt( GalaxyViewLineY - 2 ), 0.5f, GalaxyViewLineColor2, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanlineBySeries );
                R.DrawLineHorizontal( 0, Game.Instance.ActualWidth, Mathf.RoundToInt( GalaxyViewLineY - 4 ), 0.5f, GalaxyViewLineColor3, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanlineBySeries );
                R.DrawLineHorizontal( 0, Game.Instance.ActualWidth, Mathf.RoundToInt( GalaxyViewLineY - 6 ), 0.5f, GalaxyViewLineColor4, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanlineBySeries );
            }
        }

        ZenmevelPoint Center;
        foreach ( GalaxyFlavorImage GFI in CurrentGalaxyFlavorImages )
        {
            // Decoration centers are kept in galaxy space and divided by the width and height
            // scale factors every frame. They therefore follow a change in screen size without
            // being placed again.
            Center = ZenmevelPoint.Create( (GFI.LocationCenter.X / Game.Instance.WidthScaleFGalaxy).IntValue, (GFI.LocationCenter.Y / Game.Instance.HeightScaleFGalaxy).IntValue );
            R.DrawImage( GFI.Image, Center.X, Center.Y, GFI.Shader, 0f, DrawFrom.CenterScreen, DrawLayer.GalaxyViewFlavorImagesBySeries );
        }

        if ( !IsForLobby )
        {
            // Top and bottom strips run in 64-pixel steps between the corners. The east strip runs
            // from 64 down to 74 pixels above the bottom, where the bottom corners sit.
            for ( int x = 64; x < Game.Instance.ActualWidth - 64; x += 64 )
                R.DrawImage( PanelBorderN, x, 0, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            for ( int x = 64; x < Game.Instance.ActualWidth - 64; x += 64 )
                R.DrawImage( PanelBorderS, x, Game.Instance.ActualHeight - 64, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            for ( int y = 64; y < Game.Instance.ActualHeight - 74; y += 64 )
                R.DrawImage( PanelBorderE, Game.Instance.ActualWidth - 64, y, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );

            // The left side is built as a stack: an optional metal column reaching down to the
            // small-button window, then a vent column down to the bottom corner.
            // MetalIconBorderBottom tracks the Y where the next piece starts.
            int MetalIconBorderTop = 0;
            int MetalIconBorderBottom = 64; //its coming down
            //first check the metal column... if it is visible, we need to draw it all the way down

            if ( Game.Instance.GalaxySmallButtons.Count > 0 )
                MetalIconBorderTop = Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.yMax ) + 25;

            // MetalIconBorderTop was just set to 25 pixels below the small-button window's bottom
            // edge. It stays 0, skipping the metal column, when there are no small buttons.
            if ( MetalIconBorderTop > 0 )
            {
                R.DrawImage( PanelBorderMetalN, 0, MetalIconBorderBottom, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
                MetalIconBorderBottom += 64;
                // Center pieces fill in while a whole tile still fits. The S cap is then placed to
                // end at MetalIconBorderTop, overlapping the last center. For MetalIconBorderTop
                // 400: N at 64, centers at 128, 192, 256 and 320, S at 336, and the vents start at
                // 400.
                for ( ; MetalIconBorderBottom + 64 < MetalIconBorderTop; MetalIconBorderBottom += 64 )
                {
                    R.DrawImage( PanelBorderMetalCenter, 0, MetalIconBorderBottom, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
                }
                MetalIconBorderBottom = MetalIconBorderTop - 64;
                R.DrawImage( PanelBorderMetalS, 0, MetalIconBorderBottom, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
                MetalIconBorderBottom = MetalIconBorderTop;
            }

            // Without a metal column the vent column starts at 64, right under the top-left
            // corner.
            R.DrawImage( PanelBorderVentN, 0, MetalIconBorderBottom, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            MetalIconBorderBottom += 64;
            for ( ; MetalIconBorderBottom + 64 < Game.Instance.ActualHeight - 74; MetalIconBorderBottom += 64 )
            {
                R.DrawImage( PanelBorderVentCenter, 0, MetalIconBorderBottom, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            }
            // The vent S cap is pinned to end at the bottom corner's top, 74 pixels above the
            // screen bottom. It overlaps the last vent center when the spacing is uneven.
            MetalIconBorderBottom = Game.Instance.ActualHeight - 74 - 64;
            R.DrawImage( PanelBorderVentS, 0, MetalIconBorderBottom, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );




            // Corners are drawn last at fixed spots. The lower ones sit 74 pixels above the
            // bottom, matching where the east and left columns end.
            R.DrawImage( PanelCornerNW, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            R.DrawImage( PanelCornerNE, Game.Instance.ActualWidth - 64, 0, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            R.DrawImage( PanelCornerSW, 0, Game.Instance.ActualHeight - 74, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            R.DrawImage( PanelCornerSE, Game.Instance.ActualWidth - 64, Game.Instance.ActualHeight - 74, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
        }
    }

    /// <summary>
    /// Draws the skybox behind a planet view from Seed: a tiled starfield, or off-road a
    /// full-screen close nebula plus asteroids, then tinted nebulae and a background planet. Each
    /// layer is skipped by its settings toggle. Every branch that runs draws from starfieldRand in
    /// turn, so turning a toggle or IsOffroad on or off changes the values every later step
    /// receives. Each layer is shifted by the negated viewport center divided by its own factor
    /// (230, 580 or 180) for parallax.
    /// </summary>
    public static void RenderStarfield(UnityRenderer R, int Seed, bool IsForGameStart, bool IsCloaked, bool IsExploded, float PlanetRotationDegreesNonSim, bool IsOffroad)
    {
        if ( !HasInitialized ) return;
        LastStarfieldSeed = Seed;
        starfieldRand.ReinitializeWithSeed( Seed);


        float LowX = 0, LowY = 0;
        
        int StartershipIndexY, StartershipIndexX;
        float StarfieldIndexX, StarfieldIndexY;
        int ImageIndex;
        GameImage GI;

        if(!Game.Instance.GameSettings.DisableStarfields)
        {
            // Off-road, the starfield is replaced by one close-nebula image stretched over the
            // screen and randomly mirrored on each axis.
            if ( IsOffroad )
            {
                R.DrawImage( NebulaCloseImages[ starfieldRand.Next( 0, NebulaCloseImages.Length ) ],
                    0, 0, ColorMath.White, ShaderType.Normal, 0, starfieldRand.NextBool(), starfieldRand.NextBool(), 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled,
                    DrawFrom.UpperLeftScreen, DrawLayer.SkyboxUnsorted );
            }
            else
            {
                // Camera offset for the starfield. At game start the starfield is anchored at 0
                // instead, while the later layers add GameStartX/Y.
                LowX = (float)( -Game.Instance.ViewportCenterX );
                LowY = ( -Game.Instance.ViewportCenterY );
                if ( IsForGameStart )
                {
                    LowX = ( 0 );
                    LowY = ( 0 );
                }


                // Starfall2 drifts in one of four directions at 1.2. Starfall3 then rerolls until
                // it gets a different direction, at 1.4. These set the speeds UpdateNonSim
                // applies.
                StartershipIndexY = (starfieldRand.Next( 0, 4 ));
                switch ( StartershipIndexY )
                {
                    case 0:
                        Starfall2OffsetXAmount = -1.2f;
                        Starfall2OffsetYAmount = 0;
                        break;
                    case 1:
                        Starfall2OffsetXAmount = 1.2f;
                        Starfall2OffsetYAmount = 0;
                        break;
                    case 2:
                        Starfall2OffsetXAmount = 0;
                        Starfall2OffsetYAmount = -1.2f;
                        break;
                    case 3:
                        Starfall2OffsetXAmount = 0;
                        Starfall2OffsetYAmount = 1.2f;
                        break;
                }
                StartershipIndexX = starfieldRand.Next(0, 4);
                while ( StartershipIndexX == StartershipIndexY ) StartershipIndexX = starfieldRand.Next(0, 4);
                switch ( StartershipIndexX )
                {
                    case 0:
                        Starfall3OffsetXAmount = -1.4f;
                        Starfall3OffsetYAmount = 0;
                        break;
                    case 1:
                        Starfall3OffsetXAmount = 1.4f;
                        Starfall3OffsetYAmount = 0;
                        break;
                    case 2:
                        Starfall3OffsetXAmount = 0;
                        Starfall3OffsetYAmount = -1.4f;
                        break;
                    case 3:
                        Starfall3OffsetXAmount = 0;
                        Starfall3OffsetYAmount = 1.4f;
                        break;
                }
                StarfieldIndexX = starfieldRand.Next(10, 500);
                StarfieldIndexY = starfieldRand.Next(10, 500);



                ImageIndex = starfieldRand.Next(0, StarfieldImages.Length );
                GI = StarfieldImages[ImageIndex];
                float sIndexX, sIndexY;
                sIndexX = LowX;
                sIndexY = LowY;
                // The texture offset adds three parts: camera parallax (one unit per 230 units of
                // camera movement), the accumulated Starfall2 drift and a seeded start. The sum is
                // wrapped by the image size. C# % keeps the sign of the dividend, so the result
                // lies strictly between minus and plus the image size; for example, -700 with a
                // 512-wide image gives -188.
                StarfieldIndexX = ((sIndexX / 230) + Starfall2X + starfieldRand.Next(10, 500)) % GI.ImageWidth;
                StarfieldIndexY = ((sIndexY / 230) + Starfall2Y + starfieldRand.Next(10, 500)) % GI.ImageHeight;
                R.DrawImage( GI,
                    0, 0, ColorMath.White, ShaderType.Normal, 0, false, false, StarfieldIndexX, StarfieldIndexY, Game.Instance.ActualWidth, Game.Instance.ActualHeight, false, UVUseType.ExtendedTiled,
                    DrawFrom.UpperLeftScreen, DrawLayer.SkyboxUnsorted );
            }
        }

        // Asteroids appear only off-road, between 10 and 19 of them, each rotated at random. They
        // are placed at least 128 pixels inside the screen edges, shifted one pixel per 580 camera
        // units. Unlike the starfield, game start adds GameStartX/Y to the camera offset here.
        if ( IsOffroad )
        {
            LowX = (float)(-Game.Instance.ViewportCenterX);
            LowY = (-Game.Instance.ViewportCenterY);
            if ( IsForGameStart )
            {
                LowX += GameStartX;
                LowY += GameStartY;
            }

            LowX /= 580;
            LowY /= 580;

            int AsteroidCount = starfieldRand.Next( 10, 19 );
            int OX, OY;
            for ( int i3 = 0; i3 < AsteroidCount; i3++ )
            {
                OX = Mathf.RoundToInt(LowX + starfieldRand.Next(128, Game.Instance.ActualWidth - 128));
                OY = Mathf.RoundToInt(LowY + starfieldRand.Next(128, Game.Instance.ActualHeight - 128));
                R.DrawImage( AsteroidImages[starfieldRand.Next(0, AsteroidImages.Length)], OX, OY, ColorMath.White, ShaderType.Normal, starfieldRand.Next(0, 360),
                            DrawFrom.CenterScreen, DrawLayer.SkyboxAsteroidsBySeries );
            }

        }

        Color[] Colors2;
        Color Color;
        float LargestRGB, addAmount;
        float RFinal, GFinal, BFinal;
        float MutualAddAmount;
        int SetCountSpecial, NebulaAlphaSpecial;
        float InnerRand;
        int IndexSpecial;
        int FinalX, FinalY;
        ShaderType ColorShader;
        Color nebulaColor;
        // Nebulae move one pixel per 580 units of camera travel.
        if (!Game.Instance.GameSettings.DisableNebulae)
        {
            LowX = (float)(-Game.Instance.ViewportCenterX);
            LowY = (-Game.Instance.ViewportCenterY);
            if (IsForGameStart)
            {
                LowX += GameStartX;
                LowY += GameStartY;
            }

            LowX /= 580;
            LowY /= 580;
        }
        
        int NebulaCount;
        if(!Game.Instance.GameSettings.DisableNebulae)
        {
            Colors2 = new Color[2];
            // Base tint with each channel from 60 up, so no nebula is near black. Unity Color
            // channels run from 0 to 1, the range the switch below works in.
            Color = ColorMath.FromRGB(starfieldRand.Next(60, 256), starfieldRand.Next(60, 256), starfieldRand.Next(60, 256));
            Colors2[0] = Color;
            // Builds the second tint from the first. Cases 1, 2, 3 and the default swap or rotate
            // the channels. Cases 4 and 5 shift every channel below the largest by one shared
            // random amount, and 6 and 7 shift all three together. Because these cases come in
            // pairs, each shift variant is twice as likely as any single swap.
            switch (starfieldRand.Next(0, 8))
            {
                case 1://0 1 0
                    Colors2[1] = ColorMath.CreateColor(Color.b, Color.g, Color.r, 1.0f);
                    break;
                case 2://1 0 0
                    Colors2[1] = ColorMath.CreateColor(Color.b, Color.r, Color.g, 1.0f);
                    break;
                case 3://1 0 1
                    Colors2[1] = ColorMath.CreateColor(Color.g, Color.r, Color.b, 1.0f);
                    break;
                case 4:
                case 5: //higher chance of this one
                        //up or down a random bit in the non-peak directions
                    LargestRGB = Color.r;
                    if (Color.g > LargestRGB) LargestRGB = Color.g;
                    if (Color.b > LargestRGB) LargestRGB = Color.b;

                    // For example, base (200, 100, 60)/255 with addAmount -40/255: red is the
                    // largest and stays, green becomes 60/255 and blue 20/255. Results are clamped
                    // to 0..1, and a channel tied with the largest is also left alone.
                    addAmount = starfieldRand.Next(-80, 80) / 255f;
                    RFinal = Color.r;
                    if (RFinal < LargestRGB) //dont touch if this one is the max
                    {
                        RFinal += addAmount;

                        if (RFinal < 0) RFinal = 0;
                        if (RFinal > 1) RFinal = 1;
                    }

                    GFinal = Color.g;
                    if (GFinal < LargestRGB)
                    {
                        GFinal += addAmount;
                        if (GFinal < 0) GFinal = 0;
                        if (GFinal > 1) GFinal = 1;
                    }

                    BFinal = Color.b;
                    if (BFinal < LargestRGB)
                    {
                        BFinal += addAmount;
                        if (BFinal < 0) BFinal = 0;
                        if (BFinal > 1) BFinal = 1;
                    }

                    Colors2[1] = ColorMath.CreateColor(RFinal, GFinal, BFinal, 1.0f);
                    break;
                case 6:
                case 7:
                    MutualAddAmount = starfieldRand.Next(-80, 80) / 255f; //and shove em all up or down TOGETHER
                    RFinal = Color.r;
                    RFinal += MutualAddAmount;
                    if (RFinal < 0) RFinal = 0;
                    if (RFinal > 1) RFinal = 1;

                    GFinal = Color.g;
                    GFinal += MutualAddAmount;
                    if (GFinal < 0) GFinal = 0;
                    if (GFinal > 1) GFinal = 1;

                    BFinal = Color.b;
                    BFinal += MutualAddAmount;
                    if (BFinal < 0) BFinal = 0;
                    if (BFinal > 1) BFinal = 1;

                    Colors2[1] = ColorMath.CreateColor(RFinal, GFinal, BFinal, 1.0f);
                    break;
                default:
                    Colors2[1] = ColorMath.CreateColor(Color.g, Color.b, Color.r, 1.0f);
                    break;
            }

            // Both tints are desaturated by the same amount before use.
            Colors2[0] = ColorMath.ReduceStaturation(Colors2[0], 100);
            Colors2[1] = ColorMath.ReduceStaturation(Colors2[1], 100);
            NebulaCount = starfieldRand.Next(4, 11);
            InnerRand = 0;
            for (int i3 = 0; i3 < NebulaCount; i3++)
            {
                // Values below 200 of 1000, about one nebula in five, use the stronger
                // AdditiveDouble blend.
                SetCountSpecial = starfieldRand.Next(0, 1000);
                ColorShader = ShaderType.Additive;
                if (SetCountSpecial < 200)
                {
                    ColorShader = ShaderType.AdditiveDouble;
                }

                // Centers can fall anywhere on screen, so a nebula image may hang partly off the
                // edges.
                FinalX = Mathf.RoundToInt(LowX + starfieldRand.Next(0, Game.Instance.ActualWidth));
                FinalY = Mathf.RoundToInt(LowY + starfieldRand.Next(0, Game.Instance.ActualHeight));
                nebulaColor = Colors2[starfieldRand.Next(0, Colors2.Length)];
                // Below 100 the tint's alpha is replaced by EffectiveNebulaAlpha; at 100 or more
                // the tint keeps its own.
                NebulaAlphaSpecial = Game.Instance.GameSettings.NebulaAlpha;
                if (NebulaAlphaSpecial < 100)
                    nebulaColor = ColorMath.FromAlphaAndColor(nebulaColor, Game.Instance.GameSettings.EffectiveNebulaAlpha);


                IndexSpecial = starfieldRand.Next(0, NebulaImages.Length );
                // Image 32, the last one, is always drawn white, replacing the chosen tint
                // including any alpha set above.
                switch (IndexSpecial)
                {
                    case 32:
                        nebulaColor = ColorMath.White;
                        break;

                }
                R.DrawImage(NebulaImages[IndexSpecial], FinalX, FinalY, 
                            nebulaColor, ColorShader, starfieldRand.Next( 0, 360 ),
                            DrawFrom.CenterScreen, DrawLayer.SkyboxNebulaeBySeries );
                // Discards 0 to 2 extra values, so each nebula starts at a varying point in the
                // sequence. These draws are seeded too, so the result stays the same for a given
                // seed.
                InnerRand = starfieldRand.Next(0, 3);
                for (int i4 = 0; i4 < InnerRand; i4++) starfieldRand.Next();
            }
        }
        // The background planet is skipped off-road and when planet display is off. Its parallax
        // is the strongest: one pixel per 180 camera units.
        if (!Game.Instance.GameSettings.DisablePlanetDisplay && !IsOffroad)
        {
            LowX = (float)(-Game.Instance.ViewportCenterX);
            LowY = (-Game.Instance.ViewportCenterY);
            if (IsForGameStart)
            {
                LowX += GameStartX;
                LowY += GameStartY;
            }
            LowX /= 180;
            LowY /= 180;

            // The planet center lies at least 200 pixels in from the left and 400 from the right.
            // The upper bound is held at 201 or more so it stays above the lower bound of 200. At
            // width 1920, x falls between 200 and 1520; at width 500 the bound is clamped and x
            // stays at 200.
            int MinPlanetRand = Game.Instance.ActualWidth - 400;
            if (MinPlanetRand < (200 + 1)) MinPlanetRand = (200 + 1);
            int RandomStarX = Mathf.RoundToInt(LowX + starfieldRand.Next(200, MinPlanetRand));
            MinPlanetRand = Game.Instance.ActualHeight - 400;
            if (MinPlanetRand < (200 + 1)) MinPlanetRand = (200 + 1);
            int RandomStarY = Mathf.RoundToInt(LowY + starfieldRand.Next(200, MinPlanetRand));
            int PlanetIndex;
            // Cloaked and exploded planets each use one image loaded on first use and pulse grey
            // through the shared DestroyedOffset. Neither draws from starfieldRand here, unlike
            // the normal planet.
            if (IsCloaked)
            {
                if (CloakedPlanetImage == null) CloakedPlanetImage = Game.Instance.GetGameImage("Starfield/Planets/Cloaked", TextureWrapMode.Clamp);
                // Cloaked pulse: up 4 per call until it passes 70 (peaking at 72), then down 3 per
                // call to 0. The tint swings between 255 and 183 grey.
                if (IsDestroyedOffsetCountingUp)
                {
                    DestroyedOffset += 4;
                    if (DestroyedOffset > 70) IsDestroyedOffsetCountingUp = false;
                }
                else
                {
                    DestroyedOffset -= 3;
                    if (DestroyedOffset <= 0)
                    {
                        DestroyedOffset = 0;
                        IsDestroyedOffsetCountingUp = true;
                    }
                }
                nebulaColor = ColorMath.FromRGB(255 - DestroyedOffset, 255 - DestroyedOffset, 255 - DestroyedOffset);
                R.DrawImage(CloakedPlanetImage, RandomStarX, RandomStarY, nebulaColor,
                        ShaderType.Normal, PlanetRotationDegreesNonSim,
                        DrawFrom.CenterScreen, DrawLayer.SkyboxPlanets);

            }
            else if (IsExploded)
            {
                if (ExplodedPlanetImage == null) ExplodedPlanetImage = Game.Instance.GetGameImage("Starfield/Planets/Exploded", TextureWrapMode.Clamp);
                // Exploded pulse: up 4 per call until it passes 100 (peaking at 104), then down 4
                // per call to 0. The tint gets as dark as 151 grey.
                if (IsDestroyedOffsetCountingUp)
                {
                    DestroyedOffset += 4;
                    if (DestroyedOffset > 100) IsDestroyedOffsetCountingUp = false;
                }
                else
                {
                    DestroyedOffset -= 4;
                    if (DestroyedOffset <= 0)
                    {
                        DestroyedOffset = 0;
                        IsDestroyedOffsetCountingUp = true;
                    }
                }
                nebulaColor = ColorMath.FromRGB(255 - DestroyedOffset, 255 - DestroyedOffset, 255 - DestroyedOffset);
                R.DrawImage(ExplodedPlanetImage, RandomStarX, RandomStarY, nebulaColor,
                        ShaderType.Normal, PlanetRotationDegreesNonSim,
                        DrawFrom.CenterScreen, DrawLayer.SkyboxPlanets);
            }
            else
            {
                // A normal planet picks one of the loaded planet images from the seed, so the same
                // seed shows the same planet.
                PlanetIndex = starfieldRand.Next(0, PlanetImages.Length );
                R.DrawImage(PlanetImages[PlanetIndex], RandomStarX, RandomStarY, ColorMath.White,
                            ShaderType.Normal, PlanetRotationDegreesNonSim,
                            DrawFrom.CenterScreen, DrawLayer.SkyboxPlanets);
            }
        }
    }
}
