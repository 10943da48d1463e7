/*
 * Runs one cell of the in-game command button grid, which lives in Game.Instance.ButtonRows as
 * rows of GameButton arrays. Assigning Type calls InitializeType, which resets the cell and, for a
 * highlighted category button, also retypes the cells in row 2 and beyond to show that category's
 * contents, so the callers here set Tag and SecondaryTag before Type. DoTypeClicked turns clicks
 * into changes of shared UI state, popup lists or GameCommand requests, and HandleMouseover feeds
 * tooltips and detail windows. RenderSelf picks a tint status each frame and draws a cached
 * layered texture plus text. Static fields hold the omni menu's scroll position, texture caches
 * and scratch collections shared by every button.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Zenmevel.HotM.ExternalVis;

/// <summary>
/// Each instance is one grid cell. The same object is retyped again and again as menus are rebuilt,
/// so per-type fields are reset in InitializeType and not only at construction.
/// </summary>
public class GameButton : IGameButton, IBoundedSelfRenderer {
    #region embedded types
    /// <summary>
    /// Holds ten prebuilt tinted variants of one layer stack, one for each GameButtonRenderStatus
    /// value. GetManyLayerTexture picks among them, so once a variant set exists, drawing a button
    /// builds no texture. Instances are cached in the static arrays declared near RenderSelf.
    /// </summary>
    public class GameButtonImage {
        public ManyLayerTexture Button;
        public ManyLayerTexture ButtonLight;
        public ManyLayerTexture ButtonRed;
        public ManyLayerTexture ButtonMaroon;
        public ManyLayerTexture ButtonDisabledFull;
        public ManyLayerTexture ButtonDisabledLight;

        public ManyLayerTexture ButtonLightHardpointBuy;
        public ManyLayerTexture ButtonAdvancedLightHardpointBuy;
        public ManyLayerTexture ButtonMediumHardpointBuy;
        public ManyLayerTexture ButtonHeavyHardpointBuy;
        /// <summary>
        /// Four-layer form used by buy and tech buttons: background, main icon, an optional second
        /// overlay (the tech check mark or null) and a niche image placed by the two offsets.
        /// RenderSelf passes a left offset of (64 - DesiredImageSize) / 2 and a bottom offset of
        /// 16, so a niche image with DesiredImageSize 32 gets a left offset of 16.
        /// </summary>
        public GameButtonImage( GameImage ButtonImage, GameImage OverlayImage1, GameImage OverlayImage2, GameImage OverlayImage3, int OverlayImage3OffsetFromLeft, int OverlayImage3OffsetFromBottom ) {
            // A missing background falls back to the main icon, so the base layer is filled
            // whenever OverlayImage1 is. The icon then fills both the base and the first overlay
            // layer.
            if ( ButtonImage == null )
                ButtonImage = OverlayImage1;
                    
            // Every variant below passes the same layers and placement arguments. Only the tint
            // changes, and it is applied to all four layers; Button uses white, the untinted look
            // drawn for GameButtonRenderStatus.Normal.
            Button = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.White, ColorMath.White, ColorMath.White, ColorMath.White,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f,0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom );
            // Gray tint for GameButtonRenderStatus.Light. RenderSelf uses it for enabled category
            // tabs that are not the chosen one of their group.
            ButtonLight = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f,0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            // Red is forced by IsRedFlash. Maroon marks buy buttons whose unit cannot be built
            // where the player is looking, for example because of missing supply, a refused
            // placement or full harvester slots.
            ButtonRed = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.Red, ColorMath.Red, ColorMath.Red, ColorMath.Red,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            ButtonMaroon = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            // These are the two disabled tints. RenderSelf chooses DisabledLight when
            // AreAllDisabled is set and DisabledFull otherwise.
            ButtonDisabledFull = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray,
                TextureLayerType.Diffuse, 
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f,false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom );
            ButtonDisabledLight = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            // The four hardpoint tints are reached only through a unit's BuyButtonBackgroundColor
            // in RenderSelf's BuyType branch. They are kept only when no later rule turns the
            // status Maroon, Red or disabled.
            ButtonLightHardpointBuy = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            ButtonAdvancedLightHardpointBuy = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            ButtonMediumHardpointBuy = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            ButtonHeavyHardpointBuy = ManyLayerTexture.CreateQuadLayer( ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3,
                ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, 0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
        }
        /// <summary>
        /// Three-layer form with no niche image. It is used by queue item, loop, play/pause and
        /// plain type buttons, and it builds the same ten tints as the four-layer form.
        /// </summary>
        public GameButtonImage( GameImage ButtonImage, GameImage OverlayImage1, GameImage OverlayImage2 ) {
            // Same fallback as the four-layer form: the main icon becomes the base layer when no
            // background is given.
            if ( ButtonImage == null )
                ButtonImage = OverlayImage1;
                    
            Button = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.White, ColorMath.White, ColorMath.White,
                TextureLayerType.Diffuse, 
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f,  0f, 0f, false, false );
            ButtonLight = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f,  0f, 0f, false, false );
            ButtonRed = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.Red, ColorMath.Red, ColorMath.Red,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f,  0f, 0f,  false, false );
            ButtonMaroon = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f,  0f, 0f, false, false );
            ButtonDisabledFull = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray,
                TextureLayerType.Diffuse, 
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f,  0f, 0f,  false, false );
            ButtonDisabledLight = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, false, false );
            ButtonLightHardpointBuy = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, false, false );
            ButtonAdvancedLightHardpointBuy = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, false, false );
            ButtonMediumHardpointBuy = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, false, false );
            ButtonHeavyHardpointBuy = ManyLayerTexture.CreateTriLayer( ButtonImage, OverlayImage1, OverlayImage2,
                ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR,
                TextureLayerType.Diffuse,
				TextureLayerType.Diffuse, TextureLayerType.Diffuse,
                0f, 0f, 0f, false, false );
        }

        /// <summary>
        /// Maps a status to its prebuilt variant. A status outside the ten handled cases throws.
        /// Inside RenderSelf that lands in its catch block, which writes the row, column and step
        /// to the error file and leaves the cell undrawn, so every GameButtonRenderStatus value
        /// that can reach rendering has a field and a case here.
        /// </summary>
        public ManyLayerTexture GetManyLayerTexture( GameButtonRenderStatus RenderStatus ) {
            switch ( RenderStatus ) {
                case GameButtonRenderStatus.Normal:
                    return Button;
                case GameButtonRenderStatus.Light:
                    return ButtonLight;
                case GameButtonRenderStatus.Red:
                    return ButtonRed;
                case GameButtonRenderStatus.Maroon:
                    return ButtonMaroon;
                case GameButtonRenderStatus.DisabledFull:
                    return ButtonDisabledFull;
                case GameButtonRenderStatus.DisabledLight:
                    return ButtonDisabledLight;
                case GameButtonRenderStatus.LightHardpointBuy:
                    return ButtonLightHardpointBuy;
                case GameButtonRenderStatus.AdvancedLightHardpointBuy:
                    return ButtonAdvancedLightHardpointBuy;
                case GameButtonRenderStatus.MediumHardpointBuy:
                    return ButtonMediumHardpointBuy;
                case GameButtonRenderStatus.HeavyHardpointBuy:
                    return ButtonHeavyHardpointBuy;
                default:
                    throw new Exception( "Unknown render status " + RenderStatus + "!" );
            }
        }
    }
    private class TypeText {
        public ForegroundObjectType Type;
        public string Text;
        public TypeText( ForegroundObjectType Type, string Text ) {
            this.Type = Type;
            this.Text = Text;
        }
    }
    #endregion

    #region constants
    /// <summary>
    /// Public size constants of a button cell. The drawing code below places everything from the
    /// buttonRect it is given and does not read these.
    /// </summary>
    public const int BUTTON_WIDTH = 40;
    public const int BUTTON_HEIGHT = 35;
    public const int BUTTON_HEIGHT_AND_SPACING = 48;
    /// <summary>
    /// Number of item columns in the omnipotent buy menu. Each column holds five rows, rows 2 to 6.
    /// One scroll step of OmniIndex therefore moves five entries, and a page step moves OmniColumns
    /// columns, which is 50 entries.
    /// </summary>
    private const int OmniColumns = 10;
	#endregion
    #region fields
    /// <summary>
    /// Sound played at the end of DoTypeClicked; an empty string plays nothing. InitializeType
    /// assigns it only in the cases that name a sound.
    /// </summary>
    private string ClickSound = "";

    /// <summary>
    /// Main icon layer, loaded per type by InitializeType. For the Scroll type the omni builder
    /// assigns it after setting Type, because setting Type clears it.
    /// </summary>
    public GameImage Image = null;
    /// <summary>
    /// Second-state icon for the two-state buttons. BuyQueueType draws it when the tagged builder's
    /// queue is not looping, and the play/pause types draw it when that queue is disabled.
    /// </summary>
    public GameImage ImageAlt = null;
    /// <summary>
    /// When this is false at the end of InitializeType, Tag, SecondaryTag and ParentButton are
    /// cleared. The tag-driven cases set it so that their payload survives the type change.
    /// </summary>
    private bool IsTagBased = false;
    /// <summary>
    /// Selects the checked texture set in RenderSelf. The parent TechTypeCategory sets it after
    /// assigning Type, because InitializeType resets it to false.
    /// </summary>
    public bool DrawTechCheck = false;

    /// <summary>
    /// Set on category tabs. When such a tab is enabled and IsHighlighted is false, RenderSelf dims
    /// it to Light. IsHighlighted marks the category currently chosen for its group, and only that
    /// tab fills row 2 and beyond.
    /// </summary>
    public bool UseBuildHighlight = false;
    public bool IsHighlighted = false;

    /// <summary>
    /// Payload that is read according to Type: a ForegroundUnitType for BuyType, a Buy for category
    /// and omni tabs, a TechType for tech buttons, a BuyQueueItem for queue items, a
    /// ForegroundObject for queue controls and constructor queues, and an int from 1 to 4 for
    /// Scroll.
    /// </summary>
    public object Tag = null;
    /// <summary>
    /// For buy and queue item buttons this is an int template index. A value of -1, or no value,
    /// means the plain unit. Values from 0 up index the unit's ModularShipTemplates. Values from
    /// -(player number + 1) * 100 downward name the player's own ship designs, so player 2's first
    /// design is -300 and its second is -301.
    /// </summary>
    public object SecondaryTag = null;

    /// <summary>
    /// The category button that filled this cell. TechType clicks, labels and tooltips read its Tag
    /// to tell hacked ship design techs apart.
    /// </summary>
    public GameButton ParentButton = null;
    #endregion

    #region properties
    /// <summary>
    /// Chooses the lighter disabled tint and is passed on to the buy detail window on hover.
    /// </summary>
    public bool AreAllDisabled = false;

    /// <summary>
    /// Forces the Red status in RenderSelf ahead of every other rule. BuyQueueReset refreshes it
    /// from Circle.UseAltColorForBuilding every frame. The window-opening buttons also turn their
    /// label red while it is set.
    /// </summary>
    public bool IsRedFlash = false;

    /// <summary>
    /// Highest row index reached while laying out a category's contents, starting from 2. The Buy
    /// click reads it from the highlighted tab right after assigning that tab's Type, and puts the
    /// build queue controls on the next row.
    /// </summary>
    public int MaxShopY = 2;

    /// <summary>
    /// Text drawn centered over the icon. RenderSelf draws it before the BuyType label code
    /// recomputes it, so a template abbreviation set there first appears on the next frame.
    /// CenterTextFont and BgColorToUse are likewise reset to TinyBold and white right after that
    /// draw, and the label code may change them again.
    /// </summary>
    public string CenterText = "";
    public FontType CenterTextFont = FontType.SmallBold;
    /// <summary>
    /// Background layer: one of the four shared images loaded in the constructor, or null for types
    /// that do not set it.
    /// </summary>
    public GameImage BgImage = null;
    public Color BgColorToUse = ColorMath.White;

    private GameButtonType type = GameButtonType.None;
    public GameButtonType Type {
        get {
            return type;
        }
        // Assigning the current value does nothing, so assigning the same type again with a new
        // Tag does not rebuild the cell. ClearButtonRow sets None first, which is why the menu
        // builders clear rows before refilling them.
        set {
            if ( type == value )
                return;

            type = value;
            InitializeType();
        }
    }

    /// <summary>
    /// A cell is invisible only when it has no icon, no center text and type None.
    /// ChampionModuleMenuText and BuyMenuSpacer stay visible through their type alone.
    /// DoTypeClicked ignores invisible cells.
    /// </summary>
    public bool IsVisible {
        get {
            return !( Image == null && CenterText == "" && type == GameButtonType.None );
        }
    }

    private bool isEnabled = false;
    /// <summary>
    /// A real change of this flag also drives the top-level Tech and Buy buttons: disabling one
    /// clears rows 1 and up, and enabling one builds its menu through a simulated left click. For
    /// other types the flag only affects drawing, clicks and hover.
    /// </summary>
    public bool IsEnabled {
        get {
            return isEnabled;
        }
        set {
            if ( isEnabled == value )
                return;

            isEnabled = value;
            if ( isEnabled == false )
                DisableType();
            else
                EnableType();
        }
    }

    /// <summary>
    /// Grid position given at construction. The omni tab uses Col == 0 to decide whether it may
    /// claim its group's default, and RenderSelf's error log reports both values.
    /// </summary>
    public int Row = 0;
    public int Col = 0;

    public bool SkipMouseOver = false;
    #endregion

    #region methods
#region constructors
    /// <summary>
    /// Type is assigned after Row and Col while Tag is still null, so tag-based types return early
    /// from InitializeType and do not touch the shared background images, which are loaded
    /// afterwards.
    /// </summary>
    public GameButton( int Row, int Col, GameButtonType Type ) {
        this.Row = Row;
        this.Col = Col;
        this.Type = Type;

        // The four background images are static. The first constructed button loads them, and
        // later constructors skip each lookup once that image is non-null.
        if ( GameButton.imgQueue == null ) GameButton.imgQueue = Game.Instance.GetGameImage( "ButtonQueue", TextureWrapMode.Clamp );
        if ( GameButton.imgBuy == null ) GameButton.imgBuy = Game.Instance.GetGameImage( "ButtonBuy", TextureWrapMode.Clamp );
        if ( GameButton.imgTech == null ) GameButton.imgTech = Game.Instance.GetGameImage( "ButtonTech", TextureWrapMode.Clamp );
        if ( GameButton.imgEmpty == null ) GameButton.imgEmpty = Game.Instance.GetGameImage( "ButtonEmpty", TextureWrapMode.Clamp );

        // The GUI style is taken from the active skin's second custom style and read once per
        // button.
        this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[1];
    }

    /// <summary>
    /// Resets the cell, then loads the look for the current type and, for a chosen category tab,
    /// its submenu. Setting IsEnabled to false below runs DisableType for the new type, so a Tech
    /// or Buy button that was enabled clears rows 1 and up before anything else happens.
    /// </summary>
    private void InitializeType() {
        // Reset block. Every type starts with no icon, no text, disabled and unhighlighted, and
        // each case below turns on only what it needs.
        this.Image = null;
        this.CenterText = "";
        this.BgImage = null;
        this.IsEnabled = false;
        this.DrawTechCheck = false;
        this.UseBuildHighlight = false;
        this.IsHighlighted = false;
        this.AreAllDisabled = false;
        this.IsRedFlash = false;
        // Any exception is logged together with the type and then rethrown. The caller of the Type
        // setter still sees it, and the payload clearing at the end of the method is skipped.
        try {
            Player SelectedPlayer;
            switch ( type ) {
                // Tech and Buy are the top-row menu openers. They show the map button art and
                // build their menus when they are enabled.
                case GameButtonType.Tech:
                    this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                    break;
                case GameButtonType.Buy:
                    this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                    break;
                case GameButtonType.Give:
                    this.Image = Game.Instance.GetGameImage( "GiveButton", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.Unload:
                    this.Image = Game.Instance.GetGameImage( "ButtonUnload", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                // Queue cells used for a multi-builder selection. The Buy click gives each one a
                // builder in Tag, and a click on the cell selects that builder.
                case GameButtonType.ConstructorQueue:
                    this.Image = Game.Instance.GetGameImage( "ButtonEmpty", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                // The window-opening buttons start enabled because they need no selection or
                // payload.
                case GameButtonType.OpenStatsWindow:
                    this.Image = Game.Instance.GetGameImage( "ButtonEmpty", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    this.IsEnabled = true;
                    break;
                case GameButtonType.OpenPerPlayerControlsWindow:
                    this.Image = Game.Instance.GetGameImage( "ButtonEmpty", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    this.IsEnabled = true;
                    break;
                case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                    this.Image = Game.Instance.GetGameImage( "ButtonEmpty", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    this.IsEnabled = true;
                    break;
                case GameButtonType.ShipColony:
                    this.Image = Game.Instance.GetGameImage( "ButtonColony", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipCommand:
                    this.Image = Game.Instance.GetGameImage( "ButtonCommand", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipEngineer:
                    this.Image = Game.Instance.GetGameImage( "ButtonEngineer", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipMobileBuilder:
                    this.Image = Game.Instance.GetGameImage( "ButtonMobileBuilder", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipScience:
                    this.Image = Game.Instance.GetGameImage( "ButtonScience", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipSpaceDock:
                    this.Image = Game.Instance.GetGameImage( "ButtonSpaceDock", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.Reactors:
                    this.Image = Game.Instance.GetGameImage( "ButtonReactors", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.LowPower:
                    this.Image = Game.Instance.GetGameImage( "ButtonLowPower", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipScouts:
                    this.Image = Game.Instance.GetGameImage( "ButtonScouts", TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    break;
                // Label-only cells for the hero module row. They have no icon, but they are
                // enabled and stay visible because of their type.
                case GameButtonType.ChampionModuleMenuText:
                case GameButtonType.BuyMenuSpacer:
                    this.Image = null;
                    this.IsEnabled = true;
                    break;
                // A single unit to buy. Tag must hold a ForegroundUnitType; anything else leaves
                // the cell blank and disabled. SecondaryTag picks the template or design, and the
                // related player's tech for that design decides IsEnabled.
                case GameButtonType.BuyType:
                    this.IsTagBased = true;
                    if ( this.Tag == null || !( this.Tag is ForegroundUnitType ) )
                        return;

                    ForegroundUnitType UnitData = (ForegroundUnitType)this.Tag;
                    int TemplateIndex = -1;
                    if ( this.SecondaryTag != null && this.SecondaryTag is int )
                        TemplateIndex = (int)this.SecondaryTag;

                    this.ClickSound = "ButtonClick";
                    this.BgImage = imgBuy;
                    this.CenterText = UnitData.Immutable.ButtonText;
                    this.IsEnabled = Game.Instance.players[Game.Instance.relatedPlayer].GetHasTechForShipDesign( UnitData, TemplateIndex);

                    // Art is looked up by the unit's BuyText under Buy/. When that image does not
                    // exist, the generic fighter art is used and the unit's short name replaces
                    // the button text, so units without their own art stay distinguishable.
                    this.Image = Game.Instance.GetGameImage( "Buy/" + UnitData.Immutable.BuyText, TextureWrapMode.Clamp );
                    if ( this.Image == null ) {
                        this.Image = Game.Instance.GetGameImage( "Buy/Fighter", TextureWrapMode.Clamp );
                        this.CenterText = UnitData.Immutable.ShortName;
                    }
                    break;
                // A category tab in row 1. With no selected object it shows as an enabled tab with
                // no contents, since every layout below treats selectedObjs[0] as the builder.
                case GameButtonType.BuyTypeCategory:
                    this.IsTagBased = true;
                    if ( this.Tag == null || !( this.Tag is Buy ) )
                        return;
                    this.IsEnabled = true;

                    Buy CategoryBuy = (Buy)this.Tag;
                    this.CenterText = CategoryBuy.ButtonText;
                    this.CenterTextFont = FontType.TinyBold;
                    this.ClickSound = "TabChange";
                    this.BgImage = imgEmpty;
                    if ( Game.Instance.selectedObjs.Count == 0 )
                        return;
                    ForegroundObject BuildingObject = Game.Instance.selectedObjs[0];
                    Player BuildingPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                    // The first tab of a group to be initialized claims the group's default. The
                    // Buy click fills row 1 from left to right, so the leftmost visible tab of
                    // each group starts as the chosen one.
                    if ( !Game.Instance.LastBuyGroupCategories.ContainsKey( CategoryBuy.Group ) )
                        Game.Instance.LastBuyGroupCategories[CategoryBuy.Group] = CategoryBuy.Type;
                    this.UseBuildHighlight = true;
                    // Only the chosen tab of its group lays out contents, so two tabs never fill
                    // the rows below at the same time.
                    this.IsHighlighted = Game.Instance.LastBuyGroupCategories.ContainsKey( CategoryBuy.Group ) && Game.Instance.LastBuyGroupCategories[CategoryBuy.Group] == CategoryBuy.Type;

                    if ( this.IsHighlighted ) {
                        // Row 2 and every row after it are wiped before the layout runs, including
                        // the queue row left from the previous layout.
                        ClearButtonRowAndAbove( 2 );
                        // When the setting to show a build menu for modular ships is off, a hero
                        // module category shows a label cell and two spacers in row 2 instead of
                        // buy buttons. A further click on the highlighted tab then opens ship
                        // design instead.
                        if ( CategoryBuy.Group == "Hero" &&  CategoryBuy.Type.ToString().Contains( "Modules" ) && !Game.Instance.GameSettings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton ) {
                            int Row = 2;
                            int Col = 0;
                            GameButton Button = Game.Instance.ButtonRows[Row][Col];
                            Button.Tag = null;
                            Button.SecondaryTag = null;
                            Button.ParentButton = this;
                            Button.Type = GameButtonType.ChampionModuleMenuText;
                            Col++;
                            Button = Game.Instance.ButtonRows[Row][Col];
                            Button.Tag = null;
                            Button.SecondaryTag = null;
                            Button.ParentButton = this;
                            Button.Type = GameButtonType.BuyMenuSpacer;
                            Col++;
                            Button = Game.Instance.ButtonRows[Row][Col];
                            Button.Tag = null;
                            Button.SecondaryTag = null;
                            Button.ParentButton = this;
                            Button.Type = GameButtonType.BuyMenuSpacer;
                            Col++;
                        } else {
                            // Three layouts follow: a template layout when any listed unit has
                            // templates or saved player designs, a grid for categories built from
                            // subcategories, and a paged column layout otherwise. Each layout
                            // skips units the filter hides and stops when the grid runs out of
                            // rows or columns.
                            SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                            int NiceCategoryRow = 2;
                            int Row = 2;
                            int Col = 0;
                            int MaxYOffset = 2;
                            bool isSpaceMode = false;
                            // This pre-scan chooses the template layout as soon as one shown,
                            // non-direct-placement subtype either has ModularShipTemplates or is
                            // the parent type of one of the building player's saved designs.
                            foreach ( ForegroundObjectType subType in CategoryBuy.SubTypes ) {
                                if ( DatabaseContent.UnitTypes[(int)subType] != null ) {
                                    ForegroundUnitType Type = DatabaseContent.UnitTypes[(int)subType];
                                    if ( Type.Immutable.BuiltViaDirectPlacement )
                                        continue;
                                    if ( !HelperGetShouldActuallyIncludeBuyButtonFor( BuildingObject, Type, BuildingPlayer ) )
                                        continue;
                                    if ( Type.Immutable.ModularShipTemplates != null && Type.Immutable.ModularShipTemplates.Length > 0) {
                                        isSpaceMode = true;
                                        break;
                                    }
                                    
                                    if ( BuildingPlayer != null && BuildingPlayer.GalaxySettings != null && BuildingPlayer.GalaxySettings.ShipDesigns != null ) {
                                        for ( int i = 0; i < BuildingPlayer.GalaxySettings.ShipDesigns.Count; i++ ) {
                                            if ( BuildingPlayer.GalaxySettings.ShipDesigns[i].Design.ParentShipType == subType ) {
                                                isSpaceMode = true;
                                                break;
                                            }
                                        }
                                    }
                                    if ( isSpaceMode )
                                        break;
                                }
                            }

                            UnitData = null;
                            // Template layout. Each shown subtype gets its own row from row 2
                            // down: the base unit goes in column 0, then one button per template
                            // that is not AI-only, then one per matching player design. MaxYOffset
                            // starts at 2 and grows by one per shown subtype, so three shown
                            // subtypes use rows 2 to 4 and leave MaxShopY at 5.
                            if ( isSpaceMode ) {
                                MaxYOffset = Row;
                                bool FirstSubType = true;
                                for ( int i = 0; i < CategoryBuy.SubTypes.Count; i++ ) {
                                    ForegroundObjectType subType = CategoryBuy.SubTypes[i];
                                    UnitData = SelectedPlayer.UnitTypes[(int)subType];
                                    if ( !HelperGetShouldActuallyIncludeBuyButtonFor( BuildingObject, UnitData, BuildingPlayer ) )
                                        continue;
                                    MaxYOffset++;

                                    if ( FirstSubType )
                                        FirstSubType = false;
                                    else
                                        Row++;
                                    Col = 0;
                                    TemplateIndex = -1;
                                    // The bounds checks end the layout. Running out of rows also
                                    // writes a debug log line.
                                    if ( Game.Instance.ButtonRows.Count <= Row ) {
                                        Helper_LogNotEnoughRowsFor( type, isSpaceMode, subType );
                                        break;
                                    }
                                    if ( Game.Instance.ButtonRows[Row].Length <= Col ) {
                                        Helper_LogNotEnoughColumnsFor( type, isSpaceMode, subType );
                                        break;
                                    }

                                    GameButton Button = Game.Instance.ButtonRows[Row][Col];
                                    Button.Tag = UnitData;
                                    Button.SecondaryTag = null;
                                    Button.ParentButton = this;
                                    Button.Type = GameButtonType.BuyType;
                                    Col++;

                                    // An AI-only template leaves its column empty but still uses
                                    // it, so column c holds template c - 1. With three templates
                                    // and twelve columns, columns 1 to 3 get indices 0 to 2 and
                                    // the player designs start at column 4.
                                    if ( UnitData.Immutable.ModularShipTemplates != null && !UnitData.Immutable.BuiltViaDirectPlacement) {
                                        while ( Col - 1 < UnitData.Immutable.ModularShipTemplates.Length && Col < Game.Instance.ButtonRows[Row].Length ) {
                                            if ( UnitData.Immutable.ModularShipTemplates[Col - 1].GetIsAIOnly() == true ) {
                                                //intentionally blank
                                            }
                                            else {
                                                Button = Game.Instance.ButtonRows[Row][Col];
                                                Button.Tag = UnitData;
                                                Button.SecondaryTag = Col - 1;
                                                Button.ParentButton = this;
                                                Button.Type = GameButtonType.BuyType;
                                            }
                                            Col++;
                                        }
                                        int SpaceShipOffset = 0;
                                        // Design indices are encoded as -((player number + 1) *
                                        // 100 + n). Here n counts this unit's designs from 0, in
                                        // the order of the player's design list.
                                        int Offset = ( BuildingPlayer.Number + 1 ) * 100;
                                        for ( int i2 = 0; i2 < BuildingPlayer.GalaxySettings.ShipDesigns.Count && Col < Game.Instance.ButtonRows[Row].Length; i2++ ) {
                                            ModularShipTemplate design = BuildingPlayer.GalaxySettings.ShipDesigns[i2].Design;
                                            if ( design.ParentShipType == UnitData.Immutable.Type ) {
                                                TemplateIndex = -( Offset + SpaceShipOffset );
                                                Button = Game.Instance.ButtonRows[Row][Col];
                                                Button.Tag = UnitData;
                                                Button.SecondaryTag = TemplateIndex;
                                                Button.ParentButton = this;
                                                Button.Type = GameButtonType.BuyType;
                                                Col++;
                                                SpaceShipOffset++;
                                            }
                                        }
                                    }
                                }
                            }
                            else if ( CategoryBuy.SubCategories.Length > 0 ) {
                                // Subcategory grid: rows are subcategories and columns are
                                // positions within them. The subcategory Buy objects are looked up
                                // once and kept on the shared category. With two subcategories of
                                // three units each, placement runs (2,0), (3,0), (2,1), (3,1),
                                // (2,2), (3,2).
                                if ( CategoryBuy.SubCategoryBuys == null ) {
                                    CategoryBuy.SubCategoryBuys = new Buy[CategoryBuy.SubCategories.Length];
                                    for ( Int32 s = 0; s < CategoryBuy.SubCategoryBuys.Length; s++ )
                                        CategoryBuy.SubCategoryBuys[s] = DatabaseContent.BuyCategories[(int)CategoryBuy.SubCategories[s]];
                                }
                                // The column count comes from the first subcategory's length, so
                                // entries of the other subcategories past that position are not
                                // reached.
                                Int32 CategoryIndexSubTypes = CategoryBuy.SubCategoryBuys[0].SubTypes.Count;
                                for ( Int32 CategoryIndexSubTech = 0; CategoryIndexSubTech < CategoryIndexSubTypes; CategoryIndexSubTech++ ) {
                                    for ( Int32 CategoryIndex = 0; CategoryIndex < CategoryBuy.SubCategoryBuys.Length; CategoryIndex++ ) {
                                        if ( CategoryBuy.SubCategoryBuys.Length <= CategoryIndex )
                                            continue;
                                        if ( CategoryBuy.SubCategoryBuys[CategoryIndex].SubTypes.Count <= CategoryIndexSubTech )
                                            continue;
                                        ForegroundObjectType subType = CategoryBuy.SubCategoryBuys[CategoryIndex].SubTypes[CategoryIndexSubTech];
                                        UnitData = SelectedPlayer.UnitTypes[(int)subType];
                                        if ( !HelperGetShouldActuallyIncludeBuyButtonFor( BuildingObject, UnitData, BuildingPlayer ) )
                                            continue;

                                        // Movement depends on the loop indices, not on whether the
                                        // previous entry was placed. An entry from a later
                                        // subcategory goes one row down, and the first
                                        // subcategory's entry in a later pass returns to row 2 one
                                        // column to the right.
                                        if ( CategoryIndexSubTech > 0 || CategoryIndex > 0 ) {
                                            if ( CategoryIndex > 0 )
                                                Row++;
                                            else {
                                                Row = NiceCategoryRow;
                                                Col++;
                                            }
                                        }
                                        if ( Row > MaxYOffset )
                                            MaxYOffset = Row;

                                        if ( Game.Instance.ButtonRows.Count <= Row ) {
                                            Helper_LogNotEnoughRowsFor( type, isSpaceMode, subType );
                                            break;
                                        }
                                        if ( Game.Instance.ButtonRows[Row].Length <= Col ) {
                                            Helper_LogNotEnoughColumnsFor( type, isSpaceMode, subType );
                                            break;
                                        }
                                        GameButton Button = Game.Instance.ButtonRows[Row][Col];
                                        Button.Tag = UnitData;
                                        Button.SecondaryTag = null;
                                        Button.ParentButton = this;
                                        Button.Type = GameButtonType.BuyType;
                                    }
                                }
                            }
                            else {
                                // Paged column layout. An entry that starts a new column group
                                // begins at row 2, and a stacked entry goes below the previous
                                // one. PageOffset selects which block of 20 column groups is
                                // shown; earlier groups are skipped without using any cells.
                                bool FirstSubType = true;
                                // CurrentPage counts column groups, not units. PageOffset 1 skips
                                // groups 0 to 19 and starts with group 20, which matches the
                                // 20-group pages counted by GetNumberOfPagesInThisButtonBuyMenu.
                                int CurrentPage = CategoryBuy.PageOffset * 20;
                                int CurrentPageIndex = 0;
                                ShipType PriorType = ShipType.None;
                                bool FirstAddition = true;
                                foreach (ForegroundObjectType subType in CategoryBuy.SubTypes) {
                                    ForegroundObjectType subObjType = subType;
                                    UnitData = SelectedPlayer.UnitTypes[(int)subObjType];
                                    bool IsStarship = UnitData.Immutable.ShipType == ShipType.Fleet_Starship || UnitData.Immutable.ShipType == ShipType.ZenithStarship || UnitData.Immutable.ShipType == ShipType.SpireStarship;
                                    if ( !HelperGetShouldActuallyIncludeBuyButtonFor( BuildingObject, UnitData, BuildingPlayer ) )
                                        continue;

                                    bool SkipCategoryTick = false;
                                    if ( FirstSubType )
                                        FirstSubType = false;
                                    else  {
                                        // Stacked entries, and triangle or bonus-fleet ships or
                                        // scouts above mark I of the same ShipType as the previous
                                        // entry, go one row down in the same column. Anything else
                                        // (such as the mark I hackers, also scouts) opens a new
                                        // column group back at row 2.
                                        if ( UnitData.Immutable.IsStackedOnPriorBuyEntry || (( UnitData.Immutable.IsTriangleOrBonusFleetShip || UnitData.Immutable.ShipType == ShipType.Scout && UnitData.Immutable.ShipLevel > 1 ) && UnitData.Immutable.ShipType == PriorType)) {
                                            Row++;
                                        }
                                        else {
                                            Row = NiceCategoryRow;
                                            CurrentPageIndex++;
                                            SkipCategoryTick = true;
                                        }
                                    }

                                    PriorType = UnitData.Immutable.ShipType;

                                    if ( CurrentPageIndex < CurrentPage )
                                        continue;//we're on a paging thing and haven't gotten to the right one

                                    // The first placed entry stays in column 0. After that, a new
                                    // group moves one column right, while stacked entries keep the
                                    // column. Units A (new group), B (stacked) and C (new group)
                                    // land at (2,0), (3,0) and (2,1).
                                    if ( FirstAddition )
                                        FirstAddition = false;
                                    else if ( SkipCategoryTick )
                                        Col++;
                                    
                                    if ( Row > MaxYOffset )
                                        MaxYOffset = Row;

                                    if ( Game.Instance.ButtonRows.Count <= Row ) {
                                        Helper_LogNotEnoughRowsFor( type, isSpaceMode, subType );
                                        break;
                                    }
                                    if ( Game.Instance.ButtonRows[Row].Length <= Col ) {
                                        Helper_LogNotEnoughColumnsFor( type, isSpaceMode, subType );
                                        break;
                                    }
                                    GameButton Button = Game.Instance.ButtonRows[Row][Col];
                                    Button.Tag = UnitData;
                                    Button.SecondaryTag = null;
                                    Button.ParentButton = this;
                                    Button.Type = GameButtonType.BuyType;
                                }
                            }

                            // The Buy click reads this value as soon as this Type assignment
                            // returns.
                            this.MaxShopY = MaxYOffset;
                        }
                    }
                    break;
                // Omnipotent catalog: every unit of the category in a scrolling grid of
                // OmniColumns columns by five rows, between two pairs of scroll buttons. Only the
                // tab in column 0 may claim the group default, and the highlight lookup below
                // expects that default to exist.
                case GameButtonType.BuyTypeOmni:
                    this.IsTagBased = true;
                    if ( Tag == null || !( Tag is Buy ) )
                        return;
                    this.IsEnabled = true;

                    CategoryBuy = (Buy)Tag;
                    CenterText = CategoryBuy.ButtonText;
                    this.ClickSound = "TabChange";
                    this.BgImage = imgBuy;
                    if ( Col == 0 && !Game.Instance.LastBuyGroupCategories.ContainsKey( CategoryBuy.Group ) )
                        Game.Instance.LastBuyGroupCategories[CategoryBuy.Group] = CategoryBuy.Type;
                    UseBuildHighlight = true;
                    IsHighlighted = Game.Instance.LastBuyGroupCategories[CategoryBuy.Group] == CategoryBuy.Type;

                    if ( IsHighlighted ) {
                        ClearButtonRowAndAbove( 2 );
                        SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                        int NiceCategoryRow = 2;
                        int Row = 2;

                        int Col = 0;
                        int MaxYOffset = 2;
                        bool FirstSubType = true;

                        int index = 0;

                        // Scroll buttons sit in rows 2 and 3 of columns 0 and 11, so those rows
                        // need at least twelve cells. Tags 1 and 2 step one column back or
                        // forward, and tags 3 and 4 step a whole page. Image is set after Type
                        // because InitializeType clears it for Scroll.
                        GameButton ScrollUpButton = Game.Instance.ButtonRows[2][0];
                        ScrollUpButton.ParentButton = this;
                        ScrollUpButton.Tag = 1;
                        ScrollUpButton.SecondaryTag = null;
                        ScrollUpButton.Type = GameButtonType.Scroll;
                        ScrollUpButton.Image = Game.Instance.GetGameImage( "BuyQueuePlay", TextureWrapMode.Clamp );

                        GameButton ScrollDownButton = Game.Instance.ButtonRows[3][0];
                        ScrollDownButton.ParentButton = this;
                        ScrollDownButton.Tag = 3;
                        ScrollDownButton.SecondaryTag = null;
                        ScrollDownButton.Type = GameButtonType.Scroll;
                        ScrollDownButton.Image = Game.Instance.GetGameImage( "BuyQueueOnce", TextureWrapMode.Clamp );

                        // Items start in column 1, to the right of the left scroll buttons.
                        Col++;

                        foreach ( ForegroundObjectType subType in CategoryBuy.SubTypes ) {
                            ForegroundObjectType subObjType = subType;
                            // OmniIndex counts columns scrolled. With OmniIndex 2 the first ten
                            // listed subtypes are passed over, whether or not the filter would
                            // show them.
                            if ( index < (5 * OmniIndex) ) {//Offset it to show next page if scrolled
                                index++;
                                continue;
                            }
                            // After the skipped block, index counts only shown entries. With
                            // OmniIndex 0 the loop stops once index passes 50.
                            if ( index > (5 * (OmniColumns + OmniIndex)) ) {//Break if we have already filled the 5x10 grid
                                break;
                            }
                            UnitData = SelectedPlayer.UnitTypes[(int)subObjType];
                            if ( !HelperGetShouldActuallyIncludeBuyButtonFor( null, UnitData, SelectedPlayer ) )
                                continue;

                            if ( FirstSubType )
                                FirstSubType = false;
                            else {
                                // Rows 2 to 6 form each column. After row 6 the next entry goes to
                                // row 2 of the next column.
                                if ( Row <= 5 )
                                    Row++;
                                else {
                                    Row = NiceCategoryRow;
                                    Col++;
                                }
                            }
                            if ( Row > MaxYOffset )
                                MaxYOffset = Row;

                            if ( Game.Instance.ButtonRows[Row].Length <= Col ) {//There is not enough room on the interface for all of the buttons
                                break;
                            }
                            // A Fighter is placed only when it falls on row 2. On a lower row its
                            // cell stays cleared, but the position is still used.
                            if ( UnitData.Immutable.Type != ForegroundObjectType.Fighter || Row <= 2 ) {
                                GameButton Button = Game.Instance.ButtonRows[Row][Col];
                                Button.Tag = UnitData;
                                Button.SecondaryTag = null;
                                Button.ParentButton = this;
                                Button.Type = GameButtonType.BuyType;
                            }

                            index++;
                        }

                        GameButton ScrollUpButton2 = Game.Instance.ButtonRows[2][11];
                        ScrollUpButton2.ParentButton = this;
                        ScrollUpButton2.Tag = 2;
                        ScrollUpButton2.SecondaryTag = null;
                        ScrollUpButton2.Type = GameButtonType.Scroll;
                        ScrollUpButton2.Image = Game.Instance.GetGameImage( "BuyQueuePlay", TextureWrapMode.Clamp );

                        GameButton ScrollDownButton2 = Game.Instance.ButtonRows[3][11];
                        ScrollDownButton2.ParentButton = this;
                        ScrollDownButton2.Tag = 4;
                        ScrollDownButton2.SecondaryTag = null;
                        ScrollDownButton2.Type = GameButtonType.Scroll;
                        ScrollDownButton2.Image = Game.Instance.GetGameImage( "BuyQueueOnce", TextureWrapMode.Clamp );

                        this.MaxShopY = MaxYOffset;
                    }
                    break;
                // Scroll buttons keep their int Tag and start enabled. Their images come from the
                // omni builder.
                case GameButtonType.Scroll:
                    this.IsTagBased = true;
                    this.ClickSound = "ButtonClick";
                    this.IsEnabled = true;
                    break;
                // Loop toggle for the tagged builder. RenderSelf shows the repeat image while the
                // queue loops and the once image otherwise.
                case GameButtonType.BuyQueueType:
                    this.IsTagBased = true;
                    if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                        return;
                    this.Image = Game.Instance.GetGameImage( "BuyQueueRepeat", TextureWrapMode.Clamp );
                    this.ImageAlt = Game.Instance.GetGameImage( "BuyQueueOnce", TextureWrapMode.Clamp );
                    this.ClickSound = "ButtonClick";
                    break;
                // Both play/pause types show the pause image while the tagged object's queue is
                // enabled and the play image while it is off.
                case GameButtonType.BuyQueuePlayPause:
                case GameButtonType.ProductionPlayPause:
                    this.IsTagBased = true;
                    this.Image = Game.Instance.GetGameImage( "BuyQueuePause", TextureWrapMode.Clamp );
                    this.ImageAlt = Game.Instance.GetGameImage( "BuyQueuePlay", TextureWrapMode.Clamp );
                    this.ClickSound = "ButtonClick";
                    break;
                case GameButtonType.BuyQueueReset:
                    this.Image = Game.Instance.GetGameImage( "BuyQueueReset", TextureWrapMode.Clamp );
                    this.ClickSound = "ButtonClick";
                    break;
                // Queue entry display. The unit comes from the prototype table rather than the
                // player's copy; only its name and art are used here.
                case GameButtonType.BuyQueueItemDisplay:
                    this.IsTagBased = true;
                    if ( this.Tag == null || !( this.Tag is BuyQueueItem ) )
                        return;
                    BuyQueueItem BTI = (BuyQueueItem)Tag;
                    UnitData = DatabaseContent.FgPrototypes[(int)BTI.TypeToBuild].UnitData;

                    this.CenterText = UnitData.Immutable.ButtonText;

                    this.Image = Game.Instance.GetGameImage( "Buy/" + UnitData.Immutable.BuyText, TextureWrapMode.Clamp );
                    if ( this.Image == null ) {
                        this.Image = Game.Instance.GetGameImage( "Buy/Fighter", TextureWrapMode.Clamp );
                        this.CenterText = UnitData.Immutable.ShortName;
                    }

                    this.ClickSound = "ButtonClick";
                    this.BgImage = imgQueue;
                    break;
                // The check mark overlay is loaded once for all buttons, ahead of the Tag check.
                case GameButtonType.TechType:
                    if ( GameButton.TechCheckImage == null )
                        GameButton.TechCheckImage = Game.Instance.GetGameImage("Tech/Check", TextureWrapMode.Clamp );
                    this.IsTagBased = true;
                    if ( this.Tag == null || !( this.Tag is TechType ) )
                        return;

                    // IsEnabled stays false here. The parent category sets DrawTechCheck and
                    // IsEnabled after it assigns this type.
                    Tech Tech = DatabaseContent.TechPrototypes[(int)(TechType)this.Tag];
                    this.Image = Game.Instance.GetGameImage( "Tech/" + Tech.ImageName, TextureWrapMode.Clamp );
                    this.ClickSound = "ButtonClick";
                    this.BgImage = imgTech;
                    break;
                // A tech category tab in row 1. Groups 1 and 2 keep a chosen category in
                // LastTechGroupCategories; a tab of any other group is never highlighted, so it
                // never shows contents.
                case GameButtonType.TechTypeCategory:
                    this.IsTagBased = true;
                    if ( this.Tag == null || !( this.Tag is TechType ) )
                        return;

                    this.IsEnabled = true;
                    Tech CategoryTech = DatabaseContent.TechPrototypes[(int)(TechType)this.Tag];
                    this.Image = Game.Instance.GetGameImage( "Tech/" + CategoryTech.ImageName, TextureWrapMode.Clamp );
                    this.ClickSound = "TabChange";
                    this.CenterText = CategoryTech.ButtonText;
                    this.CenterTextFont = FontType.TinyBold;
                    this.BgImage = imgEmpty;

                    this.UseBuildHighlight = true;
                    if ( (int)CategoryTech.Group > 0 && (int)CategoryTech.Group < 3 )
                        this.IsHighlighted = Game.Instance.LastTechGroupCategories[(int)CategoryTech.Group] == CategoryTech.Type;
                    else
                        this.IsHighlighted = false;
                    SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];

                    if ( this.IsHighlighted ) {
                        ClearButtonRowAndAbove( 2 );
                        int NiceCategoryRow = 2;
                        int Row = 2;
                        int Col = 0;
                        int MaxYOffset = 2;
                        List<TechType> subTypes = CategoryTech.SubTypes;
                        // Ship design hacking categories list only the techs that apply to the
                        // planet currently shown.
                        if ( CategoryTech.IsShipDesignHackingCategory )
                            subTypes = CategoryTech.GetEffectiveSubTypeListForPlanet( Game.Instance.LocalCurrentPlanetNonSim );
                        if ( subTypes != null ) {
                            bool FirstSubType = true;
                            foreach ( TechType subType in subTypes ) {
                                TechType TechType = subType;
                                // Entries without a prototype or without a ship type are skipped.
                                if ( DatabaseContent.TechPrototypes[(int)TechType] == null )
                                    continue;
                                if ( DatabaseContent.TechShipTypes[(int)TechType] == global::ShipType.None )
                                    continue;
                                Tech SubTech = DatabaseContent.TechPrototypes[(int)TechType];
                                ShipType ShipType = DatabaseContent.TechShipTypes[(int)TechType];
                                //in non-ship-design-hacking techs (like category unlock bonus types), only show tech types whose bonus types are yet unlocked
                                if ( !CategoryTech.IsShipDesignHackingCategory && DatabaseContent.BonusShipTypeDictionary[(int)ShipType]
                                     && !SelectedPlayer.GetCanUseBonusType( ShipType ) ) {
                                    continue;
                                }
                                // This layout follows the paged buy layout but has no paging:
                                // stacked techs go one row down, and the others start a new column
                                // at row 2. The loop stops when a row has no more columns and does
                                // not check the number of rows.
                                if ( FirstSubType )
                                    FirstSubType = false;
                                else {
                                    if ( SubTech.IsStackedOnPriorBuyEntry )
                                        Row++;
                                    else {
                                        Row = NiceCategoryRow;
                                        Col++;
                                    }
                                }
                                if ( Row > MaxYOffset )
                                    MaxYOffset = Row;

                                if ( Game.Instance.ButtonRows[Row].Length <= Col )
                                    break;

                                GameButton Button = Game.Instance.ButtonRows[Row][Col];
                                Button.Tag = TechType;
                                Button.SecondaryTag = null;
                                Button.Type = GameButtonType.TechType;
                                // Checked means already owned: the tech is unlocked, or, in a
                                // hacking category, its bonus ship type is already unlocked. Only
                                // unchecked techs whose prerequisite is None or already unlocked
                                // are enabled.
                                Button.DrawTechCheck = SelectedPlayer.UnlockedTechTypes.Contains( TechType ) || ( CategoryTech.IsShipDesignHackingCategory && SelectedPlayer.UnlockedBonusShipTypes.Contains( ShipType ) );
                                Button.IsEnabled = ( !Button.DrawTechCheck ) && ( SubTech.Prerequisite == TechType.None || SelectedPlayer.UnlockedTechTypes.Contains( SubTech.Prerequisite ) );
                                Button.ParentButton = this;

                                // A hacked design also needs the shown planet to have had a ship
                                // design hack, to have unlocks left for the local player, and to
                                // have an orbital command station that is not held by an AI
                                // player.
                                if ( Button.IsEnabled && CategoryTech.IsShipDesignHackingCategory ) {
                                    if ( Game.Instance.LocalCurrentPlanetNonSim == null
                                        || !Game.Instance.LocalCurrentPlanetNonSim.PreviouslyPerformedHackingTypes.Contains( HackerType.ShipDesignHacker )
                                        || Game.Instance.LocalCurrentPlanetNonSim.RemainingBonusShipTypeUnlocksByPlayer[Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )] <= 0
                                        || Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation == null
                                        || Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) {
                                        Button.IsEnabled = false;
                                    }
                                }
                            }
                        }
                    }

                    break;
            }
        }
        catch ( Exception e ) {
            ZenmevelDebugging.ZenmevelDebugLog( "GameButton InitializeType exception occurred in switch statement, type: " + type, Verbosity.Displayed );
            throw e;
        }

        // Non-tag types drop any payload left over from the cell's previous use.
        if ( !this.IsTagBased ) {
            this.Tag = null;
            this.SecondaryTag = null;
            this.ParentButton = null;
        }
    }

    private void Helper_LogNotEnoughColumnsFor( GameButtonType gameButtonType, bool templateMode, ForegroundObjectType buyType ) {
    }

    /// <summary>
    /// Writes one debug log line naming the button type, whether the template layout was in use,
    /// and the unit that did not fit.
    /// </summary>
    private void Helper_LogNotEnoughRowsFor( GameButtonType gameButtonType, bool templateMode, ForegroundObjectType buyType ) {
        ZenmevelDebugging.ZenmevelDebugLog( "Please Report To Developer: Not Enough Rows For " + gameButtonType + "," + templateMode + "," + buyType );
    }

    /// <summary>
    /// Filter shared by every buy layout and by the page count. With a builder, a builder limited
    /// to one type shows only that type, and units below ship level 5 of a bonus ship type the
    /// player cannot use are hidden unless they are mercenaries. Without a builder, as in the omni
    /// menu, those two checks are skipped. After that, units that hide until unlocked, units whose
    /// cap needs a fabricator the team lacks, and some prerequisite-locked special modules are
    /// hidden.
    /// </summary>
    private bool HelperGetShouldActuallyIncludeBuyButtonFor( ForegroundObject BuildingObject, ForegroundUnitType UnitDataToBuild, Player BuildingPlayer ) {
        if ( BuildingObject != null ) {
            if ( BuildingObject.UnitData.Immutable.BuildLimitedToType != ForegroundObjectType.None && BuildingObject.UnitData.Immutable.BuildLimitedToType != UnitDataToBuild.Immutable.Type )
                return false;
            if ( UnitDataToBuild.Immutable.ShipLevel < 5 ) {
                if ( DatabaseContent.BonusShipTypeDictionary[(int)UnitDataToBuild.Immutable.ShipType] && !BuildingPlayer.GetCanUseBonusType( UnitDataToBuild.Immutable.ShipType ) && !UnitDataToBuild.Immutable.IsMercenaryShip )
                    return false;
            }
        }

        if ( UnitDataToBuild.Immutable.DoNotShowUnlessUnlocked && !UnitDataToBuild.Immutable.GetDoesPlayerHavePrerequisite( BuildingPlayer ) )
            return false;
        else if ( UnitDataToBuild.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld != ForegroundObjectType.None && !ForegroundUnitType.GetDoesPlayerTeamHaveAnyOfThisFabricator( BuildingPlayer.Number, UnitDataToBuild.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld ) )
            return false;
        else {
            // A special module flagged to hide while locked still shows when its prerequisite tech
            // can itself be unlocked. If prerequisite T needs S, the module shows once S is
            // unlocked; if T has no prerequisite, the module always shows.
            if ( UnitDataToBuild.Immutable.SpecialModuleType.GetShouldNotShowOnBuyMenuIfPrereqLocked() && !UnitDataToBuild.Immutable.GetDoesPlayerHavePrerequisite( BuildingPlayer ) ) {
                Tech PrereqTech = DatabaseContent.TechPrototypes[(int)UnitDataToBuild.Immutable.Prerequisite];
                if ( PrereqTech.Prerequisite != TechType.None && !BuildingPlayer.UnlockedTechTypes.Contains( PrereqTech.Prerequisite ) )
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Disabling a Tech or Buy button takes its whole menu down with it, from row 1 onward.
    /// </summary>
    private void DisableType() {
        switch ( type ) {
            case GameButtonType.Tech:
            case GameButtonType.Buy:
                ClearButtonRowAndAbove( 1 );
                break;
        }
    }

    /// <summary>
    /// Enabling builds the menu through DoTypeClicked as a left, non-player click, so InputMode is
    /// left alone. It still does nothing while no planet is shown.
    /// </summary>
    private void EnableType() {
        switch ( type ) {
            case GameButtonType.Buy:
                DoTypeClicked( true, false );
                break;
            case GameButtonType.Tech:
                DoTypeClicked( true, false );
                break;
        }
    }

    /// <summary>
    /// Disables each cell before setting its type to None. The None type then clears the icon, the
    /// text and, for non-tag types, the payload, which makes the cell invisible.
    /// </summary>
    public void ClearButtonRow( Int32 RowIndex ) {
        GameButton[] Row = Game.Instance.ButtonRows[RowIndex];
        foreach ( GameButton Item in Row ) {
            Item.IsEnabled = false;
            Item.Type = GameButtonType.None;
        }
    }

    /// <summary>
    /// Clears from RowIndex through the last row. With six rows, RowIndex 2 clears rows 2 to 5.
    /// </summary>
    public void ClearButtonRowAndAbove( Int32 RowIndex ) {
        while ( RowIndex < Game.Instance.ButtonRows.Count ) {
            ClearButtonRow( RowIndex );
            RowIndex++;
        }
    }

    /// <summary>
    /// Click entry point, used for player clicks (IsPlayerClick true) and by EnableType. Invisible
    /// or disabled cells, and any click while no planet is shown, are ignored. Cases that return
    /// early also skip the click sound at the end.
    /// </summary>
    public void DoTypeClicked( bool IsLeftClick, bool IsPlayerClick ) {
        if ( !this.IsVisible || !this.IsEnabled || Game.Instance.LocalCurrentPlanetNonSim == null )
            return;

        // A player click drops any special input mode before acting.
        if ( IsPlayerClick )
            Game.Instance.InputMode = InputMode.Normal;

        switch ( type ) {
            case GameButtonType.Scroll:
                if ( !IsLeftClick )
                    return;

                // The scroll limit is computed from the omni category's size and cached; a result
                // of 0 is recomputed on the next click. It is the number of columns needed minus
                // OmniColumns. For example, 63 units give (63 - 3) / 5 - 10 = 2, plus 1 for the
                // partial column, so MaxOmniIndex is 3.
                if ( MaxOmniIndex == 0 ) {
                    MaxOmniIndex = ( DatabaseContent.BuyCategories[(int)BuyCategory.Omnipotent].SubTypes.Count - ( DatabaseContent.BuyCategories[(int)BuyCategory.Omnipotent].SubTypes.Count % 5 ) ) / 5 - OmniColumns;
                    if ( ( DatabaseContent.BuyCategories[(int)BuyCategory.Omnipotent].SubTypes.Count % 5 ) > 0 )
                        MaxOmniIndex++;
                }

                // Tags 1 and 2 move one column, and tags 3 and 4 move OmniColumns columns, clamped
                // to 0 and MaxOmniIndex. OmniIndex is static, so the position survives menu
                // rebuilds and selection changes.
                switch ( (int)Tag ) {
                    case 1:
                        if ( OmniIndex > 0 )
                            OmniIndex--;
                        break;
                    case 2:
                        if ( OmniIndex < MaxOmniIndex )
                            OmniIndex++;
                        break;
                    case 3:
                        if ( OmniIndex > (OmniColumns-1) )
                            OmniIndex -= OmniColumns;
                        else
                            OmniIndex = 0;
                        break;
                    case 4:
                        OmniIndex += OmniColumns;
                        if ( OmniIndex > MaxOmniIndex )
                            OmniIndex = MaxOmniIndex;
                        break;
                }
                Game.Instance.SelectedChangedNonSim = true;
                Game.IsThereAnyReasonToDrawAFrameRightNow = true;
                break;
            case GameButtonType.Tech:
                if ( !IsLeftClick )
                    return;

                // Tech menu: one TechTypeCategory tab for each listed tech that has subtypes,
                // filled into row 1 from column 0 with no column bound check. Hacking categories
                // with nothing available on the selected object's planet are left out.
                GameButton[] Row = Game.Instance.ButtonRows[1];
                ClearButtonRowAndAbove( 1 );
                if ( Game.Instance.selectedObjs.Count == 0 )
                    return;
                // A selected object with no techs buzzes and returns, which also skips the click
                // sound.
                if ( Game.Instance.selectedObjs[0].UnitData.Immutable.AvailableTechTypes.Length == 0 ) {
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                    return;
                }

                TechType[] techTypes = Game.Instance.selectedObjs[0].UnitData.Immutable.AvailableTechTypes;

                int RowIndex = 0;
                foreach ( TechType TechType in techTypes ) {
                    Tech Tech = DatabaseContent.TechPrototypes[(int)TechType];
                    if ( Tech.SubTypes.Count == 0 )
                        continue;
                    if ( Tech.IsShipDesignHackingCategory && !Tech.GetHasSubTypesAvailableForPlanet( Game.Instance.selectedObjs[0].CurrentPlanet ) ) {
                        continue;
                    }

                    // Tag is set before Type so that InitializeType can load the category's art
                    // and, if this tab is the chosen one of its group, lay out its techs
                    // immediately.
                    GameButton Button = Row[RowIndex];
                    Button.Tag = TechType;
                    Button.SecondaryTag = null;
                    Button.Type = GameButtonType.TechTypeCategory;
                    Button.ParentButton = this;
                    RowIndex++;
                }
                break;
            // Buy menu. Row 1 gets a tab for each visible buy category of the first selected
            // object, the highlighted tab fills the rows below, and the build queue controls go on
            // the row after the deepest filled row.
            case GameButtonType.Buy:
                if ( !IsLeftClick )
                    return;

                ClearButtonRowAndAbove( 1 );
                if ( Game.Instance.selectedObjs[0].UnitData.Immutable.BuyCategories.Length == 0 ) {
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                    return;
                }

                ForegroundObject selectedObj = Game.Instance.selectedObjs[0];
                BuyCategory[] buyCategories = selectedObj.UnitData.Immutable.BuyCategories;
                int index = 0;
                int maxYOffset = 2;
                Player player = Game.Instance.players[Game.Instance.relatedPlayer];
                foreach ( BuyCategory CategoryType in buyCategories ) {
                    Buy buyCategory = DatabaseContent.BuyCategories[(int)CategoryType];
                    // Categories with neither units nor subcategories are skipped, and the
                    // omnipotent catalog is shown only to an omnipotent player.
                    if ( buyCategory.SubTypes.Count == 0 && buyCategory.SubCategories.Length == 0 )
                        continue;
                    if ( CategoryType == BuyCategory.Omnipotent && !player.IsOmnipotent ) {
                        continue;
                    }
                    // If the team holds any fabricator listed in AlsoShowsIfAnyOfTheseFabsHacked,
                    // this flag becomes true and the bonus type and core turret controller checks
                    // below are skipped, so the category shows.
                    bool shouldAnyFabCategoriesHideIt = false;
                    if ( buyCategory.AlsoShowsIfAnyOfTheseFabsHacked != null ) {
                        for ( int i = 0 ; i < buyCategory.AlsoShowsIfAnyOfTheseFabsHacked.Count ; i++ ) {
                            if ( ForegroundUnitType.GetDoesPlayerTeamHaveAnyOfThisFabricator( player.Number, buyCategory.AlsoShowsIfAnyOfTheseFabsHacked[i] ) ) {
                                shouldAnyFabCategoriesHideIt = true;
                                break;
                            }
                        }
                    }
                    if ( !shouldAnyFabCategoriesHideIt ) {
                        if ( buyCategory.OnlyShowsIfThisBonusTypeIsUnlocked != ShipType.None && !player.GetCanUseBonusType( buyCategory.OnlyShowsIfThisBonusTypeIsUnlocked ) ) {
                            continue;
                        }
                        // Requires a CoreNeedlerTurretController among the fabricators of some
                        // player on the related player's team, the related player included.
                        if ( buyCategory.OnlyShowsIfAnyCoreTurretControllerHeldByTeam ) {
                            bool foundValidMatch = false;
                            for ( int i = 0 ; i < Game.Instance.players.Length ; i++ ) {
                                if ( !Player.AreSameTeam( Game.Instance.relatedPlayer, i ) ) {
                                    continue;
                                }
                                Player otherPlayer = Game.Instance.players[i];
                                for ( int j = 0 ; j < otherPlayer.Fabricators.Count ; j++ ) {
                                    ForegroundObject item = otherPlayer.Fabricators[j];
                                    if ( item.UnitData.Immutable.LoadedDescriptionType != ForegroundObjectType.CoreNeedlerTurretController ) {
                                        continue;
                                    }
                                    foundValidMatch = true;
                                    break;
                                }
                            }
                            if ( !foundValidMatch ) {
                                continue;
                            }
                        }
                    }

                    // Tag and ParentButton are set before Type because the Type assignment runs
                    // InitializeType, which reads them and, for a highlighted tab, lays out the
                    // contents at once.
                    GameButton Button = Game.Instance.ButtonRows[1][index];
                    Button.Tag = buyCategory;
                    Button.SecondaryTag = null;
                    Button.ParentButton = this;
                    if ( CategoryType == BuyCategory.Omnipotent )
                        Button.Type = GameButtonType.BuyTypeOmni;
                    else
                        Button.Type = GameButtonType.BuyTypeCategory;

                    // MaxShopY is already valid here because the contents were laid out inside the
                    // Type assignment.
                    if ( Button.IsHighlighted )
                        maxYOffset = Button.MaxShopY;

                    index++;
                    // A category with an overflow partner gets a second tab directly after it when
                    // its own layout needs more than one 20-group page. The page count is taken
                    // from the first tab.
                    if ( buyCategory.OverflowCategory != BuyCategory.None ) {
                        if ( Button.GetNumberOfPagesInThisButtonBuyMenu() > 1 ) {
                            Buy OverflowBuy = DatabaseContent.BuyCategories[(int)buyCategory.OverflowCategory];
                            Button = Game.Instance.ButtonRows[1][index];
                            Button.Tag = OverflowBuy;
                            Button.SecondaryTag = null;
                            Button.ParentButton = this;
                            Button.Type = GameButtonType.BuyTypeCategory;

                            if ( Button.IsHighlighted )
                                maxYOffset = Button.MaxShopY;

                            index++;
                        }
                    }
                }
                // The queue row follows the deepest row used. With no highlighted tab, maxYOffset
                // stays 2 and the queue goes on row 3; a highlighted tab with MaxShopY 4 puts it
                // on row 5.
                maxYOffset++;

                // The queue row is fetched by index, so ButtonRows needs a row at maxYOffset.
                ForegroundObject buildingFGO = Game.Instance.selectedObjs[0];
                Row = Game.Instance.ButtonRows[maxYOffset];
                if ( buildingFGO.UnitData.Immutable.HasBuildQueue ) {
                    index = 0;
                    // The loop toggle goes in column 0. It is skipped for hero ships when the
                    // modular build menu setting is off and this button is highlighted; the
                    // play/pause button then takes the next free column.
                    if ( buildingFGO.UnitData.Immutable.IsHeroShip && !Game.Instance.GameSettings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton && this.IsHighlighted ) {
                        //Ignore button: Ship Design
                    }
                    else {
                        GameButton Button = Row[index];
                        Button.Tag = buildingFGO;
                        Button.SecondaryTag = null;
                        Button.Type = GameButtonType.BuyQueueType;
                        Button.IsEnabled = true;
                        index++;
                    }

                    GameButton Button2 = Row[index];
                    Button2.Tag = buildingFGO;
                    Button2.SecondaryTag = null;
                    Button2.Type = GameButtonType.BuyQueuePlayPause;
                    // IsEnabled is set after Type because InitializeType resets it to false.
                    Button2.IsEnabled = true;

                    // fleetMode is true when one object is selected, or when every other selected
                    // object's queue matches the first one's. In that case the shared queue is
                    // listed item by item.
                    bool fleetMode = Game.Instance.selectedObjs.Count == 1;
                    if ( !fleetMode ) {//There is more than one object selected
                        fleetMode = true;
                        foreach ( ForegroundObject selObj2 in Game.Instance.selectedObjs ) {
                            ForegroundObject otherSelObj = selObj2;
                            if ( otherSelObj == buildingFGO )
                                continue; //The same object, do not compare against itself
                            if ( !buildingFGO.AreBuyQueuesIdentical( otherSelObj.BuyQueue ) ) {//Buy queues do not match
                                fleetMode = false;
                                break;
                            }
                        }
                    }

                    if ( fleetMode ) {
                        // normal mode
                        if ( buildingFGO.BuyQueue != null ) {
                            // One BuyQueueItemDisplay cell per queue item, stopping at the end of
                            // the row. A template index other than -1 is carried in SecondaryTag.
                            foreach ( BuyQueueItem item in buildingFGO.BuyQueue ) {
                                index++;
                                if ( index >= Row.Length )
                                    break;
                                Button2 = Row[index];
                                Button2.Tag = item;
                                Button2.SecondaryTag = null;
                                if ( item.TemplateIndex != -1 )
                                    Button2.SecondaryTag = item.TemplateIndex;
                                Button2.Type = GameButtonType.BuyQueueItemDisplay;
                                Button2.IsEnabled = true;
                            }
                        }
                    }
                    else {
                        // fleet mode
                        index++;
                        // When the queues differ, a reset button follows play/pause, then one
                        // ConstructorQueue cell per selected object. With three selected objects
                        // and the loop toggle shown, column 2 holds reset and columns 3 to 5 hold
                        // the three objects.
                        Button2 = Row[index];
                        Button2.Type = GameButtonType.BuyQueueReset;
                        Button2.IsEnabled = true;

                        foreach ( ForegroundObject selObj2 in Game.Instance.selectedObjs ) {
                            ForegroundObject otherSelObj = selObj2;
                            index++;
                            if ( index >= Row.Length )
                                break;
                            Button2 = Row[index];
                            Button2.Tag = otherSelObj;
                            Button2.SecondaryTag = null;
                            Button2.Type = GameButtonType.ConstructorQueue;
                            Button2.IsEnabled = true;
                        }
                    }
                }
                break;
            // Buys a unit. Direct-placement units, and every unit for an omnipotent player, are
            // placed rather than queued; all other units adjust the queues of the selected
            // builders.
            case GameButtonType.BuyType:
                if ( this.Tag == null || !( this.Tag is ForegroundUnitType ) )
                    return;
                ForegroundUnitType unitData = (ForegroundUnitType)this.Tag;
                int TemplateIndex = -1;
                if ( this.SecondaryTag != null && this.SecondaryTag is int )
                    TemplateIndex = (int)this.SecondaryTag;

                if ( unitData.Immutable.BuiltViaDirectPlacement || Game.Instance.players[Game.Instance.relatedPlayer].IsOmnipotent ) {
                    if ( IsLeftClick == false )
                        return;
                    // With the auto-place modifier held, a harvester is placed on every energy
                    // capsule of the shown planet and an exo shield on every harvester there, with
                    // one PlaceNewShip command each. Other types get no command in this mode.
                    if ( unitData.Immutable.CanAutoPlaceAtPlanet && Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_AutoPlaceUnitsAtPlanet] && Game.Instance.LocalCurrentPlanetNonSim != null) {
                        List<ForegroundObject> metalExtractors = null;
                        List<OtherObject> energyCapsules = null;

                        switch ( unitData.Immutable.Type ) {
                            case ForegroundObjectType.MetalHarvester:
                            case ForegroundObjectType.MetalHarvesterII:
                            case ForegroundObjectType.MetalHarvesterIII:
                                energyCapsules = Game.Instance.LocalCurrentPlanetNonSim.FgEnergyCapsules;
                                break;
                            case ForegroundObjectType.HarvesterExoShield:
                                metalExtractors = Game.Instance.LocalCurrentPlanetNonSim.FgHarvesters;
                                break;
                        }
                        if ( metalExtractors != null ) {
                            foreach ( ForegroundObject position in metalExtractors ) {
                                GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                                command.Fill(
                                    -1,//next FG number
                                    Game.Instance.selectedObjs.Count > 0 ? Game.Instance.selectedObjs[0].FGObjectNumber : -1,//Builder Number
                                    (int)unitData.Immutable.Type,//Fg Type
                                    Game.Instance.relatedPlayer,//Player number
                                    Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber,//planet number
                                    position.LocationCenter.X, position.LocationCenter.Y,
                                    1, 0 );
                                Game.Instance.RequestGameCommand( command );
                            }
                        }
                        if ( energyCapsules != null ) { 
                            foreach ( OtherObject position in energyCapsules ) {
                                GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
                                command.Fill(
                                    -1,//next FG number
                                    Game.Instance.selectedObjs.Count > 0 ? Game.Instance.selectedObjs[0].FGObjectNumber : -1,//Builder Number
                                    (int)unitData.Immutable.Type,//Fg Type
                                    Game.Instance.relatedPlayer,//Player number
                                    Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber,//planet number
                                    position.LocationCenter.X, position.LocationCenter.Y,
                                    1, 0 );
                                Game.Instance.RequestGameCommand( command );
                            }
                        }

                    }
                    else {
                        // Otherwise the player places the unit by hand.
                        Game.Instance.BeginPlacementOfSelfBuildingUnit(unitData);
                    }
                }
                else {
                    // Build5 takes priority over Build10. A right click negates the count, so a
                    // right click with Build10 held removes 10.
                    int Multiplier = Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? 10 : 1;
                    if ( IsLeftClick == false )
                        Multiplier *= -1;

                    bool foundMatch = false;
                    // Each selected object that is owned by the local player, has a build queue,
                    // has the tech for this design and has a buy category or subcategory listing
                    // this unit gets its own AdjustBuyQueue command.
                    foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                        ForegroundObject FgObj = selObj;
                        if ( FgObj.UnitData.Immutable.BuyCategories == null || FgObj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                            continue;
                        }
                        if ( !FgObj.UnitData.Immutable.HasBuildQueue ) {
                            continue;
                        }
                        foundMatch = false;
                        if ( !FgObj.UnitData.Player.GetHasTechForShipDesign( unitData, TemplateIndex ) ) {
                            continue;
                        }
                        // The unit counts as buildable here if one of the object's categories
                        // lists it directly, or through that category's SubCategoryBuys when that
                        // array has been filled. A null array is not searched.
                        foreach ( BuyCategory CategoryType in FgObj.UnitData.Immutable.BuyCategories ) {
                            BuyCategory buyTech = CategoryType;
                            Buy BuyForFgType = DatabaseContent.BuyCategories[(int)buyTech];
                            if ( BuyForFgType.SubTypes.Contains( unitData.Immutable.Type ) ) {
                                foundMatch = true;
                                break;
                            }
                            else if ( BuyForFgType.SubCategoryBuys != null ) {
                                foreach ( Buy item in BuyForFgType.SubCategoryBuys ) {
                                    Buy SubBuy = item;
                                    if ( SubBuy.SubTypes.Contains( unitData.Immutable.Type ) ) {
                                        foundMatch = true;
                                        break;
                                    }
                                }
                                if ( foundMatch ) {
                                    break;
                                }
                            }
                        }
                        if ( !foundMatch ) {
                            continue;
                        }
                        // The arguments are the object number, the unit type, the count change, 0,
                        // the template index and 0.
                        GameCommand command = GameCommand.Create( GameCommandType.AdjustBuyQueue, false );
                        command.Fill(
                            FgObj.FGObjectNumber,
                            (int)unitData.Immutable.Type,
                            Multiplier,
                            0,
                            TemplateIndex,
                            0 );
                        Game.Instance.RequestGameCommand( command );
                    }
                }
                break;
            case GameButtonType.BuyTypeCategory:
                if ( IsLeftClick == false )
                    return;
                if ( this.Tag == null || !( this.Tag is Buy ) )
                    return;
                Buy CategoryBuy = (Buy)this.Tag;
                // On a highlighted hero modules tab, a further click opens ship design. Any other
                // click makes this tab its group's chosen category and requests a new frame with
                // the selection marked as changed.
                if ( CategoryBuy.Group == "Hero" && CategoryBuy.Type.ToString().Contains( "Modules" ) && !Game.Instance.GameSettings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton && this.IsHighlighted ) {
                    Game.Instance.TryToOpenShipDesignForSelection();
                }
                else
                {
                    Game.Instance.LastBuyGroupCategories[CategoryBuy.Group] = CategoryBuy.Type;
                    Game.Instance.SelectedChangedNonSim = true;
                    Game.IsThereAnyReasonToDrawAFrameRightNow = true;
                }
                break;
            case GameButtonType.BuyTypeOmni:
                if ( IsLeftClick == false )
                    return;
                if ( this.Tag == null || !( this.Tag is Buy ) )
                    return;
                CategoryBuy = (Buy)this.Tag;
                // Choosing the omni tab works like choosing a category tab, without the hero
                // module case.
                Game.Instance.LastBuyGroupCategories[CategoryBuy.Group] = CategoryBuy.Type;
                Game.Instance.SelectedChangedNonSim = true;
                Game.IsThereAnyReasonToDrawAFrameRightNow = true;
                break;
            case GameButtonType.BuyQueueType:
                if ( IsLeftClick == false )
                    return;//Loop

                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                ForegroundObject fgoBuy = (ForegroundObject)this.Tag;
                foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                    ForegroundObject GameSelObj = selObj;
                    if ( GameSelObj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                        continue;
                    // The new state is the inverse of the tagged builder's state and is sent to
                    // every owned selected object, so a mixed selection ends up either all looping
                    // or all not looping.
                    GameCommand command = GameCommand.Create( GameCommandType.SetBuyQueueLooping, false );
                    command.Fill(
                        GameSelObj.FGObjectNumber,
                        fgoBuy.IsBuyQueueLooping ? 0 : 1 );
                    Game.Instance.RequestGameCommand( command );
                }
                break;
            case GameButtonType.BuyQueuePlayPause:
                if ( IsLeftClick == false )
                    return;//Play

                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                fgoBuy = (ForegroundObject)this.Tag;
                foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                    ForegroundObject GameSelObj = selObj;
                    if ( GameSelObj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                        continue;
                    // Same pattern, applied to the queue's on/off state.
                    GameCommand command = GameCommand.Create( GameCommandType.SetBuyQueueEnabled, false );
                    command.Fill(
                        GameSelObj.FGObjectNumber,
                        fgoBuy.IsBuyQueueEnabled ? 0 : 1 );
                    Game.Instance.RequestGameCommand( command );
                }
                break;
            case GameButtonType.ProductionPlayPause:
                if ( IsLeftClick == false )
                    return;//Play

                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                fgoBuy = (ForegroundObject)this.Tag;
                foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                    ForegroundObject GameSelObj = selObj;
                    // Production pause skips objects that can't pause, and other players' objects.
                    if ( !GameSelObj.GetEffectiveCanPause() || GameSelObj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                        continue;
                    }
                    // Sends the same command as BuyQueuePlayPause, only to the objects that pass
                    // the filter above.
                    GameCommand command = GameCommand.Create( GameCommandType.SetBuyQueueEnabled, false );
                    command.Fill(
                        GameSelObj.FGObjectNumber,
                        fgoBuy.IsBuyQueueEnabled ? 0 : 1 );
                    Game.Instance.RequestGameCommand( command );
                }
                break;
            case GameButtonType.BuyQueueReset:
                if ( IsLeftClick == false )
                    return;//Reset
                foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                    ForegroundObject GameSelObj = selObj;
                    // Self-building objects are left alone; every other owned selected object has
                    // its queue cleared.
                    if (!GameSelObj.IsSelfBuilding && GameSelObj.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ))
                    {
                        GameCommand command = GameCommand.Create( GameCommandType.ClearBuyQueue, false );
                        command.Fill(
                            GameSelObj.FGObjectNumber );
                        Game.Instance.RequestGameCommand( command );
                    }
                }
                break;
            case GameButtonType.BuyQueueItemDisplay:
                if ( this.Tag == null || !( this.Tag is BuyQueueItem ) )
                    return;
                // A queue item click works like a BuyType click on the same unit and template,
                // with one extra mode below.
                BuyQueueItem Item = (BuyQueueItem)this.Tag;
                ForegroundObjectType TypeToBuild = Item.TypeToBuild;
                TemplateIndex = -1;
                if ( this.SecondaryTag != null && this.SecondaryTag is int )
                    TemplateIndex = (int)this.SecondaryTag;

                foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                    ForegroundObject FgObj = selObj;
                    if ( FgObj.UnitData.Immutable.BuyCategories == null || FgObj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                        continue;
                    }
                    if ( !FgObj.UnitData.Immutable.HasBuildQueue ) {
                        continue;
                    }
                    bool foundMatch = false;
                    foreach ( BuyCategory CategoryType in FgObj.UnitData.Immutable.BuyCategories ) {
                        BuyCategory buyTech = CategoryType;
                        Buy BuyForFgType = DatabaseContent.BuyCategories[(int)buyTech];
                        if ( BuyForFgType.SubTypes.Contains( TypeToBuild ) ) {
                            foundMatch = true;
                            break;
                        }
                        else if ( BuyForFgType.SubCategoryBuys != null ) {
                            foreach ( Buy item in BuyForFgType.SubCategoryBuys ) {
                                Buy SubBuy = item;
                                if ( SubBuy.SubTypes.Contains( TypeToBuild ) ) {
                                    foundMatch = true;
                                    break;
                                }
                            }
                            if ( foundMatch ) {
                                break;
                            }
                        }
                    }
                    if ( !foundMatch ) {
                        continue;
                    }
                    // With SetDirectlyToMax held, the command sends a count change of 0 and puts
                    // +1 for a left click or -1 for a right click in the fourth argument instead
                    // of a step.
                    if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.SetDirectlyToMax] ) {
                        GameCommand command = GameCommand.Create( GameCommandType.AdjustBuyQueue, false );
                        command.Fill(
                            FgObj.FGObjectNumber,
                            (int)TypeToBuild,
                            0,
                            IsLeftClick ? 1 : -1,
                            TemplateIndex,
                            0 );
                        Game.Instance.RequestGameCommand( command );
                    }
                    else {
                        // Build10 here gives OmniColumns, which is 10, the same step as in the
                        // BuyType click.
                        int Multiplier = Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build5] ? 5 : Game.Instance.ActiveKeyBinds[(int)KeyBind.BuildModifier_Build10] ? OmniColumns : 1;
                        if ( IsLeftClick == false )
                            Multiplier *= -1;
                        GameCommand command = GameCommand.Create( GameCommandType.AdjustBuyQueue, false );
                        command.Fill(
                            FgObj.FGObjectNumber,
                            (int)TypeToBuild,
                            Multiplier,
                            0,
                            TemplateIndex,
                            0 );
                        Game.Instance.RequestGameCommand( command );
                    }
                }
                break;
            case GameButtonType.TechType:
                if ( IsLeftClick == false )
                    return;
                if ( this.Tag == null || !( this.Tag is TechType ) )
                    return;

                GameCommand command2 = GameCommand.Create( GameCommandType.ResearchTech, false );
                // A hacked design is unlocked on the planet shown, so that planet goes along.
                if ( ParentButton != null && ParentButton.Tag is TechType && (TechType)ParentButton.Tag == TechType.CategoryUnlockShipDesignHackedBonusTypes )
                    command2.Fill( (int)this.Tag, Game.Instance.relatedPlayer, Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber );
                else
                    command2.Fill(
                        (int)this.Tag, Game.Instance.relatedPlayer );
                Game.Instance.RequestGameCommand( command2 );
                break;
            case GameButtonType.TechTypeCategory:
                if ( IsLeftClick == false )
                    return;
                if ( this.Tag == null || !( this.Tag is TechType ) )
                    return;
                // Only groups 1 and 2 store a choice; for other groups the click only requests a
                // frame.
                Tech CategoryTech = DatabaseContent.TechPrototypes[(int)(TechType)this.Tag];
                if ( (int)CategoryTech.Group > 0 && (int)CategoryTech.Group < 3 )
                    Game.Instance.LastTechGroupCategories[(int)CategoryTech.Group] = CategoryTech.Type;
                Game.Instance.SelectedChangedNonSim = true;
                Game.IsThereAnyReasonToDrawAFrameRightNow = true;
                break;
            case GameButtonType.Give:
                if ( IsLeftClick == false )
                    return;

                // Lists each eligible player with how many of the selected ships could be given to
                // them. foundMatchCount counts the selected objects that do not already belong to
                // that player, and shipsGiven counts those that pass the checks.
                Game.Instance.PopupListbox.StartAddingItems(Language.GiveShipsA, false, this );
                int foundMatchCount = 0;
                int shipsGiven = 0;

                Dictionary<ForegroundObjectType, int> shipCapRemainingUsedSoFarToReduce = new Dictionary<ForegroundObjectType, int>();
                foreach ( Player givePlayer in Game.Instance.players ) {
                    Player SubPlayer = givePlayer;
                    if ( !SubPlayer.GetMayBeGivenResourcesOrShips() )
                        continue;
                    // A receiver must be on the local player's team unless the local player is
                    // omnipotent.
                    if ( !Player.AreSameTeam( SubPlayer.Number, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                        && !Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).IsOmnipotent ) {
                        continue;
                    }
                    shipsGiven = 0;
                    foundMatchCount = 0;
                    shipCapRemainingUsedSoFarToReduce.Clear();
                    foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                        ForegroundObject FgObj = selObj;
                        if ( FgObj.UnitData.PlayerNumber == SubPlayer.Number )
                            continue;//Cannot give to self
                        foundMatchCount++;
                        // An omnipotent receiver accepts every ship. Other receivers need the
                        // ship's tech, its bonus type unless the ship is a mercenary, CanGive, and
                        // room under the ship cap.
                        if ( !SubPlayer.IsOmnipotent ) {
                            if ( !SubPlayer.GetHasTechForShip( FgObj ) ) {
                                continue;
                            }
                            if ( DatabaseContent.BonusShipTypeDictionary[(int)FgObj.UnitData.Immutable.ShipType] && !SubPlayer.GetCanUseBonusType( FgObj.UnitData.Immutable.ShipType ) 
                                && !FgObj.UnitData.Immutable.IsMercenaryShip ) {
                                continue;
                            }
                            if ( !FgObj.UnitData.Immutable.CanGive ) {
                                continue;
                            }
                            // The ship cap is spent as ships are counted. With 2 remaining, three
                            // ships of one type give 1, 0 and -1, so the third is not counted. The
                            // dictionary is cleared for each receiver.
                            if ( shipCapRemainingUsedSoFarToReduce.ContainsKey( FgObj.UnitData.Immutable.Type ) ) {
                                shipCapRemainingUsedSoFarToReduce[FgObj.UnitData.Immutable.Type]--;
                            }
                            else
                                shipCapRemainingUsedSoFarToReduce[FgObj.UnitData.Immutable.Type] = SubPlayer.UnitTypes[(int)FgObj.UnitData.Immutable.Type].GetShipCapRemaining( FgObj.CurrentPlanet ) - 1;
                            if ( shipCapRemainingUsedSoFarToReduce[FgObj.UnitData.Immutable.Type] < 0 ) {
                                continue;
                            }
                        }
                        shipsGiven++;
                    }
                    GameListbox listbox2 = Game.Instance.PopupListbox;
                    ListboxItemType itemType = ListboxItemType.GiftShips;
                    Player gameObject = SubPlayer;
                    string text = SubPlayer.Name;
                    string text2;
                    // The count suffix appears only when at least one selected ship belongs to
                    // someone other than that receiver.
                    if ( foundMatchCount > 0 ) {
                        text2 = " (" + Language.Current.GetValue( "CanGift" ) + shipsGiven + " / " + foundMatchCount + ")";
                    }
                    else
                        text2 = "";
                    listbox2.AddItem( new GameListboxItem( itemType, gameObject, text + text2 ) );
                }

                // The popup is anchored 8 above the top-left of the window that shows this
                // button's category, or 8 above the viewport bottom at x 0 when no such window
                // exists.
                GameButtonWindow window = this.GetGameButtonWindow();
                ZenmevelPoint point;
                if ( window != null )
                    point = ZenmevelPoint.Create( Mathf.RoundToInt(window.Bounds.x), Mathf.RoundToInt(window.Bounds.y)- 8 );
                else
                    point = ZenmevelPoint.Create( 0, Game.Instance.ViewportBaseHeight - 8);
                Game.Instance.PopupListbox.EndAddingItems( point, true );
                break;
            case GameButtonType.Unload:
                // A left click, or any non-player click, unloads every owned selected transport
                // that has cargo. A player's right click opens the unload context menu instead.
                if ( IsLeftClick == true || IsPlayerClick == false ) {
                    foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                        ForegroundObject FgObj = selObj;
                        if ( FgObj.TransportObjects != null && FgObj.TransportObjects.Count > 0 && FgObj.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                            command2 = GameCommand.Create( GameCommandType.UnloadTransport, false );
                            command2.Fill(
                                FgObj.FGObjectNumber );
                            Game.Instance.RequestGameCommand( command2 );
                        }
                    }
                }
                else {
                    // The context menu opens at x 5, level with the top of the global button
                    // window.
                    ContextMenuWindow.Instance.Show( 5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), SpecialUnloadContextMenuItemSet.Instance, true );
                }
                break;
            case GameButtonType.OpenStatsWindow:
                // The window is drawn from the next GUI frame; nothing else changes here.
                InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                break;
            case GameButtonType.OpenPerPlayerControlsWindow:
                PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                break;
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                // In planet view without a forced minimap, the map context menu is shown unless it
                // already is. Otherwise the galaxy view is left, if it is showing, and the forced
                // minimap flag is dropped.
                if ( !Game.Instance.ShowGalaxyView && !MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen ) {//If we are not showing the galaxy view, show the context menu to do stuff
                    if ( !ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame || ContextMenuWindow.Instance.Menu != MapButtonContextMenuItemSet.Instance ) {
                        ContextMenuWindow.Instance.Show( 5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), MapButtonContextMenuItemSet.Instance, true );
                    }
                }
                else {
                    if ( Game.Instance.ShowGalaxyView )
                        Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                    MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
                }
                break;
            // Each fleet list button opens a popup summary of the local player's list. Only
            // LowPower builds the low power variant.
            case GameButtonType.ShipColony:
                Player GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.ColonyShips, Language.ShipColony, false );
                break;
            case GameButtonType.ShipCommand:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.CommandStations, Language.ShipCommand, false );
                break;
            case GameButtonType.ShipEngineer:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.Engineers, Language.ShipEngineer, false );
                break;
            case GameButtonType.ShipMobileBuilder:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.MobileBuilders, Language.ShipMobileBuilder, false );
                break;
            case GameButtonType.ShipScience:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.ScienceLabs, Language.ShipScience, false );
                break;
            case GameButtonType.ShipSpaceDock:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.SpaceDocks, Language.ShipSpaceDock, false );
                break;
            case GameButtonType.Reactors:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.HumanReactors, Language.Reactors, false );
                break;
            case GameButtonType.LowPower:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.HumanLowPower, Language.LowPower, true );
                break;
            case GameButtonType.ConstructorQueue:
                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                ForegroundObject fgo = (ForegroundObject)this.Tag;

                // A left click selects only this object; a right click deselects it.
                if ( IsLeftClick ) {
                    foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                        ForegroundObject FgObj = selObj;
                        FgObj.IsSelectedNonSim = false;
                    }
                    fgo.IsSelectedNonSim = true;
                }
                else
                    fgo.IsSelectedNonSim = false;
                break;
            case GameButtonType.ShipScouts:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.PopulateListboxForParentShipList( GameLocalPlayer.ScoutsAndMissiles, Language.ShipScouts, false );
                break;
        }

        // Reached only by cases that end with break, not by the early returns.
        if ( ClickSound != "" )
            Game.Instance.PlaySound( ClickSound, SoundType.Interface );
	}

    /// <summary>
    /// Opens a summary popup for a list of ships; doing so again while a popup with the same title
    /// is showing clears it instead. Ships count only if they are alive and on a planet, or carried
    /// by a transport that is on one. Ships with an enabled queue are grouped by unit type;
    /// disabled ones count as low power and are grouped by type only for the low power list.
    /// </summary>
    private void PopulateListboxForParentShipList( List<ForegroundObject> Ships, string Title, bool IsForLowPowerList ) {
        if ( Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title ) {
            Game.Instance.PopupListbox.ClearItems();
            return;
        }
        int numberNice = 0;
        int notInQueueForThisTypeCount = 0;
        int inQueueForThisTypeCount = 0;
        // The scratch collections are static and shared with ShowHoverForShipList, so they are
        // cleared before each use and hold only this call's data.
        PopulateListboxForParentShipList_UnitTypeCounts.Clear();
        PopulateListboxForParentShipList_UnitTypes.Clear();
        foreach ( ForegroundObject ship in Ships ) {
            if ( ship.CurrentPlanet == null && ( ship.TransportingObject == null || ship.TransportingObject.CurrentPlanet == null ) || ship.Health <= 0 )
                continue;
            numberNice++;
            if ( ship.IsBuyQueueEnabled ) {
                inQueueForThisTypeCount++;
                if ( !PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey( ship.UnitData ) ) {
                    PopulateListboxForParentShipList_UnitTypeCounts.Add( ship.UnitData, 1 );
                    PopulateListboxForParentShipList_UnitTypes.Add( ship.UnitData );
                }
                else {
                    ForegroundUnitType temp;
                    PopulateListboxForParentShipList_UnitTypeCounts[ temp = ship.UnitData] = PopulateListboxForParentShipList_UnitTypeCounts[temp] + 1;
                }
            }
            else {
                notInQueueForThisTypeCount++;
                if ( IsForLowPowerList ) {
                    if ( !PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey( ship.UnitData ) ) {
                        PopulateListboxForParentShipList_UnitTypeCounts.Add( ship.UnitData, 1 );
                        PopulateListboxForParentShipList_UnitTypes.Add( ship.UnitData );
                    }
                    else {
                        ForegroundUnitType temp;
                        PopulateListboxForParentShipList_UnitTypeCounts[temp = ship.UnitData] = PopulateListboxForParentShipList_UnitTypeCounts[temp] + 1;
                    }
                }
            }
        }
        // Types are sorted by ship type, then by level, then by short name.
        PopulateListboxForParentShipList_UnitTypes.Sort( delegate( ForegroundUnitType LeftItem, ForegroundUnitType RightItem ) {
            if ( LeftItem.Immutable.ShipType != RightItem.Immutable.ShipType )
                return ( (Enum)LeftItem.Immutable.ShipType ).CompareTo(RightItem.Immutable.ShipType);
            if ( LeftItem.Immutable.ShipLevel != RightItem.Immutable.ShipLevel )
                return LeftItem.Immutable.ShipLevel.CompareTo( RightItem.Immutable.ShipLevel );
            return ( LeftItem.Immutable.ShortName.CompareTo( RightItem.Immutable.ShortName ) );
        });
        Game.Instance.PopupListbox.StartAddingItems(Title, this);
        string text = Language.BAll + " (" + numberNice + ")";
        // The All entry lists every counted ship. Each delegate captures Ships and Title, clears
        // the popup, and then fills it with the chosen subset.
        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate( delegate() {
            Game.Instance.PopupListbox.ClearItems();
            this.PopulateListboxForShipList( Ships, Title, null, true, true );
        } ), text));
        foreach ( ForegroundUnitType PopulateListboxForParentShipList_UnitType in PopulateListboxForParentShipList_UnitTypes ) {
            ForegroundUnitType unitType = PopulateListboxForParentShipList_UnitType;
            text = unitType.Immutable.ShortName + " (" + PopulateListboxForParentShipList_UnitTypeCounts[unitType] + ")";
            // In normal lists, a per-type entry shows only that type's ships with an enabled
            // queue; in the low power list, only the disabled ones.
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate( delegate() {
                Game.Instance.PopupListbox.ClearItems();
                this.PopulateListboxForShipList( Ships, Title, unitType, IsForLowPowerList, !IsForLowPowerList);
            } ), text));
        }
        // Normal lists add two filters by queue state: low power shows ships with a disabled
        // queue, and non-low-power shows those with an enabled one. If 4 of 10 counted ships are
        // disabled, the counts shown are 4 and 6.
        if ( !IsForLowPowerList ) {
            text = Language.ParentShipListLowPower + " (" + notInQueueForThisTypeCount + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate( delegate() {
                Game.Instance.PopupListbox.ClearItems();
                this.PopulateListboxForShipList( Ships, Title, null, true, false );
            } ), text));
            text = Language.ParentShipListNonLowPower + " (" + inQueueForThisTypeCount + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, new ZenmevelProcedureDelegate( delegate() {
                Game.Instance.PopupListbox.ClearItems();
                this.PopulateListboxForShipList( Ships, Title, null, false, true );
            } ), text));
        }
        GameButtonWindow window = this.GetGameButtonWindow();
        ZenmevelPoint point;
        if ( window != null )
            point = ZenmevelPoint.Create( Mathf.RoundToInt( window.Bounds.x ), Mathf.RoundToInt( window.Bounds.y ) - 8 );
        else
            point = ZenmevelPoint.Create( 0, Game.Instance.ViewportBaseHeight - 8 );
        Game.Instance.PopupListbox.EndAddingItems( point, true );
        return;
    }

    /// <summary>
    /// Lists ships one per line, numbered from 1 in list order over the ships that pass the
    /// filters. A null UnitType accepts every type; the two flags admit ships with a disabled queue
    /// and with an enabled queue respectively.
    /// </summary>
    private void PopulateListboxForShipList( List<ForegroundObject> Ships, string Title, ForegroundUnitType UnitType, bool AllowLowPower, bool AllowNonLowPower ) {
        if ( Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title ) {
            Game.Instance.PopupListbox.ClearItems();
            return;
        }
        int ShipNumber = 1;
        Game.Instance.PopupListbox.StartAddingItems(Title, this);
        string AddendumString = "";
        foreach ( ForegroundObject ship in Ships ) {
            if ( ship.CurrentPlanet == null && ( ship.TransportingObject == null || ship.TransportingObject.CurrentPlanet == null ) || ship.Health <= 0 )
                continue;
            if ( UnitType != null && ship.UnitData != UnitType ) {
                continue;
            }
            if ( !AllowLowPower && !ship.IsBuyQueueEnabled ) {
                continue;
            }
            else if (!AllowNonLowPower && ship.IsBuyQueueEnabled) {
                continue;
            }
            
            AddendumString = GetShipAddendumString( ship );
            // Each line names the ship's planet, or its transport's planet when the ship is
            // carried, then the type name, then the status from GetShipAddendumString after a
            // dash.
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GotoShip, ship, this, "#" + ShipNumber + ":     "
                + ( ship.CurrentPlanet == null ? ( ship.TransportingObject != null && ship.TransportingObject.CurrentPlanet != null ? ship.TransportingObject.CurrentPlanet.Name : "" ) : ship.CurrentPlanet.Name )
                + "    " + ship.UnitData.Immutable.TypeName + ( AddendumString != "" ? " - " + AddendumString : "" ) ));
            ShipNumber++;
        }
        GameButtonWindow window = this.GetGameButtonWindow();
        ZenmevelPoint point;
        if ( window != null )
            point = ZenmevelPoint.Create( Mathf.RoundToInt( window.Bounds.x ), Mathf.RoundToInt( window.Bounds.y ) - 8 );
        else
            point = ZenmevelPoint.Create( 0, Game.Instance.ViewportBaseHeight - 8 );
        Game.Instance.PopupListbox.EndAddingItems( point, true );
        return;
    }

    /// <summary>
    /// Builds a short status for a list line. Self-building and transported ships return at once.
    /// Otherwise each later rule overwrites the earlier text, so the order below sets the priority,
    /// and a disabled queue or poor energy efficiency has the last word.
    /// </summary>
    private string GetShipAddendumString( ForegroundObject obj ) {
        string addendumString = "";

        if ( obj.IsSelfBuilding ) {
            addendumString = Language.IsSelfBuilding;
            return addendumString;
        }
        if ( obj.TransportingObject != null ) {
            addendumString = Language.ShipTransported;
            return addendumString;
        }

        switch ( obj.UnitData.Immutable.Type ) {
            case ForegroundObjectType.TransportShip:
            case ForegroundObjectType.TransportShipII:
                // Transports show cargo over capacity, for example (3 / 8); a null cargo list
                // counts as 0.
                addendumString = "(" + ( obj.TransportObjects == null ? 0 : obj.TransportObjects.Count ) + " / " + obj.UnitData.Immutable.TransportCapacity + ")";
                break;
            case ForegroundObjectType.ScienceLab:
            case ForegroundObjectType.AdvancedResearchStation:
            case ForegroundObjectType.ScienceLabII:
            case ForegroundObjectType.SpireArchive:
                // Labs report knowledge only on a planet where they may gather: as a knowledge
                // hacker, where there is no command station, or where the station belongs to their
                // team.
                if ( obj.CurrentPlanet != null && ( obj.UnitData.Immutable.HackerType == HackerType.KnowledgeHacker || obj.CurrentPlanet.OrbitalCommandStation == null || Player.AreSameTeam( obj.UnitData.PlayerNumber, obj.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber ) ) ) {
                    // A lab that has gathered its maximum from this planet shows as exhausted.
                    // Otherwise it shows the amount gathered there in #,##0 form, so 12345 appears
                    // as 12,345 and nothing gathered appears as 0.
                    if ( obj.UnitData.Immutable.BaseKnowledgeProduction > 0 && !obj.IsSelfBuilding && obj.CurrentPlanet != null && obj.UnitData.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber] >= obj.GetEffectiveMaxKnowledgeCanGather() )
                        addendumString = Language.LabExhausted;
                    else if ( obj.CurrentPlanet != null ) {
                        string GatheredKnowledge = "0";
                        if ( obj.UnitData.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber] > 0 )
                            GatheredKnowledge = obj.UnitData.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber].ToString( "#,##0" );
                        addendumString = GatheredKnowledge;
                    }
                }
                break;
            case ForegroundObjectType.EngineerDrone:
            case ForegroundObjectType.EngineerDroneII:
            case ForegroundObjectType.EngineerDroneIII:
            case ForegroundObjectType.ExperimentalEngineer:
                // Engineers show repairing when the assisted object is damaged, and accelerating a
                // queue when the player set them on a builder; otherwise they show moving or idle.
                // Free roaming or attack move is appended after a slash, as in idle/free roaming.
                if ( obj.ObjectToAssist != null ) {
                    if ( obj.ObjectToAssist.Health < obj.ObjectToAssist.UnitData.MaxHealth )
                        addendumString = Language.EngRepairing;
                    else if ( obj.ObjectToAssistSetByPlayer && obj.ObjectToAssist.UnitData.Immutable.BuyCategories.Length > 0 && obj.ObjectToAssist.UnitData.Immutable.HasBuildQueue )
                        addendumString = Language.EngAccelingQ;
                }
                else if ( !Mat.IsPointEmpty( obj.DestinationPoint ) )
                    addendumString = Language.EngMoving;
                else
                    addendumString = Language.EngIdle;

                if ( obj.IsFreeRoaming ) {
                    if ( addendumString != "" )
                        addendumString += "/";
                    addendumString += Language.EngFRD;
                }
                else if ( obj.IsAttackMoving ) {
                    if ( addendumString != "" )
                        addendumString += "/";
                    addendumString += Language.EngAMove;
                }

                break;
        }

        // Command stations show their health percent, so 750 of 1000 shows 75%, followed by the
        // dangerous AI ship count when there is one. This replaces anything set above.
        if ( obj.UnitData.Immutable.ShipType == ShipType.Command_Station || obj.UnitData.Immutable.ShipType == ShipType.Command_Station_Core ) {
            if ( obj.CurrentPlanet != null ) {
                addendumString = ( ( (float)obj.Health / (float)obj.UnitData.MaxHealth ) * 100.0 ).ToString( "##0" ) + "%";
                long GhostShipCount = obj.CurrentPlanet.GetDangerousAIShipCount( false );
                if ( GhostShipCount > 0 ) {
                    addendumString = addendumString + " **** " + GhostShipCount + Language.Command_Station;
                }
            }
        }
        else if ( obj.UnitData.Immutable.IsScout && obj.UnitData.MoveSpeed > 0 ) {
            // Moving scouts show idle when they have no commands, or the target planet when their
            // last command is a wormhole move. Any other command keeps the earlier text.
            if ( obj.CurrentCommands == null || obj.CurrentCommands.Count <= 0 )
                addendumString = Language.EngIdle;
            else {
                UnitCommand command = obj.CurrentCommands[obj.CurrentCommands.Count - 1];
                if ( command.Type == UnitCommandType.Wormhole && command.TargetPlanet != null )
                    addendumString = Language.ScoutDest + command.TargetPlanet.Name;
            }
        }

        // Builders show their queue state instead: empty, looping or building, with the metal
        // drain per second appended while they are gathering.
        if ( obj.UnitData.Immutable.HasBuildQueue && obj.UnitData.Immutable.BuyCategories.Length > 0 ) {//Has a sub system
            if ( obj.BuyQueue == null || obj.BuyQueue.Count == 0 )
                addendumString = Language.BuildQEmpty;
            else if ( obj.BuyQueue != null && obj.BuyQueue.Count > 0 ) {
                if ( obj.IsBuyQueueEnabled ) {
                    if ( obj.IsBuyQueueLooping )
                        addendumString = Language.BuildQLoop;
                    else
                        addendumString = Language.BuildQBuild;
                    if ( obj.PerSecondMetalGathered > 0 ) {
                        addendumString += " (";
                        if ( obj.PerSecondMetalGathered > 0 ) {
                            addendumString += "-" + obj.PerSecondMetalGathered.IntValue + Language.PerSecond + " " + Language.Abbrev_metal;
                        }
                        addendumString += ")";
                    }
                }
            }
        }

        // These two rules override everything above. Poor efficiency means the unit last produced
        // less energy than its rated production.
        if ( !obj.IsBuyQueueEnabled )
            addendumString = Language.PausedShips;
        else if ( obj.LastEnergyProduced > 0 && obj.UnitData.EnergyProduction > obj.LastEnergyProduced )
            addendumString = Language.PoorEfficiency;
        return addendumString;

    }

    /// <summary>
    /// Tooltip counterpart of PopulateListboxForParentShipList. It does the same counting and
    /// sorting but writes lines into the next tooltip instead of a popup.
    /// </summary>
    private void ShowHoverForShipList( List<ForegroundObject> Ships, string Title, bool IsForLowPowerList ) {
        int numberNice = 0;
        int notInQueueForThisTypeCount = 0;
        int inQueueForThisTypeCount = 0;
        PopulateListboxForParentShipList_UnitTypeCounts.Clear();
        PopulateListboxForParentShipList_UnitTypes.Clear();
        foreach ( ForegroundObject ship in Ships ) {
            if ( ship.CurrentPlanet == null && ( ship.TransportingObject == null || ship.TransportingObject.CurrentPlanet == null ) || ship.Health <= 0 )
                continue;
            numberNice++;
            if ( ship.IsBuyQueueEnabled ) {
                inQueueForThisTypeCount++;
                if ( !PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey( ship.UnitData ) ) {
                    PopulateListboxForParentShipList_UnitTypeCounts.Add( ship.UnitData, 1 );
                    PopulateListboxForParentShipList_UnitTypes.Add( ship.UnitData );
                }
                else {
                    ForegroundUnitType temp;
                    PopulateListboxForParentShipList_UnitTypeCounts[temp = ship.UnitData] = PopulateListboxForParentShipList_UnitTypeCounts[temp] + 1;
                }
            }
            else {
                notInQueueForThisTypeCount++;
                if ( IsForLowPowerList ) {
                    if ( !PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey( ship.UnitData ) ) {
                        PopulateListboxForParentShipList_UnitTypeCounts.Add( ship.UnitData, 1 );
                        PopulateListboxForParentShipList_UnitTypes.Add( ship.UnitData );
                    }
                    else {
                        ForegroundUnitType temp;
                        PopulateListboxForParentShipList_UnitTypeCounts[temp = ship.UnitData] = PopulateListboxForParentShipList_UnitTypeCounts[temp] + 1;
                    }
                }
            }
        }
        PopulateListboxForParentShipList_UnitTypes.Sort( delegate( ForegroundUnitType LeftItem, ForegroundUnitType RightItem ) {
            if ( LeftItem.Immutable.ShipType != RightItem.Immutable.ShipType )
                return ( (Enum)LeftItem.Immutable.ShipType ).CompareTo(RightItem.Immutable.ShipType);
            if ( LeftItem.Immutable.ShipLevel != RightItem.Immutable.ShipLevel )
                return LeftItem.Immutable.ShipLevel.CompareTo( RightItem.Immutable.ShipLevel );
            return ( LeftItem.Immutable.ShortName.CompareTo( RightItem.Immutable.ShortName ) );
        });
        StringBuilder builder = new StringBuilder();
        // Per-type lines are capped at 37 for normal lists and 39 for the low power list; with 50
        // types, a normal list shows its first 37 sorted types.
        int MaxCount = IsForLowPowerList ? 39 : 37;
        int addedLines = 0;
        // Lines with a zero count are left out, and an empty result shows the zero-count text.
        if ( numberNice > 0 ) {
            builder.Append(Language.BAll + " (" + numberNice + ")");
            addedLines++;
        }
        foreach ( ForegroundUnitType PopulateListboxForParentShipList_UnitType in PopulateListboxForParentShipList_UnitTypes ) {
            if ( builder.Length != 0 )
                builder.Append( "\n" );
            ForegroundUnitType unitType = PopulateListboxForParentShipList_UnitType;
            builder.Append(unitType.Immutable.ShortName + " (" + PopulateListboxForParentShipList_UnitTypeCounts[unitType] + ")");
            addedLines++;
            MaxCount--;
            if ( MaxCount <= 0 )
                break;
        }
        if ( !IsForLowPowerList ) {
            if ( notInQueueForThisTypeCount > 0 ) {
                if ( builder.Length != 0 )
                    builder.Append( "\n" );
                builder.Append(Language.ParentShipListLowPower + " (" + notInQueueForThisTypeCount + ")");
                addedLines++;
            }
            if ( inQueueForThisTypeCount > 0 ) {
                if ( builder.Length != 0 )
                    builder.Append( "\n" );
                builder.Append(Language.ParentShipListNonLowPower + " (" + inQueueForThisTypeCount + ")");
                addedLines++;
            }
        }
        if ( builder.Length == 0 )
            builder.Append( Language.ButtonCountsZero );
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( Title + "\n" + builder.ToString(), TooltipLinePriorityType.Normal );
    }

    /// <summary>
    /// Returns the first open button window whose category matches this button type's category, or
    /// null when the type has no entry or no window matches.
    /// </summary>
    public GameButtonWindow GetGameButtonWindow() {
        if ( GameButtonTypeData.Dictionary[(int)Type] == null )
            return null;
        GameButtonCategory SearchCategory = GameButtonTypeData.Dictionary[(int)Type].Category;
        GameButtonWindow window;
        for ( int i = 0; i < GameButtonWindow.Instances.Count; i++ ) {
            window = GameButtonWindow.Instances[i];
            if ( window.GameButtonCategory == SearchCategory )
                return window;
        }
        return null;
    }

    /// <summary>
    /// Hover handling, skipped while a popup list is visible or no planet is shown. Buy and tech
    /// buttons feed their detail windows; the other types add tooltip lines.
    /// </summary>
    public void HandleMouseover() {
        if ( Game.Instance.PopupListbox.IsVisible )
            return;
        if ( Game.Instance.LocalCurrentPlanetNonSim == null )
            return;

        switch ( type ) {
            case GameButtonType.BuyType:
                if ( this.Tag == null || !( this.Tag is ForegroundUnitType ) )
                    return;
                ForegroundUnitType unitData = (ForegroundUnitType)this.Tag;
                int TemplateIndex = -1;
                if ( this.SecondaryTag != null && this.SecondaryTag is int )
                    TemplateIndex = (int)this.SecondaryTag;

                BuyTypeDetailWindow.Instance.Show( unitData, false );
                BuyTypeDetailWindow.Instance.TemplateIndex = TemplateIndex;
                BuyTypeDetailWindow.Instance.IsForShipPlacement = false;
                BuyTypeDetailWindow.Instance.ParentButtonIsEnabled = IsEnabled;
                BuyTypeDetailWindow.Instance.AreAllButtonsDisabled = AreAllDisabled;
                break;
            case GameButtonType.BuyTypeCategory:
                if ( this.Tag == null || !( this.Tag is Buy ) )
                    return;
                Buy categoryBuy = (Buy)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( categoryBuy.Name + "\n" + categoryBuy.Description, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.BuyQueueType:
                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                ForegroundObject fgoBuy = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( fgoBuy.IsBuyQueueLooping ? Language.IsLooping : Language.IsNotLooping, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.BuyQueuePlayPause:
                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                fgoBuy = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( fgoBuy.IsBuyQueueEnabled ? Language.DockIsNotPaused : Language.DockIsPaused, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.ProductionPlayPause:
                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                fgoBuy = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( fgoBuy.IsBuyQueueEnabled ? Language.IsNotLowPower : Language.IsLowPower, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.BuyQueueReset:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.DockClear, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.BuyQueueItemDisplay:
                if ( this.Tag == null || !( this.Tag is BuyQueueItem ) )
                    return;
                BuyQueueItem Item = (BuyQueueItem)this.Tag;
                ForegroundObjectType TypeToBuild = Item.TypeToBuild;
                // Unlike the queue item's art, which comes from the prototype, the detail window
                // here uses the related player's copy of the unit type.
                ForegroundUnitType UnitData = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[(int)TypeToBuild];
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.QIncDec + "\n" + Language.QFrontBack, TooltipLinePriorityType.Normal );

                BuyTypeDetailWindow.Instance.Show( UnitData, false );
                BuyTypeDetailWindow.Instance.TemplateIndex = Item.TemplateIndex;
                BuyTypeDetailWindow.Instance.IsForShipPlacement = false;
                BuyTypeDetailWindow.Instance.ParentButtonIsEnabled = IsEnabled;
                BuyTypeDetailWindow.Instance.AreAllButtonsDisabled = AreAllDisabled;
                break;
            case GameButtonType.TechType:
                if ( this.Tag == null || !( this.Tag is TechType ) )
                    return;

                Player SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                Tech techItem = DatabaseContent.TechPrototypes[(int)(TechType)this.Tag];
                Tech techParentItem = null;
                if (this.ParentButton != null && this.ParentButton.Tag != null && this.ParentButton.Tag is TechType ) {
                    techParentItem = DatabaseContent.TechPrototypes[(int)(TechType)this.ParentButton.Tag];
                }
                // The tech's unit is shown. For a bonus ship type under a hacking category, it is
                // swapped for the first unit type in the table with that ship type and level 1 or
                // lower, and then replaced by the player's copy.
                UnitData = DatabaseContent.TechUnitTypes[(int)techItem.Type];

                if ( techParentItem != null && techParentItem.IsShipDesignHackingCategory && UnitData != null && DatabaseContent.BonusShipTypeDictionary[(int)UnitData.Immutable.ShipType] ) {
                    foreach ( var unitItem in DatabaseContent.UnitTypes ) {
                        if ( unitItem == null )
                            continue;
                        if ( unitItem.Immutable.ShipType != UnitData.Immutable.ShipType ) {
                            continue;
                        }
                        if ( unitItem.Immutable.ShipLevel > 1 ) {
                            continue;
                        }
                        UnitData = unitItem;
                        break;
                    }
                }

                UnitData = SelectedPlayer.UnitTypes[(int)UnitData.Immutable.Type];


                // Already unlocked matches the checked look set by the category: the tech itself
                // is unlocked, or the hacked bonus ship type is.
                bool isAlreadyUnlocked = SelectedPlayer.UnlockedTechTypes.Contains( techItem.Type ) || ( techParentItem != null && techParentItem.IsShipDesignHackingCategory && SelectedPlayer.UnlockedBonusShipTypes.Contains( DatabaseContent.TechShipTypes[(int)techItem.Type] ) );


                TechTypeDetailWindow.Instance.Item = UnitData;
                TechTypeDetailWindow.Instance.Tech = techItem;
                TechTypeDetailWindow.Instance.ParentButtonIsEnabled = IsEnabled;
                TechTypeDetailWindow.Instance.IsAlreadyUnlocked = isAlreadyUnlocked;
                TechTypeDetailWindow.Instance.IsShipDesignHack = false;
                if ( techParentItem != null )
                    TechTypeDetailWindow.Instance.IsShipDesignHack = techParentItem.IsShipDesignHackingCategory;
                break;
            case GameButtonType.TechTypeCategory:
                if ( this.Tag == null || !( this.Tag is TechType ) )
                    return;
                Tech CategoryTech = DatabaseContent.TechPrototypes[(int)(TechType)this.Tag];
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( CategoryTech.NameFull + "\n" + CategoryTech.CategoryDescription, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.Give:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.GiveShipsB, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.Unload:
                // One array per unit type among the cargo of the selected transports: [0] count,
                // [1] summed max health, [2] summed health, [3] average health percent. Two ships
                // at 500 and 1000 of 1000 give 1500 / 2000, shown as 75%.
                Dictionary<ForegroundObjectType, long[]> unitCounts = new Dictionary<ForegroundObjectType,long[]>();
                Player selPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                int unloadCount = 0;
                foreach ( ForegroundObject selObj in Game.Instance.selectedObjs ) {
                    ForegroundObject FgObj = selObj;
                    if ( FgObj.TransportObjects == null || FgObj.TransportObjects.Count == 0 )
                        continue;
                    foreach( ForegroundObject transportObj in FgObj.TransportObjects ) {
                        ForegroundObject temp = transportObj;
                        if ( !unitCounts.ContainsKey( temp.UnitData.Immutable.Type ) )
                            unitCounts[temp.UnitData.Immutable.Type] = new long[4];
                        long[] data = unitCounts[temp.UnitData.Immutable.Type];
                        data[0] = data[0] + 1;//0 amount
                        data[1] = data[1] + temp.UnitData.MaxHealth;//1 MaxMaxHealth
                        data[2] = data[2] + temp.Health;//2 CurrentHealth
                        unloadCount++;
                    }
                }
                List<String> unloadList = new List<String>();
                foreach ( KeyValuePair<ForegroundObjectType, long[]> kv in unitCounts ) {
                    kv.Value[3] = (int)Math.Round( ( (double)kv.Value[2] / (double)kv.Value[1] ) * 100.0 );//3 HealthAverage
                    unloadList.Add( selPlayer.UnitTypes[(int)kv.Key].Immutable.ShortName + "       x" + kv.Value[0] + "          " + kv.Value[3] + "%" );
                }
                // Lines sort as strings, so by short name first. At most 30 are shown, while the
                // header counts all cargo.
                unloadList.Sort();
                int maxLength = 30;
                int lineCount = 1;
                String textDisplay = "";
                foreach ( String unloadItem in unloadList ) {
                    if ( textDisplay != "" )
                        textDisplay += "\n";
                    textDisplay += unloadItem;
                    lineCount++;
                    if ( lineCount > maxLength )
                        break;
                }
                if ( lineCount > 1 )
                    lineCount--;
                if ( textDisplay == "" )
                    textDisplay = Language.NoSelectedShips;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.TransportUnload1 + unloadCount + Language.TransportUnload2 + "\n" + textDisplay, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.ConstructorQueue:
                if ( this.Tag == null || !( this.Tag is ForegroundObject ) )
                    return;
                ForegroundObject fgo = (ForegroundObject)this.Tag;
                String addendumString = "";
                int lineCount2 = 0;
                bool firstLine = true;
                if ( fgo.BuyQueue != null ) {
                    // The first queue item shows built/scheduled and the rest show scheduled only,
                    // for example Fighter (2/5) followed by Bomber (3). An empty or missing queue
                    // shows the empty text.
                    foreach ( BuyQueueItem item in fgo.BuyQueue ) {
                        BuyQueueItem FgObj = item;
                        if ( addendumString != "" )
                            addendumString += "\n";
                        addendumString = addendumString + DatabaseContent.FgPrototypes[(int)FgObj.TypeToBuild].UnitData.Immutable.ShortName + "     (" + ( firstLine ? FgObj.NumberBuilt + "/" + FgObj.NumberScheduled : FgObj.NumberScheduled.ToString() ) + ")";
                        firstLine = false;
                        lineCount2++;
                    }
                }
                if ( lineCount2 == 0 ) {
                    addendumString = Language.EmptyQ;
                    lineCount2 = 1;
                }
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( fgo.UnitData.Immutable.TypeName + Language.DockBuildQ + "\n" + addendumString, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.OpenStatsWindow:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.GameButton_OpenStatsWindow_Tooltip, TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.OpenPerPlayerControlsWindow:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "GameButton_OpenPerPlayerControlsWindow_Tooltip" ), TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "GameButton_SwitchBetweenGalaxyAndPlanetView_Tooltip" ), TooltipLinePriorityType.Normal );
                break;
            case GameButtonType.ShipColony:
                Player GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.ColonyShips, Language.ShipColony, false );
                break;
            case GameButtonType.ShipCommand:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.CommandStations, Language.ShipCommand, false );
                break;
            case GameButtonType.ShipEngineer:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.Engineers, Language.ShipEngineer, false );
                break;
            case GameButtonType.ShipMobileBuilder:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.MobileBuilders, Language.ShipMobileBuilder, false );
                break;
            case GameButtonType.ShipScience:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.ScienceLabs, Language.ShipScience, false );
                break;
            case GameButtonType.ShipSpaceDock:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.SpaceDocks, Language.ShipSpaceDock, false );
                break;
            case GameButtonType.Reactors:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.HumanReactors, Language.Reactors, false );
                break;
            case GameButtonType.LowPower:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.HumanLowPower, Language.LowPower, true );
                break;
            case GameButtonType.ShipScouts:
                GameLocalPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                this.ShowHoverForShipList( GameLocalPlayer.ScoutsAndMissiles, Language.ShipScouts, false );
                break;
        }
    }

    /// <summary>
    /// BuyTypeDetailWindow draws the buy type's text (in ship placement it shows the placed type by
    /// itself); this returns the top of that window's box, above which the caller draws its line.
    /// </summary>
    public int DrawBuyTypeText( ForegroundUnitType shopUnitType, UnityRenderer R, List<ForegroundObject> Selected, bool HighlightBackColorRed, bool IsShipPlacement, int TemplateIndex ) {
        // The parameters are not read; the result depends only on the detail window's current
        // bounds.
        return (int)BuyTypeDetailWindow.Instance.Bounds.yMin - AbstractZenmevelWindow.WINDOW_TOP_PADDING;
    }
    #endregion

    #region properties
    /// <summary>
    /// Omni menu scroll state shared by every button. MaxOmniIndex is filled on the first Scroll
    /// click.
    /// </summary>
    private static int OmniIndex = 0;
    private static int MaxOmniIndex = 0;

    private GUIStyle style = null;

    public GUIStyle Style {
        get {
            return style;
        }
    }

    /// <summary>
    /// Reset to Normal at the start of each RenderSelf call and recomputed there.
    /// </summary>
    public GameButtonRenderStatus RenderStatus = GameButtonRenderStatus.Normal;

    /// <summary>
    /// Scratch collections shared by the ship list popup and the hover; each use clears them first.
    /// </summary>
    private static readonly Dictionary<ForegroundUnitType, int> PopulateListboxForParentShipList_UnitTypeCounts = new Dictionary<ForegroundUnitType, int>();
    private static readonly List<ForegroundUnitType> PopulateListboxForParentShipList_UnitTypes = new List<ForegroundUnitType>();

    public static GameImage TechCheckImage = null;
    /// <summary>
    /// Texture caches: typeImages and typeAltImages per button type, buyTypeImages and
    /// queueTypeImages per unit type, and two per tech type for the unchecked and checked looks. An
    /// entry is built from the images of the first button that draws that key and is then reused by
    /// every button with the same key.
    /// </summary>
    private static GameButton.GameButtonImage[] typeImages = new GameButton.GameButtonImage[(int)GameButtonType.Length];
    private static GameButton.GameButtonImage[] typeAltImages = new GameButton.GameButtonImage[(int)GameButtonType.Length];
    private static GameImage imgQueue = null;
    private static GameImage imgBuy = null;
    private static GameImage imgTech = null;
    private static GameImage imgEmpty = null;


    private static GameButton.GameButtonImage[] buyTypeImages = new GameButton.GameButtonImage[(int)ForegroundObjectType.Count];
    private static GameButton.GameButtonImage[] queueTypeImages = new GameButton.GameButtonImage[(int)ForegroundObjectType.Count];
    private static GameButton.GameButtonImage[] techTypeImages = new GameButton.GameButtonImage[(int)TechType.Length];
    private static GameButton.GameButtonImage[] techTypeCheckedImages = new GameButton.GameButtonImage[(int)TechType.Length];
    #endregion
    /// <summary>
    /// Draws the cell in four steps: pick the status, fetch the cached texture, draw the icon and
    /// center text, then draw a label whose text and placement depend on the type. debugStep
    /// records how far drawing got; any exception is written to an error file with row, column and
    /// step, and it does not leave this method.
    /// </summary>
    public void RenderSelf( Rect buttonRect, bool IsEnabled ) {
        Int32 debugStep = 0;
        try {
            debugStep = 1;
            RenderStatus = GameButtonRenderStatus.Normal;
            debugStep = 2;
            // Status step. Only BuyType and BuyQueueReset need checks every frame; the other types
            // start from Normal.
            switch ( this.Type ) {
                case GameButtonType.BuyType:
                    debugStep = 3;
                    ForegroundUnitType unitData = (ForegroundUnitType)this.Tag;
                    if ( unitData == null )
                        return;
                    Player SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                    debugStep = 4;
                    // Buy buttons start from the unit's own background color, which the checks
                    // below may turn Maroon.
                    RenderStatus = unitData.Immutable.BuyButtonBackgroundColor;
                    // Maroon when there is no builder, when the builder has no supply or no
                    // planet, or when the planet's first TeamUnits entry reports no supply and the
                    // builder does not supply itself.
                    if ( Game.Instance.buildingObject == null || !Game.Instance.buildingObject.HasSupply
                            || Game.Instance.buildingObject.CurrentPlanet == null || ( !Game.Instance.buildingObject.CurrentPlanet.TeamUnits[0].PlanetHasSupply
                                && ( Game.Instance.buildingObject == null || !Game.Instance.buildingObject.UnitData.Immutable.ProvidesSelfSupply ) ) ) {
                        RenderStatus = GameButtonRenderStatus.Maroon;
                    }
                    debugStep = 5;
                    // The placement checks run only while a planet is shown; the supply check
                    // above does not depend on it.
                    if ( Game.Instance.LocalCurrentPlanetNonSim != null ) {
                        debugStep = 6;
                        // The player's own placement rule for the shown planet; the error message
                        // is not used.
                        if ( !SelectedPlayer.CanBuildTypeOnPlanet( unitData, Game.Instance.LocalCurrentPlanetNonSim, out string errorMessage ) ) {
                            RenderStatus = GameButtonRenderStatus.Maroon;
                        }

                        debugStep = 7;
                        // Once the status is Maroon, the type-specific checks are skipped.
                        if ( RenderStatus != GameButtonRenderStatus.Maroon ) {
                            debugStep = 8;
                            // A command station is refused where the orbital station is the home
                            // station or belongs to another player.
                            if ( unitData.Immutable.ShipType == ShipType.Command_Station
                                && ( Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation != null
                                        && ( Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome
                                            || Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.PlayerNumber != SelectedPlayer.Number ) ) ) {
                                RenderStatus = GameButtonRenderStatus.Maroon;
                            }
                            else {
                                debugStep = 9;
                                switch ( unitData.Immutable.Type ) {
                                    case ForegroundObjectType.MetalHarvester:
                                    case ForegroundObjectType.MetalHarvesterII:
                                    case ForegroundObjectType.MetalHarvesterIII:
                                        debugStep = 10;
                                        // Harvesters need a team-controlled planet and a free
                                        // energy capsule; 3 capsules with 3 harvesters already
                                        // turn the button Maroon.
                                        if ( !Player.AreSameTeam( Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, Game.Instance.relatedPlayer ) ) {
                                            RenderStatus = GameButtonRenderStatus.Maroon;
                                        }
                                        else if ( ( unitData.Immutable.Type == ForegroundObjectType.MetalHarvester 
                                                    || unitData.Immutable.Type == ForegroundObjectType.MetalHarvesterII
                                                    || unitData.Immutable.Type == ForegroundObjectType.MetalHarvesterIII )
                                                    && Game.Instance.LocalCurrentPlanetNonSim.FgMetalHarvesters.Count >= Game.Instance.LocalCurrentPlanetNonSim.FgEnergyCapsules.Count ) {
                                            RenderStatus = GameButtonRenderStatus.Maroon;
                                        }
                                        break;
                                    case ForegroundObjectType.HarvesterExoShield:
                                        debugStep = 11;
                                        // Exo shields already on the planet are counted against
                                        // the harvesters there, allowing one shield per harvester.
                                        int HarvesterExoShieldOnPlanet = 0;
                                        foreach ( ForegroundObject item in Game.Instance.LocalCurrentPlanetNonSim.FgPlayerUnits ) {
                                            ForegroundObject FgObj = item;
                                            if ( FgObj.UnitData.Immutable.Type == ForegroundObjectType.HarvesterExoShield )
                                                HarvesterExoShieldOnPlanet++;
                                        }
                                        if ( HarvesterExoShieldOnPlanet >= Game.Instance.LocalCurrentPlanetNonSim.FgHarvesters.Count ) {
                                            RenderStatus = GameButtonRenderStatus.Maroon;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    break;
                case GameButtonType.BuyQueueReset:
                    debugStep = 12;
                    this.IsRedFlash = Circle.UseAltColorForBuilding;
                    break;
            }

            debugStep = 13;
            // Final status: a red flash overrides everything. An enabled button keeps its color,
            // except that an unchosen category tab becomes Light. A disabled button takes a
            // disabled tint whatever its color was.
            if ( IsRedFlash )
                RenderStatus = GameButtonRenderStatus.Red;
            else if (this.IsEnabled )
            {
                if ( ( RenderStatus == GameButtonRenderStatus.Normal ) && UseBuildHighlight && !IsHighlighted )
                    RenderStatus = GameButtonRenderStatus.Light;
            }
            else {
                if ( AreAllDisabled )
                    RenderStatus = GameButtonRenderStatus.DisabledLight;
                else
                    RenderStatus = GameButtonRenderStatus.DisabledFull;
            }

            debugStep = 14;
            Texture2D FinalTexture = null;
            switch ( this.Type ) {
                case GameButtonType.BuyType:
                    debugStep = 15;
                    ForegroundUnitType UnitData = (ForegroundUnitType)this.Tag;

                    // The niche image gets a left offset of (64 - size) / 2 and a bottom offset of
                    // 16, so a size of 48 gives 8.
                    if ( buyTypeImages[(int)UnitData.Immutable.Type] == null )
                        buyTypeImages[(int)UnitData.Immutable.Type] = new GameButtonImage( this.BgImage, this.Image, null, UnitData.Immutable.NicheImage, ( UnitData.Immutable.NicheImage == null ? 0 : ( 64 - UnitData.Immutable.NicheImage.DesiredImageSize ) / 2 ), 16 );
                    GameButtonImage GBType = buyTypeImages[(int)UnitData.Immutable.Type];

                    FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                    break;
                case GameButtonType.BuyQueueItemDisplay:
                    debugStep = 16;
                    BuyQueueItem BTI = (BuyQueueItem)this.Tag;
                    if ( BTI != null ) {
                        debugStep = 17;
                        if ( queueTypeImages[(int)BTI.TypeToBuild] == null )
                            queueTypeImages[(int)BTI.TypeToBuild] = new GameButton.GameButtonImage( this.BgImage, this.Image, null );
                        GBType = queueTypeImages[(int)BTI.TypeToBuild];

                        FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                    }

                    break;
                case GameButtonType.TechType:
                    debugStep = 1801;
                    // A tech button without a tag draws nothing.
                    if ( this.Tag == null )
                        return;

                    debugStep = 1802;
                    TechType Type = (TechType)this.Tag;

                    debugStep = 1803;
                    // The tech's unit supplies the niche image. A tech with no unit gets no niche
                    // image and an offset of 0.
                    ForegroundUnitType TechNicheUnit = DatabaseContent.TechUnitTypes[(int)Type];

                    debugStep = 1804;
                    // Checked and unchecked techs use separate caches, so the check mark layer is
                    // baked into the checked textures.
                    if ( this.DrawTechCheck ) {
                        debugStep = 19;
                        if ( techTypeCheckedImages[(int)Type] == null )
                            techTypeCheckedImages[(int)Type] = new GameButton.GameButtonImage( this.BgImage, this.Image, TechCheckImage, TechNicheUnit == null ? null : TechNicheUnit.Immutable.NicheImage, ( TechNicheUnit == null || TechNicheUnit.Immutable.NicheImage == null ) ? 0 : ( 64 - TechNicheUnit.Immutable.NicheImage.DesiredImageSize ) / 2, 16 );
                        GBType = techTypeCheckedImages[(int)Type];
                        FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                    }
                    else {
                        debugStep = 20;
                        if ( techTypeImages[(int)Type] == null )
                            techTypeImages[(int)Type] = new GameButton.GameButtonImage( this.BgImage, this.Image, null, TechNicheUnit == null ? null : TechNicheUnit.Immutable.NicheImage, ( TechNicheUnit == null || TechNicheUnit.Immutable.NicheImage == null ) ? 0 : ( 64 - TechNicheUnit.Immutable.NicheImage.DesiredImageSize ) / 2, 16 );
                        GBType = techTypeImages[(int)Type];
                        FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                    }
                    break;
                case GameButtonType.BuyQueueType:
                    debugStep = 21;
                    // Two cached sets per type, one for each state; the tagged builder's looping
                    // flag picks which one is drawn.
                    if ( typeImages[(int)this.Type] == null )
                        typeImages[(int)this.Type] = new GameButton.GameButtonImage( this.BgImage, this.Image, null );
                    if ( typeAltImages[(int)this.Type] == null )
                        typeAltImages[(int)this.Type] = new GameButton.GameButtonImage( this.BgImage, this.ImageAlt, null );
                    ForegroundObject fgoBuy = (ForegroundObject)this.Tag;
                    if ( fgoBuy != null ) {
                        debugStep = 22;
                        if ( fgoBuy.IsBuyQueueLooping )
                            GBType = typeImages[(int)this.Type];
                        else
                            GBType = typeAltImages[(int)this.Type];
                        FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                    }
                    break;
                case GameButtonType.BuyQueuePlayPause:
                case GameButtonType.ProductionPlayPause:
                    debugStep = 23;
                    if ( typeImages[(int)this.Type] == null )
                        typeImages[(int)this.Type] = new GameButton.GameButtonImage( this.BgImage, this.Image, null );
                    if ( typeAltImages[(int)this.Type] == null )
                        typeAltImages[(int)this.Type] = new GameButton.GameButtonImage( this.BgImage, this.ImageAlt, null );
                    if ( this.Tag != null && this.Tag is ForegroundObject ) {
                        debugStep = 24;
                        ForegroundObject fgoBuy2 = (ForegroundObject)this.Tag;
                        if ( fgoBuy2 != null ) {
                            debugStep = 25;
                            if ( fgoBuy2.IsBuyQueueEnabled )
                                GBType = typeImages[(int)this.Type];
                            else
                                GBType = typeAltImages[(int)this.Type];
                            FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                        }
                    }
                    break;
                // Every other type shares one cached set per button type.
                default:
                    debugStep = 26;
                    if ( typeImages[(int)this.Type] == null )
                        typeImages[(int)this.Type] = new GameButton.GameButtonImage( this.BgImage, this.Image, null );
                    GBType = typeImages[(int)this.Type];

                    FinalTexture = GBType.GetManyLayerTexture( RenderStatus ).FinalTexture;
                    break;
            }
            debugStep = 27;
            Rect xyCoords;
            // A type whose payload is missing leaves FinalTexture null, so the icon is skipped but
            // text is still drawn.
            if ( FinalTexture != null ) {
                debugStep = 28;

                // The texture is drawn at its own size, shifted 11 left and 18 up from the cell
                // rect.
                xyCoords = new Rect( buttonRect.xMin - 11, buttonRect.yMin - 18, FinalTexture.width, FinalTexture.height );
                Game.Instance.renderer.DrawGUITexture( FinalTexture, xyCoords, ScaleMode.ScaleAndCrop, true );
            }
            debugStep = 29;
            // The center text spans the cell plus 15 on every side and uses the font and color
            // left over from the previous call's label step.
            if ( CenterText != "" ) {
                debugStep = 30;
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( buttonRect.x - 15, buttonRect.y - 15, buttonRect.width + 30, buttonRect.height + 30 ), this.CenterText, this.CenterTextFont, true, true, this.BgColorToUse );
            }
            debugStep = 31;

            // Label defaults: 15 left of the cell, 36 below its top, the cell's width plus 30 and
            // its height, right-aligned.
            string Text = "";

            int widthOfRect = -1;
            int heightOfRect = -1;
            Color textColor = ColorMath.White;
            FontType textStyle = FontType.TinyBold;
            int pixelsOffsetNegativeLeft = -15;
            int pixelsOffsetDownFromUp = 36;
            bool absorbClickIfClicked = false;
            bool rightAlign = true;
            // Reset here so that the BuyType case below can set them again for the next frame's
            // center text.
            BgColorToUse = ColorMath.White;
            CenterTextFont = FontType.TinyBold;
            switch ( this.Type ) {
                // Text-only buttons put their label at the top of the cell and let it absorb
                // clicks.
                case GameButtonType.Give:
                    debugStep = 32;
                    Text = Language.GiveButton;
                    textColor = ColorMath.White;

                    pixelsOffsetDownFromUp = 0;
                    absorbClickIfClicked = true;
                    break;
                case GameButtonType.Unload:
                    debugStep = 33;
                    Text = Language.UnloadButton;
                    textColor = ColorMath.White;

                    pixelsOffsetDownFromUp = 0;
                    absorbClickIfClicked = true;
                    break;
                case GameButtonType.BuyQueueReset:
                    debugStep = 34;
                    Text = Language.ResetButton;
                    textColor = ColorMath.White;

                    pixelsOffsetDownFromUp = 0;
                    absorbClickIfClicked = true;
                    break;
                case GameButtonType.BuyType:
                    debugStep = BUTTON_HEIGHT;
                    ForegroundUnitType UnitData = (ForegroundUnitType)this.Tag;
                    ModularShipTemplate nicheTemplate = null;
                    // An int SecondaryTag selects the template or player design whose abbreviation
                    // is shown.
                    if ( this.SecondaryTag != null && this.SecondaryTag is int ) {
                        debugStep = 36;
                        nicheTemplate = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex( UnitData, (int)this.SecondaryTag );
                    }
                    Player SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                    UnitData = SelectedPlayer.UnitTypes[(int)UnitData.Immutable.Type];//Assure we do not have non player index 0 units
                    if ( this.IsEnabled ) {
                        debugStep = 37;
                        int shipCap = -1;
                        // shipCap stays -1 unless the unit uses the cap with the option on, or is
                        // a ship module. Modules use the lowest cap among the selected ships;
                        // other units use the remaining cap at the first selected object's planet,
                        // or with no planet when nothing is selected. Negative results become 0.
                        if ( ( UnitData.Immutable.UsesShipCap && Game.Instance.Options.UseShipCap ) || UnitData.Immutable.ShipType == ShipType.ShipModule ) {
                            debugStep = 38;
                            if ( UnitData.Immutable.ShipType == ShipType.ShipModule )
                                shipCap = ShipModuleFunctions.GetLowestModuleCapAmongShips( Game.Instance.selectedObjs, UnitData.Immutable.Type, false );
                            else if ( Game.Instance.selectedObjs.Count > 0 && Game.Instance.selectedObjs[0] != null )
                                shipCap = UnitData.GetShipCapRemaining( Game.Instance.selectedObjs[0].CurrentPlanet );
                            else
                                shipCap = UnitData.GetShipCapRemaining( null );
                            if ( shipCap < 0 )
                                shipCap = 0;
                        }

                        // The energy warning shows when the unit needs more than the player's net
                        // energy minus the buffer, after the first resource event, and while the
                        // cap is not exhausted; a shipCap of -1 also passes.
                        if ( UnitData.EnergyUse > SelectedPlayer.GetNetEnergyMinusBuffer() && UnitData.EnergyUse > 0 && SelectedPlayer.HasHadResourceEvent && shipCap != 0 ) {
                            debugStep = 39;
                            Text = Language.NotEnoughEnergyButtons;
                            textColor = ColorMath.EnergyInner;
                            textStyle = FontType.TinyBold;
                        }
                        else if ( shipCap >= 0 ) {
                            debugStep = BUTTON_WIDTH;
                            
                            // A template button shows the template's abbreviation in the unit's
                            // template color, and a plain button clears the center text.
                            if ( nicheTemplate == null )
                            {
                                CenterText = "";
                            }
                            else
                            {
                                CenterText = nicheTemplate.Abbreviation;
                                CenterTextFont = FontType.SmallBold;
                                BgColorToUse = UnitData.Immutable.TemplateTextColor;
                            }

                            // The label is the remaining cap in three digits, so 7 shows as 007,
                            // and it turns dark red at 000. A button with no cap in use and enough
                            // energy gets no label.
                            Text = shipCap.ToString( "000" );
                            textColor = ( shipCap == 0 ) ? ColorMath.DarkRed : ColorMath.White;
                            textStyle = FontType.TinyBold;
                        }
                    }
                    break;
                case GameButtonType.TechType:
                    debugStep = 41;
                    Tech TechThisButton = DatabaseContent.TechPrototypes[(int)(TechType)this.Tag];
                    SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                    if ( this.IsEnabled ) {
                        debugStep = 42;
                        // Techs priced in hero unlock points or in knowledge get a shortfall
                        // label, except under the hacked ship design category.
                        if ( TechThisButton.CostsHeroUnlockPointsInsteadOfKnowledge ) {
                            if ( TechThisButton.PurchaseCost > SelectedPlayer.GetAvailableModuleUnlockPoints() ) {
                                if ( ParentButton == null || ParentButton.Tag == null || !( ParentButton.Tag is TechType ) || (TechType)ParentButton.Tag != TechType.CategoryUnlockShipDesignHackedBonusTypes) {
                                    debugStep = 43;
                                    Text = Language.Current.GetValue("NotEnoughUnlockPointsButtons");
                                    textColor = ColorMath.KnowledgeInner;
                                    textStyle = FontType.TinyBold;
                                }
                            }
                        }
                        else {
                            if ( TechThisButton.PurchaseCost > SelectedPlayer.StoredKnowledge ) {
                                if ( ParentButton == null || ParentButton.Tag == null || !( ParentButton.Tag is TechType ) || (TechType)ParentButton.Tag != TechType.CategoryUnlockShipDesignHackedBonusTypes ) {
                                    debugStep = 43;
                                    Text = Language.NotEnoughKnowledgeButtons;
                                    textColor = ColorMath.KnowledgeInner;
                                    textStyle = FontType.TinyBold;
                                }
                            }
                        }
                    }
                    break;
                case GameButtonType.BuyTypeCategory:
                    break;
                case GameButtonType.BuyQueueItemDisplay:
                    debugStep = 44;
                    // A null item ends drawing for this cell and skips the label.
                    BuyQueueItem Item = (BuyQueueItem)this.Tag;
                    if ( Item == null )
                        return;
                    debugStep = 45;
                    UnitData = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[(int)Item.TypeToBuild];
                    // The count turns red when nothing more can be built: a module has no free
                    // attachment point, or a capped unit has no cap left at the builder's planet.
                    bool IsShknAvailableForBuilding = true;
                    if ( UnitData.Immutable.ShipType == ShipType.ShipModule ) {
                        IsShknAvailableForBuilding = ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType( Item.Parent, UnitData.Immutable.Type, true ) > 0;
                    }
                    else if ( UnitData.Immutable.UsesShipCap && Game.Instance.Options.UseShipCap ) {
                        IsShknAvailableForBuilding = UnitData.GetShipCapRemaining( Item.Parent.CurrentPlanet ) > 0;
                    }

                    nicheTemplate = null;
                    if ( this.SecondaryTag != null && this.SecondaryTag is int ) {
                        nicheTemplate = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex( UnitData, (int)this.SecondaryTag );
                    }


                    // Shows built over scheduled, such as 2/5, with the template abbreviation on a
                    // line above when there is one.
                    string secondLineText = Item.NumberBuilt.ToString( "##0" ) + "/" + Item.NumberScheduled.ToString( "##0" );
                    Text = ( nicheTemplate == null ) ? secondLineText : ( nicheTemplate.Abbreviation + "\n" + secondLineText );

                    textColor = ( IsShknAvailableForBuilding ) ? ColorMath.LightBlue : ColorMath.Red;
                    textStyle = FontType.TinyBold;

                    // The build timer appears on the entry that matches the builder's next build
                    // and whose template matches the first queue item's. It is drawn once metal is
                    // stored and the queue is running.
                    if ( Item.TypeToBuild == Item.Parent.NextBuildType
                        && ( Item.Parent.BuyQueue == null || Item.Parent.BuyQueue.Count == 0 || Item.TemplateIndex == Item.Parent.BuyQueue[0].TemplateIndex ) ) {
                        // Construction bar only renders once
                        debugStep = 46;
                        FInt Percent = Item.Parent.UnitData.GetBuildPercent( Item.Parent.StoredBuildMetal );
                        if ( Percent < 0 )
                            Percent = Mat.Zero;
                        if ( Percent > 1 )
                            Percent = Mat.One;
                        if ( Item.Parent.StoredBuildMetal > Mat.Zero && Item.Parent.IsBuyQueueEnabled ) {
                            debugStep = 47;
                            // Seconds remaining, computed from the next unit's data, the builder,
                            // its assistants and its stored metal, shown in minutes form 10 above
                            // the cell.
                            int BuildSeconds = Item.Parent.NextBuildUnitData.GetBuildSecondsDisplayOnly( Item.Parent, Item.Parent.AssistingObjects, Item.Parent.StoredBuildMetal );
                            string AddendumString2 = Configuration.ToMinutesString( BuildSeconds );

                            ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( buttonRect.x, buttonRect.y - 10, buttonRect.width, buttonRect.height ), AddendumString2, FontType.TinyBold, true, false, ColorMath.White );
                        }
                    }
                    break;
                case GameButtonType.ConstructorQueue:
                    debugStep = BUTTON_HEIGHT_AND_SPACING;
                    // ConstructorQueue shows the remaining item count as its label and the current
                    // build percent over the cell.
                    if ( this.Tag != null && this.Tag is ForegroundObject ) {
                        debugStep = 49;
                        ForegroundObject BuildingObject = (ForegroundObject)this.Tag;
                        int totalStoredItemsToBuildAndScheduled = 0;
                        double percent = 0;
                        if ( BuildingObject.BuyQueue != null ) {
                            debugStep = 50;
                            foreach ( BuyQueueItem Item2 in BuildingObject.BuyQueue ) {
                                // Items still to build are scheduled minus built, or scheduled
                                // alone when the queue loops. Items of 5 scheduled with 2 built
                                // and 3 with 0 give 6, or 8 when looping.
                                totalStoredItemsToBuildAndScheduled = totalStoredItemsToBuildAndScheduled + Item2.NumberScheduled - ( BuildingObject.IsBuyQueueLooping ? 0 : Item2.NumberBuilt );
                            }
                        }
                        if ( BuildingObject.NextBuildUnitData != null ) {
                            debugStep = 51;
                            // Progress of the current build, clamped to the range 0 to 1 and shown
                            // as a rounded percent over the cell.
                            percent = BuildingObject.NextBuildUnitData.GetBuildPercent( BuildingObject.StoredBuildMetal ).ToDoubleNonSim();
                            if ( percent < 0.0 )
                                percent = 0.0;
                            if ( percent > 1.0 )
                                percent = 1.0;
                            percent *= 100.0;
                        }
                        debugStep = 52;
                        Text = totalStoredItemsToBuildAndScheduled.ToString( "#,##0" );
                        textColor = ColorMath.White;

                        ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( buttonRect.x, buttonRect.y, buttonRect.width, buttonRect.height ), Math.Round( percent ) + "%", FontType.MediumInfo, true, true, ColorMath.White );
                    }
                    break;
                case GameButtonType.OpenStatsWindow:
                    debugStep = 53;
                    Text = Language.GameButton_OpenStatsWindow;
                    // Window openers turn their label red while IsRedFlash is set.
                    textColor = this.IsRedFlash ? ColorMath.Red : ColorMath.White;

                    pixelsOffsetDownFromUp = 0;
                    absorbClickIfClicked = true;
                    break;
                case GameButtonType.OpenPerPlayerControlsWindow:
                    debugStep = 54;
                    Text = Language.Current.GetValue( "GameButton_OpenPerPlayerControlsWindow" );
                    textColor = this.IsRedFlash ? ColorMath.Red : ColorMath.White;

                    pixelsOffsetDownFromUp = 0;
                    absorbClickIfClicked = true;
                    break;
                case GameButtonType.ChampionModuleMenuText:
                    debugStep = 540;
                    Text = Language.Current.GetValue( "GameButton_ChampionModuleMenuText" );

                    textStyle = FontType.LightSmall;
                    // A 10000 by 10000 rect with no left shift, left-aligned, gives the label room
                    // to run past the cell.
                    widthOfRect = 10000;
                    heightOfRect = 10000;
                    pixelsOffsetNegativeLeft = 0;
                    textColor = ColorMath.White;
                    rightAlign = false;

                    pixelsOffsetDownFromUp = 0;
                    break;
                case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                    debugStep = 55;
                    Text = Language.Current.GetValue( "GameButton_SwitchBetweenGalaxyAndPlanetView" );
                    textColor = this.IsRedFlash ? ColorMath.Red : ColorMath.White;

                    pixelsOffsetDownFromUp = 0;
                    absorbClickIfClicked = true;
                    break;
                case GameButtonType.ShipColony:
                    debugStep = 56;
                    // Fleet list buttons set their enabled state each frame from the list size. A
                    // zero count disables the button and leaves it without a label.
                    int shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).ColonyShips.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 57;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.ShipCommand:
                    debugStep = 58;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).CommandStations.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 59;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.ShipEngineer:
                    debugStep = 60;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).Engineers.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 61;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.ShipMobileBuilder:
                    debugStep = 62;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).MobileBuilders.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 63;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.ShipScience:
                    debugStep = 64;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).ScienceLabs.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 65;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.ShipSpaceDock:
                    debugStep = 66;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).SpaceDocks.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 67;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.Reactors:
                    debugStep = 68;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).HumanReactors.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 69;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.LowPower:
                    debugStep = 70;
                    shipCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).HumanLowPower.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 71;
                        Text = shipCount.ToString("#,##0");
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
                case GameButtonType.ShipScouts:
                    debugStep = 74;
                    shipCount = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).ScoutsAndMissiles.Count;
                    this.IsEnabled = shipCount > 0;
                    if ( this.IsEnabled ) {
                        debugStep = 75;
                        Text = shipCount.ToString( "#,##0" );
                        textColor = ColorMath.White;
                        textStyle = FontType.TinyBold;
                    }
                    break;
            }

            debugStep = 76;
            // A width or height of -1 means the cell's width plus 30 and the cell's height.
            if ( Text != "" ) {
                if ( widthOfRect == -1 )
                    widthOfRect = Mathf.RoundToInt( buttonRect.width + 30f );
                if ( heightOfRect == -1 )
                    heightOfRect = Mathf.RoundToInt( buttonRect.height );

                debugStep = 77;
                // Final label draw using the placement, font, alignment and click absorption
                // chosen by the type.
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( buttonRect.x + pixelsOffsetNegativeLeft, buttonRect.y + pixelsOffsetDownFromUp, widthOfRect, heightOfRect ), Text, textStyle, rightAlign, absorbClickIfClicked, textColor );
            }
        }
        catch ( Exception e ) {
            Configuration.WriteToErrorFile( "ButtonSelfRenderErrors.txt", "row:" + Row + ", col:" + Col + ", debugStep:" + debugStep, e.ToString() );
            ZenmevelGUIManager.Instance.AddLocalMessage( "ButtonSelfRender Error" );
        }
    }

    /// <summary>
    /// Counts the 20-group pages the paged buy layout needs for this tab, using the same builder
    /// and filter. Each entry that starts a new column group after the first adds one, and the +1
    /// counts the first group, so 45 groups give 45 / 20 = 2 remainder 5, which is 3 pages. With
    /// nothing shown the result is 1; a non-Buy tag or an empty selection gives 0.
    /// </summary>
    public int GetNumberOfPagesInThisButtonBuyMenu() {
        if ( this.Tag == null || !( this.Tag is Buy ) )
            return 0;
        Buy CategoryBuy = (Buy)this.Tag;
        if ( Game.Instance.selectedObjs.Count == 0 )
            return 0;
        ForegroundObject BuildingObject = Game.Instance.selectedObjs[0];

        ForegroundUnitType UnitData;
        Player SelectedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
        int totalObjectsInCategory = 0;
        bool isFirstIteration = true;
        ShipType prevShipType = ShipType.None;
        foreach ( ForegroundObjectType subType in CategoryBuy.SubTypes ) {
            UnitData = SelectedPlayer.UnitTypes[(int)subType];
            if ( !HelperGetShouldActuallyIncludeBuyButtonFor( BuildingObject, UnitData, SelectedPlayer ) )
                continue;

            if ( isFirstIteration )
                isFirstIteration = false;
            else {
                if ( UnitData.Immutable.IsStackedOnPriorBuyEntry || ( ( UnitData.Immutable.IsTriangleOrBonusFleetShip || UnitData.Immutable.ShipType == ShipType.Scout && UnitData.Immutable.ShipLevel > 1 ) && UnitData.Immutable.ShipType == prevShipType ) ) {
                }
                else {
                    totalObjectsInCategory++;
                }
            }
            prevShipType = UnitData.Immutable.ShipType;
        }

        int totalObjectsIncludingBuildButton = totalObjectsInCategory + 1;
        int objectsPerPage = 20;
        // Whole pages of 20 plus one for any remainder, so 20 groups make 1 page and 21 make 2.
        int pages = totalObjectsIncludingBuildButton / objectsPerPage;
        int remainder = totalObjectsIncludingBuildButton % objectsPerPage;
        if ( remainder > 0 )
            pages++;
        return pages;
    }
    #endregion
}
