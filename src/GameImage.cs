/*
 * Wraps a PNG texture for rendering, loads it from disk on demand, and lets several GameImage
 * objects with the same lookup name share one decoded texture. Each GameImage finds or creates the
 * TextureData for its lookup name in AllGameImageTextureDatas. QueueForLoading puts the image on
 * LoadingGameImages. StartLoading launches a WWW coroutine that stores the decoded texture as that
 * TextureData's root. CheckLoad then takes a clamp or repeat variant of the root as this image's
 * Texture. UnloadTexture clears Texture on every image sharing the TextureData and destroys the
 * shared textures, after which a later request reads the file again.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameImage : IGameImage
{
    public String Filename = "";
    public String TextureLookupName = ""; //no extension, and without the Images/Images thing
    public string OtherText = "";
    /// <summary>
    /// IDs start at 1 and rise by one per constructed image. An id of -1 means none was assigned.
    /// </summary>
    static int NextID = 1;
    /// <summary>
    /// Holds one entry per distinct lookup name, and the constructor searches it linearly so images
    /// can share data.
    /// </summary>
    public static List<TextureData> AllGameImageTextureDatas = new List<TextureData>();
    static List<GameImage> AllGameImages = new List<GameImage>();
    /// <summary>
    /// In this code these two dictionaries are only read, by the constructor, to report duplicate
    /// lookup names.
    /// </summary>
    public static Dictionary<String, GameImage> GameImagesClamp = new Dictionary<String, GameImage>();
    public static Dictionary<String, GameImage> GameImagesRepeat = new Dictionary<String, GameImage>();
    /// <summary>
    /// Images waiting for StartLoading. LoadingGameImagesContains keeps this list to one entry per
    /// lookup name.
    /// </summary>
    public static List<GameImage> LoadingGameImages = new List<GameImage>();
    /// <summary>
    /// Running counters: WWW requests started, WWW errors, and textures accepted from a finished
    /// request. NumberOfMissingImages counts placeholder textures made in SetTexture.
    /// </summary>
    public static int LoadedTextureWWWs = 0;
    public static int LoadedTextureWWWErrors = 0;
    public static int LoadedTextureCallCounts = 0;
    public static int NumberOfMissingImages = 0;
    /// <summary>
    /// When true, UnloadTexture also unloads images marked IsImageNeverToUnload.
    /// </summary>
    public static bool IsCurrentlyForcingUnloadOfEverything = false;
    /// <summary>
    /// Shared with every other GameImage of the same lookup name. It stays null for images built
    /// from a Texture2D.
    /// </summary>
    public readonly TextureData Data;
    /// <summary>
    /// Holds the decoded root texture for one lookup name plus lazily made clamp and repeat
    /// variants. The root can be set only once.
    /// </summary>
    public class TextureData
    {
        private Texture2D rootTexture = null;
        private Texture2D clampTexture = null;
        private Texture2D repeatTexture = null;
        public String TextureLookupName;
        public bool IsNullFile = false;

        public List<GameImage> ImagesUsingThis = new List<GameImage>();
        public bool HasRootTexture { get { return this.rootTexture != null; } }
        /// <summary>
        /// A second call keeps the first texture and only reports the attempt, so a later load of
        /// the same name cannot swap the root.
        /// </summary>
        public void SetTexture( Texture2D Texture, String Filename )
        {
            if ( rootTexture != null )
            {
                ZenmevelDebugging.TellTheDeveloper( "tried to set the same TextureData root texture more than once! " + Filename );
                return;
            }
            this.rootTexture = Texture;
        }
        /// <summary>
        /// Requires a root texture. If the clamp variant is the root itself, the root must stay
        /// clamped, so repeat gets a pixel copy; otherwise the root is reused with repeat wrap.
        /// Example: GetClamp then GetRepeat yields the root plus a copy. GetRepeat first makes the
        /// root itself the repeat variant.
        /// </summary>
        public Texture2D GetRepeat()
        {
            if ( repeatTexture != null )
                return repeatTexture;

            if ( clampTexture == rootTexture )
            {
                // The copy is ARGB32 without mipmaps. Only pixels are copied, and Apply uploads
                // them.
                repeatTexture = new Texture2D( rootTexture.width, rootTexture.height, TextureFormat.ARGB32, false );
                repeatTexture.SetPixels( rootTexture.GetPixels() );
                repeatTexture.Apply();
            }
            else
            {
                repeatTexture = rootTexture;
                repeatTexture.wrapMode = TextureWrapMode.Repeat;
            }
            return repeatTexture;
        }
        /// <summary>
        /// Mirror of GetRepeat: a copy is made only when the repeat variant already aliases the
        /// root.
        /// </summary>
        public Texture2D GetClamp()
        {
            if ( clampTexture != null )
                return clampTexture;

            if ( repeatTexture == rootTexture )
            {
                clampTexture = new Texture2D( rootTexture.width, rootTexture.height, TextureFormat.ARGB32, false );
                clampTexture.SetPixels( rootTexture.GetPixels() );
                clampTexture.Apply();
            }
            else
                clampTexture = rootTexture;
            // Set on both paths, so a reused root is switched back to clamp wrap.
            clampTexture.wrapMode = TextureWrapMode.Clamp;
            return clampTexture;
        }
        /// <summary>
        /// Variants that alias the root are not destroyed separately, so the root is destroyed just
        /// once. All three references are cleared, leaving HasRootTexture false.
        /// </summary>
        public void UnloadTextureRaw()
        {
            if ( clampTexture != null && clampTexture != rootTexture )
                UnityEngine.Object.Destroy( clampTexture );
            clampTexture = null;

            if ( repeatTexture != null && repeatTexture != rootTexture )
                UnityEngine.Object.Destroy( repeatTexture );
            repeatTexture = null;

            if ( rootTexture != null )
            {
                UnityEngine.Object.Destroy( rootTexture );
                rootTexture = null;
            }
        }
    }
    Texture2D texture = null;
    public bool IsCurrentlyLoading = false;
    public bool IsQueuedForLoading = false;
    public bool IsHighPriorityLoad = false;
    public bool FailedToLoad = false;
    public bool shouldSkipSortingBasedOnShader = false;
    public bool shouldInvertSortingBasedOnDrawOrder = false;
    public bool isImmuneToOverallRotations = false;
    public Texture2D Texture
    {
        get { return texture; }
        set { texture = value; }
    }
    public bool IsImmuneToOverallRotations { get { return isImmuneToOverallRotations; } set { isImmuneToOverallRotations = value; } }

    public bool UseTextureScale { get { return useTextureScale; } }
    /// <summary>
    /// Setting a scale also turns UseTextureScale on, and nothing here turns it off.
    /// </summary>
    public float TextureScale { get { return textureScale; } set { this.textureScale = value; this.useTextureScale = true; } }

    public bool HasFailedToLoad { get { return FailedToLoad; } }

    public void SetDesiredImageSize( int Size )
    {
        this.desiredImageSize = Size;
    }

    public bool ExtraData_ValidForUVAnimation = true;
    public bool ExtraData_RememberToFlipY = false;
    public int ImageHalfWidth = 0;
    public int ImageWidth = 0;
    public int ImageHalfHeight = 0;
    public int ImageHeight = 0;
    /// <summary>
    /// Stays -1 until SetDesiredImageSize is called. SetTexture sizes its placeholder from this
    /// value.
    /// </summary>
    public int desiredImageSize = -1;
    public int id = -1;
    public ShaderType PreferredShader = ShaderType.Normal;
    public bool IsCustomTexture = false;
    public CompressionType Compression = CompressionType.None;
    public TextureWrapMode wrapMode = TextureWrapMode.Clamp;
    System.Collections.IEnumerator LoadTextureFromFileAsyncInner( String Filename, String TextureLookupName )
    {
        Filename = Configuration.CurrentDirectory + Filename;
        Filename = "file://" + Filename;

        Texture2D Tex = null;

        using ( WWW TextureWWW = new WWW( Filename ) )
        {
            TextureWWW.threadPriority = ThreadPriority.High;
            LoadedTextureWWWs++;
            Game.Instance.inProgressWWWCount++;
            yield return TextureWWW;

            if ( TextureWWW.error == null )
            {
                // The result is discarded if this image already has a texture, if the shared data
                // was marked null, or if another image's request already supplied a root.
                if ( this.Texture == null && !this.Data.IsNullFile && !Data.HasRootTexture )
                {
                    LoadedTextureCallCounts++;
                    Tex = TextureWWW.texture;
                    if ( Tex.filterMode != FilterMode.Bilinear )
                        Tex.filterMode = FilterMode.Bilinear;
                    if ( Tex.wrapMode != this.wrapMode )
                        Tex.wrapMode = this.WrapMode;

                    // Only AlwaysCompressed compresses, with the high-quality flag. Every other
                    // value keeps the texture as decoded.
                    switch ( this.Compression )
                    {
                        case CompressionType.AlwaysCompressed:
                            Tex.Compress( true );
                            break;
                        default:
                            break;
                    }

                    // Only the shared root is set here. This image's Texture is filled later by
                    // CheckLoad or QueueForLoading.
                    this.Data.SetTexture( Tex, TextureLookupName );
                }
            }
            else
            {
                LoadedTextureWWWErrors++;
                // Marking the shared data null stops every image sharing it from queueing or
                // starting another load.
                this.Data.IsNullFile = true;
                ZenmevelDebugging.ZenmevelDebugLog( "Error loading " + TextureLookupName + " " + TextureWWW.error, Verbosity.Displayed );
            }
            Game.Instance.inProgressWWWCount--;
        }
    }

    private bool useTextureScale = false;
    private float textureScale = 1.0f;
    private bool shouldLoadEvenOnServer = false;
    public bool IsImageNeverToUnload = false;
    public GameImage( String TextureLookupName, bool IsRaw, CompressionType Compression, TextureWrapMode WrapMode, bool ShouldLoadEvenOnServer, bool LoadImmediately ) //only done on the game load
    {
        // Global settings can force every image to load at construction.
        if ( Game.ForceImmediateLoadOfAllImages || Game.Instance.GameSettings.PreloadAllImages )
        {
            LoadImmediately = true;
        }

        // Collapses a doubled prefix so that, for example, Images/Images/X and Images/X share one
        // lookup name.
        if ( TextureLookupName.Contains( "Images/Images" ) )
            TextureLookupName = TextureLookupName.Replace( "Images/Images", "Images" );

        // The character right after the 11-character Expansions/ is parsed as the expansion
        // number. Only TrialOnly or Available expansions may load immediately; others wait until
        // requested. A non-digit in that position makes Convert.ToInt32 throw.
        int expansionIndex = TextureLookupName.IndexOf( "Expansions/" );
        if ( expansionIndex >= 0 )
        {
            //yes for expansions, we want to confirm it is legit
            Expansion expansion = (Expansion)Convert.ToInt32( TextureLookupName.Substring( expansionIndex + 11, 1 ) );
            switch ( Game.GetExpansionStatus( expansion ) )
            {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    break;
                default:
                    LoadImmediately = false;
                    break;
            }
        }

        // These checks only report duplicates, and construction continues either way.
        if ( WrapMode == TextureWrapMode.Clamp )
        {
            if ( GameImagesClamp.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Already loaded " + TextureLookupName + " GameImagesClamp!" );
            if ( GameImagesRepeat.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Note on clamped texture " + TextureLookupName + " GameImagesRepeat!" );
        }
        else
        {
            if ( GameImagesRepeat.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Already loaded " + TextureLookupName + " GameImagesRepeat!" );
            if ( GameImagesClamp.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Note on repeated texture " + TextureLookupName + " GameImagesClamp!" );
        }

        TextureData tempData = null;
        TextureData potentialData = null;
        // Linear search so that images with the same lookup name, such as a clamp one and a repeat
        // one, share one TextureData and one decoded file.
        for ( int i = 0; i < AllGameImageTextureDatas.Count; i++ )
        {
            potentialData = AllGameImageTextureDatas[i];
            if ( potentialData.TextureLookupName == TextureLookupName )
            {
                tempData = potentialData;
                break;
            }
        }
        if ( tempData != null )
            this.Data = tempData;
        else
        {
            this.Data = new TextureData();
            this.Data.TextureLookupName = TextureLookupName;
            AllGameImageTextureDatas.Add( this.Data );
        }

        // Registering here lets UnloadTexture clear this image's Texture when any sharer unloads.
        this.Data.ImagesUsingThis.Add( this );

        // Images loaded at startup or for the server stay in memory unless an unload of everything
        // is forced.
        if ( LoadImmediately || ShouldLoadEvenOnServer )
            this.IsImageNeverToUnload = true;

        // Raw names are used as given; others get the Images/ folder, so Ships/Foo becomes
        // Images/Ships/Foo.png.
        this.Filename = ( ( IsRaw ) ? ( "" ) : ( "Images/" ) ) + TextureLookupName + ".png";
        this.TextureLookupName = TextureLookupName;
        this.Compression = Compression;
        this.wrapMode = WrapMode;
        this.shouldLoadEvenOnServer = ShouldLoadEvenOnServer;

        this.id = NextID;
        GameImage.NextID++;

        AllGameImages.Add( this );

        if ( LoadImmediately )
            this.QueueForLoading();
    }
    /// <summary>
    /// Builds an image from a supplied texture, with no lookup name and no TextureData. SetTexture
    /// always leaves a non-null Texture, so QueueForLoading returns at IsTextureReady.
    /// UnloadTexture returns at the empty lookup name. Both return before Data is read.
    /// </summary>
    public GameImage( Texture2D Tex ) //only done on the game load for custom textures
    {
        this.IsCustomTexture = true;
        this.SetTexture( Tex );

        this.id = NextID;
        GameImage.NextID++;

        AllGameImages.Add( this );
    }
    /// <summary>
    /// Active and inactive split every image by whether it holds a texture. Custom and permanent
    /// are counted separately and overlap those two.
    /// </summary>
    public static void CountImagesInUnmanagedMemory( out int countActive, out int countInactive, out int countCustom, out int countPermanent )
    {
        countActive = 0;
        countInactive = 0;
        countCustom = 0;
        countPermanent = 0;
        GameImage image;
        for ( int i = 0; i < GameImage.AllGameImages.Count; i++ )
        {
            image = GameImage.AllGameImages[i];
            if ( image.Texture != null )
                countActive++;
            else
                countInactive++;
            if ( image.IsCustomTexture )
                countCustom++;
            if ( image.IsImageNeverToUnload )
                countPermanent++;
        }
    }
    /// <summary>
    /// Matches by lookup name, not by object, so a second image with the same name is not queued
    /// while the first one is.
    /// </summary>
    public static bool LoadingGameImagesContains( String Key )
    {
        GameImage image;
        for ( int i = 0; i < LoadingGameImages.Count; i++ )
        {
            image = LoadingGameImages[i];
            if ( image.TextureLookupName == Key )
                return true;
        }
        return false;
    }

    public void QueueForLoading()
    {
        if ( this.IsTextureReady )
            return;
        if ( this.TextureLookupName == "" )
            return;
        if ( this.FailedToLoad )
            return; //skip
        if ( this.Data.IsNullFile )
            return; //skip
        if ( this.IsCurrentlyLoading || this.IsQueuedForLoading )
            return; //already running

        // Another image sharing the data already loaded the root. The variant for this image's
        // wrap mode is taken at once and nothing is queued.
        if ( this.Data.HasRootTexture )
        {
            this.SetTexture( this.WrapMode == TextureWrapMode.Clamp ? this.Data.GetClamp() : this.Data.GetRepeat() );
            return;
        }

        if ( GameImage.LoadingGameImagesContains( this.TextureLookupName ) )
            return;

        GameImage.LoadingGameImages.Add( this );
        this.IsQueuedForLoading = true;
    }
    public void TryToRepairMissingTexture()
    {
        CheckIfNeedsToLoad();
    }
    /// <summary>
    /// Returns true when a load attempt was used up, and sets IsCurrentlyLoading in every such
    /// case. That includes attempts that end at once because the file is missing, a pthread error
    /// was recorded, or an exception was caught. Returns false when nothing needs loading or the
    /// shared root was just applied through CheckLoad. It also returns false when a load is
    /// running, when the WWW count has reached MaxLoadingThreads (for example 4 of 4), or when the
    /// application lacks focus.
    /// </summary>
    public bool StartLoading()
    {
        if ( ( Texture != null ) || ( TextureLookupName == "" ) || ( this.Data.IsNullFile ) )
            return false; //already loaded
        if ( this.Data.HasRootTexture )
        {
            this.CheckLoad();
            return false;
        }
        if ( IsCurrentlyLoading )
            return false;

        if ( Game.Instance.inProgressWWWCount >= Game.Instance.GameSettings.MaxLoadingThreads )
            return false; //too many threads right now
        if ( !Game.ApplicationHasFocus )
            return false;

        try
        {
            System.IO.FileInfo info = new System.IO.FileInfo( Configuration.CurrentDirectory + this.Filename );
            // A missing or zero-length file marks both the shared data and this image as failed,
            // so no request is made.
            if ( !info.Exists || info.Length <= 0 ) //nonexistent or empty
            {
                this.Data.IsNullFile = true; //not found file
                this.FailedToLoad = true;
                ZenmevelDebugging.TellTheDeveloper( "File " + TextureLookupName + " does not exist!" );
            }
            else
            {
                // After a recorded pthread error, the player is told and the shared data is marked
                // null instead of starting the coroutine.
                if ( Game.HasHadPThreadError )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage( "Could not load image '" + TextureLookupName + "' because of pthread_getschedparam error!  Advice: save your game and restart the program asap.", ColorMath.LightRed );
                    this.Data.IsNullFile = true;
                }
                else
                    MainCameraLogic.Instance.StartCoroutine( this.LoadTextureFromFileAsyncInner( this.Filename, this.TextureLookupName ) );
            }
        }
        catch ( System.Exception e )
        {
            this.Data.IsNullFile = true; //unable to load
            ZenmevelDebugging.TellTheDeveloper( "File " + TextureLookupName + " error: " + e );
            Configuration.WriteToErrorFile( "GameImageErrors.txt", "StartLoading Error", e.ToString() );
        }
        IsCurrentlyLoading = true;
        return true;
    }

    public bool ShouldSkipSortingBasedOnShader { get { return shouldSkipSortingBasedOnShader; } set { this.shouldSkipSortingBasedOnShader = value; } }
    public bool ShouldInvertSortingBasedOnDrawOrder { get { return shouldInvertSortingBasedOnDrawOrder; } set { this.shouldInvertSortingBasedOnDrawOrder = value; } }

    /// <summary>
    /// Returns true once this image has a texture. When the shared root exists, it picks the
    /// variant for this image's wrap mode and clears both loading flags. False means the request is
    /// still pending.
    /// </summary>
    public bool CheckLoad()
    {
        if ( this.Texture != null )
            return true;

        if ( this.Data.HasRootTexture )
        {
            Texture2D loaded = null;
            if ( this.WrapMode == TextureWrapMode.Clamp )
                loaded = this.Data.GetClamp();
            else
                loaded = this.Data.GetRepeat();

            this.SetTexture( loaded );
            IsCurrentlyLoading = false;
            this.IsQueuedForLoading = false;
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// A null texture is replaced by a hot pink square so drawing can continue. Its side is
    /// DesiredImageSize when that is at least 2, otherwise 32, so the default of -1 gives a 32 by
    /// 32 square.
    /// </summary>
    void SetTexture( Texture2D OrigTex )
    {
        Texture = OrigTex;
        if ( Texture == null )
        {
            FailedToLoad = true;
            int sizeOfSpritePlusNeighbors = ( DesiredImageSize >= 2 ) ? ( DesiredImageSize ) : 32;
            if ( sizeOfSpritePlusNeighbors <= 2 )
                sizeOfSpritePlusNeighbors = 2;

            Texture = ColorMath.CreateColoredTexture( sizeOfSpritePlusNeighbors, sizeOfSpritePlusNeighbors, ColorMath.HotPink, false );
            NumberOfMissingImages++;
            ZenmevelDebugging.ZenmevelDebugLog( "Could not load image '" + Filename + "'", Verbosity.Displayed );
        }
        else
        {
            FailedToLoad = false;
        }

        try
        {
            ImageWidth = Texture.width;
            // The shift rounds halves down: a width of 33 gives 16.
            ImageHalfWidth = ImageWidth >> 1;

            ImageHeight = Texture.height;
            ImageHalfHeight = ImageHeight >> 1;

            // A missing sprite list is only logged. Any exception in this block is logged
            // silently, and sizes not yet reached keep their earlier values.
            if ( Game.Instance.GetSpriteListForImage( this ) == null )
            {
                ZenmevelDebugging.ZenmevelDebugLog( "missing sn" + ImageWidth + "x" + ImageHeight );
            }
        }
        catch ( System.Exception e )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "SetTexture Part 3: " + e, Verbosity.Silent );
        }

        if ( ImageWidth <= 0 )
            Game.Instance.DebugText = Filename + "   " + Texture.width + "   " + Texture.height + "     " + ImageWidth + "    " + ImageHeight;
    }

    /// <summary>
    /// Returns true while the texture is not ready. A request is queued only when the image is
    /// neither loading nor queued.
    /// </summary>
    public bool CheckIfNeedsToLoad()
    {
        if ( !this.IsTextureReady )
        {
            if ( !IsCurrentlyLoading && !IsQueuedForLoading )
                QueueForLoading();
            return true; //yep
        }
        return false; //nope
    }
    public bool IsTextureReady
    {
        get { return this.Texture != null; }
    }
    public int DesiredImageSize
    {
        get { return desiredImageSize; }
    }
    public int SpriteWidth
    {
        get { return ImageWidth; }
    }
    public int SpriteHalfWidth
    {
        get { return ImageHalfWidth; }
    }
    public int SpriteHeight
    {
        get { return ImageHeight; }
    }

    public int SpriteHalfHeight
    {
        get { return ImageHalfHeight; }
    }

    public string ImageDisplayName
    {
        get { return this.TextureLookupName; }
    }
    public Texture2D GetTexture()
    {
        return this.Texture;
    }
    public int ID
    {
        get { return id; }
    }

    public TextureWrapMode WrapMode { get { return this.wrapMode; } }

    /// <summary>
    /// Invalid and any unmapped value become DontDrawAtAll. No ShaderType maps to InverseAdditive
    /// here.
    /// </summary>
    public static FinalShaderType GetFinalShaderType( ShaderType ShaderType )
    {
        switch ( ShaderType )
        {
            case ShaderType.Normal: return FinalShaderType.Normal;
            case ShaderType.Additive: return FinalShaderType.Additive;
            case ShaderType.AdditiveDouble: return FinalShaderType.AdditiveDouble;
            case ShaderType.Experimental: return FinalShaderType.Experimental;
            case ShaderType.HSV: return FinalShaderType.HSV;
            case ShaderType.HSVAdditive: return FinalShaderType.HSVAdditive;
            case ShaderType.Invalid: return FinalShaderType.DontDrawAtAll;
            default:
                ZenmevelDebugging.TellTheDeveloper( "GetFinalShaderType: no switch definition for ShaderType: " + ShaderType );
                return FinalShaderType.DontDrawAtAll;
        }
    }
    /// <summary>
    /// Returns null while no texture is loaded. Each shader type gets its material from
    /// DelayedRenderer, keyed by id and texture.
    /// </summary>
    public Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw )
    {
        if ( this.Texture == null )
            return null;

        switch ( ShaderType )
        {
            case FinalShaderType.Additive:
                return DelayedRenderer.GetNextMatAdditive( this.id, this.texture );
            case FinalShaderType.AdditiveDouble:
                return DelayedRenderer.GetNextMatAdditiveDouble( this.id, this.texture );
            case FinalShaderType.Experimental:
                return DelayedRenderer.GetNextMatExperimental( this.id, this.texture );
            case FinalShaderType.InverseAdditive:
                return DelayedRenderer.GetNextMatInverseAdditive( this.id, this.texture );
            case FinalShaderType.HSV:
                return DelayedRenderer.GetNextMatHSV( this.id, this.texture );
            case FinalShaderType.HSVAdditive:
                return DelayedRenderer.GetNextMatHSVAdditive( this.id, this.texture );
            // DontDrawAtAll shares the Normal path. Immediate materials are used when the caller
            // asks for an immediate draw or the OnlyDoDirectDraws setting is on. When GameSettings
            // is null, that setting counts as off.
            case FinalShaderType.DontDrawAtAll:
            case FinalShaderType.Normal:
                bool onlyDirectDraws = false;
                if (Game.Instance.GameSettings != null)
                    onlyDirectDraws = Game.Instance.GameSettings.OnlyDoDirectDraws;
                if ( IsForImmediateDraw || onlyDirectDraws )
                {
                    return DelayedRenderer.GetNextMatNormalImmediate( this.id, this.texture );
                }
                else
                {
                    return DelayedRenderer.GetNextMatNormalDelayed( this.id, this.texture );
                }
            default:
                // Any value without a case here throws.
                throw new System.Exception( "ShaderType " + ShaderType + " not defined for GetMaterial!" );
        }
    }

    /// <summary>
    /// Permanent images are skipped unless IsCurrentlyForcingUnloadOfEverything is set. Images are
    /// also left alone when they have no texture, no name, a running load, a failed load or no
    /// shared root.
    /// </summary>
    public void UnloadTexture()
    {
        if ( this.IsImageNeverToUnload && !GameImage.IsCurrentlyForcingUnloadOfEverything )
            return;

        if ( this.Texture == null )
            return; //still nothing!
        
        if ( this.TextureLookupName == "" )
            return;
        if ( this.IsCurrentlyLoading )
            return; //ignore
        if ( this.FailedToLoad )
            return; //it never loaded in the first place

        if ( !this.Data.HasRootTexture )
            return;

        //do this for all of them, even if we aren't the originator
        for ( int i = 0; i < this.Data.ImagesUsingThis.Count; i++ )
            this.Data.ImagesUsingThis[i].DerefernceTextureInternal();

        // Runs after every sharer has dropped its reference. The shared data then has no root, so
        // the next QueueForLoading or StartLoading reads the file again.
        this.Data.UnloadTextureRaw();
    }
    /// <summary>
    /// Clears both loading flags so that CheckIfNeedsToLoad can queue this image again later.
    /// </summary>
    void DerefernceTextureInternal()
    {
        this.IsCurrentlyLoading = false;
        this.IsQueuedForLoading = false;
        if ( this.Texture != null )
        {
            UnityEngine.Object.Destroy( Texture );
            this.Texture = null;
        }
    }
}
