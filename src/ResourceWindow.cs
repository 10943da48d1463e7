/*
 * Builds the top-left heads-up bar that shows the current planet or galaxy view, game time, metal,
 * knowledge, energy, hacking, AI progress and enemy pressure counts, plus a champion panel that is
 * drawn in the same place as the metal group. SubclassInit creates every label once and lays them
 * out in columns. PerformPreGUILogic decides whether the window is drawn at all. SubclassPreRender
 * then fills each label's buffer and colour from the game and the local player every pass, and
 * toggles between the economy group and the champion group. Mouseover delegates build tooltip text
 * on demand. UpdateNonSim counts down the experience flash that SubclassPreRender starts.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class ResourceWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Row height shared by single-line labels; the two-row labels use 34, which is twice this, so
    /// they span a header line and its flow line.
    /// </summary>
    public const int LABEL_HEIGHT = 17;

    /// <summary>
    /// Shared by every call to DisplayTimeTooltip; it is emptied by GetStringAndResetForNextUpdate
    /// at the end of each call, so text does not pile up between hovers.
    /// </summary>
    private static readonly ZenmevelCharacterDoubleBuffer buffer_DisplayTimeTooltip = new ZenmevelCharacterDoubleBuffer();
    /// <summary>
    /// Scratch list reused by both the attacking-units and threatening-units tooltips, and cleared
    /// at the start of each. Neither tooltip keeps its contents between calls.
    /// </summary>
    private static readonly List<Planet> DisplayThreateningUnitsTooltip_tempList = new List<Planet>();

    private ZenmevelDoubleBufferedLabel planetLabel = null;
    private ZenmevelDoubleBufferedLabel timeLabel = null;

    private ZenmevelLabel metalImageLabel = null;
    private ZenmevelDoubleBufferedLabel metalHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel metalFlowLabel = null;
    private ZenmevelDoubleBufferedLabel metalUnusedResourcesLabel = null;
    private ZenmevelLabel knowledgeImageLabel = null;
    private ZenmevelDoubleBufferedLabel knowledgeHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel knowledgeFlowLabel = null;
    private ZenmevelDoubleBufferedLabel knowledgeUnusedCollectorLabel = null;
    private ZenmevelLabel hackingImageLabel = null;
    private ZenmevelLabel hackingHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel hackingCurrentLabel = null;
    private ZenmevelLabel energyImageLabel = null;
    private ZenmevelDoubleBufferedLabel energyNetLabel = null;
    private ZenmevelDoubleBufferedLabel energyWarningLabel = null;
    /// <summary>
    /// Holds the hover text for whichever energy warning SubclassPreRender chose most recently; the
    /// warning label's mouseover delegate reads it when the tooltip is built.
    /// </summary>
    private string energyWarningLabelMouseoverText = "";
    private ZenmevelLabel aiProgressImageLabel = null;
    private ZenmevelLabel aiProgressHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel aiProgressCurrentLabel = null;
    private ZenmevelLabel planetsAttackedHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel planetsAttackedCurrentLabel = null;
    private ZenmevelLabel attackHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel attackCurrentLabel = null;
    private ZenmevelLabel threatHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel threatCurrentLabel = null;
    private ZenmevelLabel waveHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel waveCurrentLabel = null;
    /// <summary>
    /// Set each pass from the player's alternate-role text; placed to the right of the metal header
    /// in SubclassInit rather than in its own layout column.
    /// </summary>
    private ZenmevelLabel alternateRoleLabel = null;

    /// <summary>
    /// Experience and champion labels are placed over the metal group's positions and are only
    /// visible when the metal group is hidden.
    /// </summary>
    private ZenmevelLabel experienceImageLabel = null;
    private ZenmevelDoubleBufferedLabel experienceHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel experienceSecondLineLabel = null;
    private ZenmevelDoubleBufferedLabel championHealthHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel championHealthSecondLineLabel = null;
    private ZenmevelDoubleBufferedLabel championShieldsHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel championShieldsSecondLineLabel = null;
    private ZenmevelDoubleBufferedLabel championShadowCapacitorHeaderLabel = null;
    private ZenmevelDoubleBufferedLabel championShadowCapacitorSecondLineLabel = null;

    /// <summary>
    /// Experience total seen on the last pass, used to detect a gain and start the flash; reset to
    /// 0 whenever the displayed player number changes.
    /// </summary>
    private int LastRecordedXP = 0;
    private int PlayerNumberOfLastRecordedXP = 0;
    /// <summary>
    /// Seconds left of the experience flash; set to 3 on a gain and counted down toward 0 by
    /// UpdateNonSim.
    /// </summary>
    private float NumberOfSecondsLeftToFlashXPIndicator = 0f;

    /// <summary>
    /// Game second in which the metal flow label was last filled; -1 means none yet, so the first
    /// pass always counts as a new second.
    /// </summary>
    private int LastGameSecondShowedMetalFlows = -1;
    /// <summary>
    /// Value currently printed on the metal flow label. It only moves to NextMetalFlow when the
    /// game second changes, so the label updates once per game second instead of every frame.
    /// </summary>
    private int LastMetalFlow = -1;
    /// <summary>
    /// Newest reserved-flow value, refreshed every pass and promoted to LastMetalFlow on the next
    /// change of game second.
    /// </summary>
    private int NextMetalFlow = -1;

    /// <summary>
    /// Single shared instance; the constructor is private, so this field is the only way to reach
    /// the window.
    /// </summary>
    public static ResourceWindow Instance = new ResourceWindow();

    /// <summary>
    /// Drawn in the bottom window tier, styled as a palette window, and fixed in place because
    /// dragging is turned off.
    /// </summary>
    private ResourceWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }

    /// <summary>
    /// Clears the experience flash tracking and the metal flow delay so numbers from a previous
    /// game do not show for the first second of a new one; -1 restores the "nothing shown yet"
    /// state.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.LastRecordedXP = 0;
        this.PlayerNumberOfLastRecordedXP = 0;
        this.NumberOfSecondsLeftToFlashXPIndicator = 0f;

        this.LastGameSecondShowedMetalFlows = -1;
        this.LastMetalFlow = -1;
        this.NextMetalFlow = -1;
    }

    /// <summary>
    /// Labels are added in screen order, and EndLayoutColumnAndStartAnother closes each column.
    /// Labels added between two calls stack in the same column, for example the metal header over
    /// the metal flow line. Later labels copy childBounds from earlier ones, so the metal labels
    /// must be created first.
    /// </summary>
    protected override void SubclassInit()
    {
        // Planet name on top and time underneath share one 90-wide column.
        this.planetLabel = this.AddDoubleBufferedLabel( 90, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.planetLabel.InnerColor = ColorMath.White;

        this.timeLabel = this.AddDoubleBufferedLabel( 90, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.timeLabel.InnerColor = ColorMath.White;
        // Only the time label has a tooltip in this column; the planet label has no mouseover
        // delegate.
        this.timeLabel.SetMouseoverDelegate( this.DisplayTimeTooltip );
        this.EndLayoutColumnAndStartAnother();

        // Image-only label with empty text; its texture is assigned lazily in SubclassPreRender
        // once the image has loaded, and the -6 offsets shift the texture within the 20-wide cell.
        this.metalImageLabel = this.AddLabel( 20, LABEL_HEIGHT, "" );
        this.metalImageLabel.TextureOffsetX = -6;
        this.metalImageLabel.TextureOffsetY = -6;
        this.metalImageLabel.SetMouseoverDelegate(this.DisplayMetalTooltip);
        this.EndLayoutColumnAndStartAnother();

        this.metalHeaderLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumInfo, true);
        this.metalHeaderLabel.InnerColor = ColorMath.MetalInner;
        this.metalHeaderLabel.SetMouseoverDelegate(this.DisplayMetalTooltip);

        this.metalFlowLabel = this.AddDoubleBufferedLabel(120, LABEL_HEIGHT, FontType.MediumSmallerInfo, true);
        this.metalFlowLabel.InnerColor = ColorMath.MetalInner;
        this.metalFlowLabel.SetMouseoverDelegate(this.DisplayMetalTooltip);

        this.EndLayoutColumnAndStartAnother();

        // Spans both rows (34 high) beside the metal header and flow; shown only when the player
        // has unused metal.
        this.metalUnusedResourcesLabel = this.AddDoubleBufferedLabel( 30, 34, FontType.MediumInfo, true );
        this.metalUnusedResourcesLabel.InnerColor = ColorMath.MetalInner;
        this.metalUnusedResourcesLabel.SetMouseoverDelegate( this.DisplayMetalTooltip );
        this.EndLayoutColumnAndStartAnother();

        this.energyImageLabel = this.AddLabel( 20, LABEL_HEIGHT, "" );
        this.energyImageLabel.TextureOffsetX = -6;
        this.energyImageLabel.TextureOffsetY = -6;
        this.energyImageLabel.SetMouseoverDelegate( this.DisplayEnergyTooltip );
        this.EndLayoutColumnAndStartAnother();

        this.energyNetLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.energyNetLabel.InnerColor = ColorMath.EnergyInner;
        this.energyNetLabel.SetMouseoverDelegate( this.DisplayEnergyTooltip );
        this.energyWarningLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        // The warning text changes between negative, low and insufficient energy, so the delegate
        // reads the field at hover time instead of binding one fixed string.
        this.energyWarningLabel.SetMouseoverDelegate( delegate
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( this.energyWarningLabelMouseoverText, TooltipLinePriorityType.Normal );
        } );
        this.EndLayoutColumnAndStartAnother();

        this.knowledgeImageLabel = this.AddLabel( 20, LABEL_HEIGHT, "" );
        this.knowledgeImageLabel.TextureOffsetX = -6;
        this.knowledgeImageLabel.TextureOffsetY = -6;
        this.knowledgeImageLabel.SetMouseoverDelegate(this.DisplayKnowledgeTooltip);

        this.EndLayoutColumnAndStartAnother();

        this.knowledgeHeaderLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.knowledgeHeaderLabel.InnerColor = ColorMath.KnowledgeInner;
        this.knowledgeHeaderLabel.SetMouseoverDelegate(this.DisplayKnowledgeTooltip);

        this.knowledgeFlowLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.knowledgeFlowLabel.InnerColor = ColorMath.KnowledgeInner;
        this.knowledgeFlowLabel.SetMouseoverDelegate(this.DisplayKnowledgeTooltip);

        this.EndLayoutColumnAndStartAnother();

        // Two rows tall like the unused-metal label; visible only while knowledge is being
        // exhausted.
        this.knowledgeUnusedCollectorLabel = this.AddDoubleBufferedLabel( 30, 34, FontType.MediumInfo, true );
        this.knowledgeUnusedCollectorLabel.InnerColor = ColorMath.KnowledgeInner;
        this.knowledgeUnusedCollectorLabel.SetMouseoverDelegate(this.DisplayKnowledgeTooltip);
        this.EndLayoutColumnAndStartAnother();

        this.hackingImageLabel = this.AddLabel( 20, LABEL_HEIGHT, "" );
        this.hackingImageLabel.TextureOffsetX = -6;
        this.hackingImageLabel.TextureOffsetY = -6;
        this.hackingImageLabel.SetMouseoverDelegate( this.DisplayHackingTooltip );
        this.EndLayoutColumnAndStartAnother();

        // Header text is static, so a plain label is set once here; the changing value underneath
        // uses a double-buffered label.
        this.hackingHeaderLabel = this.AddLabel( 80, LABEL_HEIGHT, "", FontType.MediumSmallerInfo, true );
        this.hackingHeaderLabel.SetText( Language.Current.GetValue( "Hacking" ) );
        this.hackingHeaderLabel.InnerColor = ColorMath.CrystalInner;
        this.hackingHeaderLabel.SetMouseoverDelegate( this.DisplayHackingTooltip );

        this.hackingCurrentLabel = this.AddDoubleBufferedLabel( 80, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.hackingCurrentLabel.InnerColor = ColorMath.CrystalInner;
        this.hackingCurrentLabel.SetMouseoverDelegate( this.DisplayHackingTooltip );
        this.EndLayoutColumnAndStartAnother();


        this.aiProgressImageLabel = this.AddLabel( 20, LABEL_HEIGHT, "" );
        this.aiProgressImageLabel.TextureOffsetX = -6;
        this.aiProgressImageLabel.TextureOffsetY = -6;
        this.aiProgressImageLabel.SetMouseoverDelegate( this.DisplayAIProgressTooltip );
        this.EndLayoutColumnAndStartAnother();

        this.aiProgressHeaderLabel = this.AddLabel( 90, LABEL_HEIGHT, "", FontType.MediumSmallerInfo, true );
        this.aiProgressHeaderLabel.SetText( Language.AIProgress );
        this.aiProgressHeaderLabel.InnerColor = ColorMath.LightGray;
        this.aiProgressHeaderLabel.SetMouseoverDelegate( this.DisplayAIProgressTooltip );

        this.aiProgressCurrentLabel = this.AddDoubleBufferedLabel( 90, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.aiProgressCurrentLabel.InnerColor = ColorMath.LightGray;
        this.aiProgressCurrentLabel.SetMouseoverDelegate( this.DisplayAIProgressTooltip );
        this.EndLayoutColumnAndStartAnother();


        // Each of the planets, attack, threat and wave pairs is a header over a value, and both
        // share one tooltip delegate and colour in SubclassPreRender.
        this.planetsAttackedHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, "", FontType.MediumSmallerInfo, true );
        this.planetsAttackedHeaderLabel.SetText( Language.Current.GetValue( "Header_planets" ) );
        this.planetsAttackedHeaderLabel.SetMouseoverDelegate( this.DisplayPlanetsAttackedTooltip );

        this.planetsAttackedCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.planetsAttackedCurrentLabel.SetMouseoverDelegate( this.DisplayPlanetsAttackedTooltip );
        this.EndLayoutColumnAndStartAnother();

        this.attackHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, "", FontType.MediumSmallerInfo, true );
        this.attackHeaderLabel.SetText( Language.Header_attack );
        this.attackHeaderLabel.SetMouseoverDelegate( this.DisplayAttackingUnitsTooltip );

        this.attackCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.attackCurrentLabel.SetMouseoverDelegate( this.DisplayAttackingUnitsTooltip );
        this.EndLayoutColumnAndStartAnother();

        this.threatHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, "", FontType.MediumSmallerInfo, true );
        this.threatHeaderLabel.SetText( Language.Header_threat );
        this.threatHeaderLabel.SetMouseoverDelegate( this.DisplayThreateningUnitsTooltip );

        this.threatCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.threatCurrentLabel.SetMouseoverDelegate( this.DisplayThreateningUnitsTooltip );
        this.EndLayoutColumnAndStartAnother();

        this.waveHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, "", FontType.MediumSmallerInfo, true );
        this.waveHeaderLabel.SetText( Language.Header_wave );
        this.waveHeaderLabel.SetMouseoverDelegate( this.DisplayWaveUnitsTooltip );

        this.waveCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        // No column is closed after the wave pair, so the wave value ends the layout.
        this.waveCurrentLabel.SetMouseoverDelegate( this.DisplayWaveUnitsTooltip );



        // Positioned by hand to start 10 units right of the metal header, on the header's row,
        // instead of following the column flow.
        this.alternateRoleLabel = this.AddLabel( 450, 34, "", FontType.MediumSmallerInfo, true );
        this.alternateRoleLabel.childBounds.x = this.metalHeaderLabel.childBounds.xMax + 10f;
        this.alternateRoleLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;




        // Placed exactly over the metal image; the two never show together because
        // showChampionProgressWindow forces showMetalWindow to false.
        this.experienceImageLabel = this.AddLabel( 20, LABEL_HEIGHT, "" );
        this.experienceImageLabel.TextureOffsetX = -6;
        this.experienceImageLabel.TextureOffsetY = -6;
        this.experienceImageLabel.SetMouseoverDelegate( this.DisplayExperienceTooltip );
        this.experienceImageLabel.childBounds.x = this.metalImageLabel.childBounds.x;
        this.experienceImageLabel.childBounds.y = this.metalImageLabel.childBounds.y;
        
        // Takes the metal header's position, and the second line below takes the metal flow
        // line's, so the champion panel reuses the metal rows.
        this.experienceHeaderLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.experienceHeaderLabel.InnerColor = ColorMath.KnowledgeInner;
        this.experienceHeaderLabel.SetMouseoverDelegate(this.DisplayExperienceTooltip);
        this.experienceHeaderLabel.childBounds.x = this.metalHeaderLabel.childBounds.x;
        this.experienceHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

        this.experienceSecondLineLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.experienceSecondLineLabel.InnerColor = ColorMath.KnowledgeInner;
        this.experienceSecondLineLabel.SetMouseoverDelegate(this.DisplayExperienceTooltip);
        this.experienceSecondLineLabel.childBounds.x = this.metalFlowLabel.childBounds.x;
        this.experienceSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

        this.EndLayoutColumnAndStartAnother();

        // Champion health, shields and shadow capacitor columns are chained left to right: each
        // header starts 10 units past the previous header's right edge, and its second line copies
        // that x with the metal flow row's y.
        this.championHealthHeaderLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.championHealthHeaderLabel.InnerColor = ColorMath.CrystalInner;
        this.championHealthHeaderLabel.childBounds.x = this.experienceHeaderLabel.childBounds.xMax + 10f;
        this.championHealthHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

        this.championHealthSecondLineLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.championHealthSecondLineLabel.InnerColor = ColorMath.CrystalInner;
        this.championHealthSecondLineLabel.childBounds.x = this.championHealthHeaderLabel.childBounds.x;
        this.championHealthSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

        this.championShieldsHeaderLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.championShieldsHeaderLabel.InnerColor = ColorMath.ChampionShieldResourceBarText;
        this.championShieldsHeaderLabel.childBounds.x = this.championHealthHeaderLabel.childBounds.xMax + 10f;
        this.championShieldsHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

        this.championShieldsSecondLineLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.championShieldsSecondLineLabel.InnerColor = ColorMath.ChampionShieldResourceBarText;
        this.championShieldsSecondLineLabel.childBounds.x = this.championShieldsHeaderLabel.childBounds.x;
        this.championShieldsSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

        this.championShadowCapacitorHeaderLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumInfo, true );
        this.championShadowCapacitorHeaderLabel.InnerColor = ColorMath.EnergyInner;
        this.championShadowCapacitorHeaderLabel.childBounds.x = this.championShieldsHeaderLabel.childBounds.xMax + 10f;
        this.championShadowCapacitorHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

        this.championShadowCapacitorSecondLineLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumSmallerInfo, true );
        this.championShadowCapacitorSecondLineLabel.InnerColor = ColorMath.EnergyInner;
        this.championShadowCapacitorSecondLineLabel.childBounds.x = this.championShadowCapacitorHeaderLabel.childBounds.x;
        this.championShadowCapacitorSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

        // Called after all labels exist so it sees the complete set of controls.
        SetFromControls();

        // Anchored 10 units from the top-left; dragging is disabled in the constructor, so this
        // stays the position.
        this.SetPosition( 10, 10 );
    }

    /// <summary>
    /// Runs before the GUI pass and hides the whole bar when there is no game, in the lobby, at
    /// game start, while exporting the unit relative chart, or with the HUD turned off.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if (Game.Instance == null
            || Game.Instance.InLobby
            || Game.Instance.RunStatus == RunStatus.GameStart
            || Game.Instance.IsExportingUnitRelativeChart
            || !Game.Instance.IsHUDEnabled)
            this.ShouldBeDrawnNextGUIFrame = false;
        else
            this.ShouldBeDrawnNextGUIFrame = true;


    }

    /// <summary>
    /// Fills every visible label's buffer and colour for this pass and always returns true. Texture
    /// loading is retried each pass until the image is available.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // The planet and time text is skipped during game start; this matches the game-start
        // condition that hides the window in PerformPreGUILogic.
        if ( Game.Instance.RunStatus != RunStatus.GameStart )
        {
            bool showGameTime = false;
            // In galaxy view the planet label reads the galaxy header. The time label shows the
            // active find filter while in find-ships mode, and the game time otherwise.
            if ( Game.Instance.ShowGalaxyView )
            {
                this.planetLabel.Buffer.Add( Language.Header_galaxy );
                if( Game.Instance.InputMode == InputMode.FindShips )
                {
                    // Find by ship type takes priority over finding a specific ship type; if
                    // neither is set, both labels get no text from this branch and the game time
                    // is not shown either.
                    if( Game.Instance.IsFindByShipShipType )
                    {
                        ShipType type = Game.Instance.FindShipShipType;
                        this.timeLabel.Buffer.Add( Language.Header_findType ).Add( ": " ).Add( ShipTypeData.Dictionary[(int)type].Name );
                        // Paused speed or the alternate colour flag gives white, and any other
                        // speed gives light green; the negative-speed red used for the clock is
                        // not applied to find text.
                        if( Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding )
                            this.timeLabel.InnerColor = ColorMath.White;
                        else
                            this.timeLabel.InnerColor = ColorMath.LightGreen;
                    }
                    else if ( Game.Instance.FindShipType != null )
                    {
                        this.timeLabel.Buffer.Add( Language.Header_find ).Add( ": " ).Add( Game.Instance.FindShipType.Immutable.ShortName );
                        if( Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding )
                            this.timeLabel.InnerColor = ColorMath.White;
                        else
                            this.timeLabel.InnerColor = ColorMath.LightGreen;
                    }
                }
                else
                    showGameTime = true;
            }
            else if ( Game.Instance.LocalCurrentPlanetNonSim != null )
            {
                this.planetLabel.Buffer.Add( Game.Instance.LocalCurrentPlanetNonSim.Name );
                showGameTime = true;
            }

            if ( showGameTime )
            {
                // Time is formatted as hours:minutes:seconds from the display game second.
                this.timeLabel.Buffer
                    .Add( Game.Instance.GameSecondDisplay, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
                // Speeds of 10 or more collapse to "+!!!". Other non-zero speeds add a space and a
                // sign only for positive values, because a negative number already carries its
                // minus, so speed 3 gives " +3" and speed -2 gives " -2".
                if( Game.Instance.GameSpeed >= 10 )
                    this.timeLabel.Buffer.Add( "+!!!" );
                else if( Game.Instance.GameSpeed != 0 )
                    this.timeLabel.Buffer.Add( Game.Instance.GameSpeed > 0 ? " +" : " " ).Add( Game.Instance.GameSpeed );

                // White for paused or the alternate colour flag, light green when sped up, light
                // red when slowed down.
                if( Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding )
                    this.timeLabel.InnerColor = ColorMath.White;
                else if( Game.Instance.GameSpeed > 0 )
                    this.timeLabel.InnerColor = ColorMath.LightGreen;
                else
                    this.timeLabel.InnerColor = ColorMath.LightRed;
            }
        }

        // Each image label loads its texture lazily: while the shared image has no texture it is
        // queued for loading, and on a later pass the loaded texture is assigned, after which the
        // null check skips this work.
        if( this.metalImageLabel.GetTexture() == null )
        {
            if( Game.metalImageSmall.Texture == null )
                Game.metalImageSmall.QueueForLoading();
            else
                this.metalImageLabel.SetTexture( Game.metalImageSmall.Texture );
        }

        if ( this.knowledgeImageLabel.GetTexture() == null )
        {
            if( Game.knowledgeImageSmall.Texture == null )
                Game.knowledgeImageSmall.QueueForLoading();
            else
                this.knowledgeImageLabel.SetTexture( Game.knowledgeImageSmall.Texture );
        }
        
        // Unlike the other image labels, the energy texture is reassigned on every pass once
        // loaded rather than only while the label has none.
        if( Game.energyImage.Texture == null )
            Game.energyImage.QueueForLoading();
        else
            this.energyImageLabel.SetTexture( Game.energyImage.Texture );

        if( this.hackingImageLabel.GetTexture() == null )
        {
            if( Game.hackingImageSmall.Texture == null )
                Game.hackingImageSmall.QueueForLoading();
            else
                this.hackingImageLabel.SetTexture( Game.hackingImageSmall.Texture );
        }
        if( this.aiProgressImageLabel.GetTexture() == null )
        {
            if( Game.aiLevelImageSmall.Texture == null )
                Game.aiLevelImageSmall.QueueForLoading();
            else
                this.aiProgressImageLabel.SetTexture( Game.aiLevelImageSmall.Texture );
        }
        // The experience image reuses the small knowledge image.
        if( this.experienceImageLabel.GetTexture() == null )
        {
            if( Game.knowledgeImageSmall.Texture == null )
                Game.knowledgeImageSmall.QueueForLoading();
            else
                this.experienceImageLabel.SetTexture( Game.knowledgeImageSmall.Texture );
        }

        // All per-player figures on the bar come from the player this process shows the UI for,
        // not necessarily the first human slot.
        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        bool showMetalWindow = player.GetShouldShowMetalEnergyKnowledgeOnResourceWindow();
        bool showChampionProgressWindow = player.GetShouldShowFreeAgentResources();
        // The champion panel overrides the economy group, so at most one of the two groups is
        // visible in a pass.
        if( showChampionProgressWindow )
            showMetalWindow = false;

        this.metalImageLabel.IsVisible = showMetalWindow;
        this.metalHeaderLabel.IsVisible = showMetalWindow;
        this.metalFlowLabel.IsVisible = showMetalWindow;
        // Set visible here with the group, then narrowed below to hide it when there is no unused
        // metal.
        this.metalUnusedResourcesLabel.IsVisible = showMetalWindow;

        this.knowledgeImageLabel.IsVisible = showMetalWindow;
        this.knowledgeHeaderLabel.IsVisible = showMetalWindow;
        this.knowledgeFlowLabel.IsVisible = showMetalWindow;
        this.knowledgeUnusedCollectorLabel.IsVisible = showMetalWindow;

        this.energyImageLabel.IsVisible = showMetalWindow;
        this.energyNetLabel.IsVisible = showMetalWindow;
        this.energyWarningLabel.IsVisible = showMetalWindow;

        this.hackingImageLabel.IsVisible = showMetalWindow;
        this.hackingHeaderLabel.IsVisible = showMetalWindow;
        this.hackingCurrentLabel.IsVisible = showMetalWindow;
        // The alternate role text is refreshed regardless of which group is visible.
        this.alternateRoleLabel.SetText( player.GetResourceWindowAlternateRoleTextOrEmpty() );

        this.experienceImageLabel.IsVisible = showChampionProgressWindow;
        this.experienceHeaderLabel.IsVisible = showChampionProgressWindow;
        this.experienceSecondLineLabel.IsVisible = showChampionProgressWindow;
        this.championHealthHeaderLabel.IsVisible = showChampionProgressWindow;
        this.championHealthSecondLineLabel.IsVisible = showChampionProgressWindow;
        this.championShieldsHeaderLabel.IsVisible = showChampionProgressWindow;
        this.championShieldsSecondLineLabel.IsVisible = showChampionProgressWindow;
        this.championShadowCapacitorHeaderLabel.IsVisible = showChampionProgressWindow;
        this.championShadowCapacitorSecondLineLabel.IsVisible = showChampionProgressWindow;

        if( showMetalWindow )
        {
            // In this method metalFlow is the actual outflow, and the shown flow is derived from
            // it below.
            int metalFlow = player.LastActualMetalOutPerEvent.IntValue;
            // A negative LastStoredMetal marks an unset value; it is seeded from the current
            // StoredMetal so the header never prints the marker.
            if (player.LastStoredMetal < 0)
                player.LastStoredMetal = player.StoredMetal;

            this.metalHeaderLabel.Buffer.Add( player.LastStoredMetal.IntValue, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
            // With the alternate colour flag on, stored metal under 1000 turns the header maroon
            // as a low-stock cue; otherwise it keeps the metal colour.
            this.metalHeaderLabel.InnerColor = player.LastStoredMetal.IntValue < 1000 && Circle.UseAltColorForBuilding
                ? ColorMath.Maroon
                : ColorMath.MetalInner;

            // Reserved flow is nominal income minus actual outflow; for example 500 in per event
            // with 320 actually out gives 180.
            int reservedFlow = (player.MetalInPerEvent - metalFlow).IntValue;
            if( player.HasHadResourceEvent )
            {
                // Delays the shown flow by one game second. Suppose Next is 180 during second 40
                // and the first pass of second 41 arrives: Last becomes 180 and is printed, Next
                // is overwritten with second 41's value, and that value appears only when second
                // 42 starts.
                if( this.LastGameSecondShowedMetalFlows != Game.Instance.GameSecond )
                    this.LastMetalFlow = this.NextMetalFlow;
                this.NextMetalFlow = reservedFlow;
                this.metalFlowLabel.Buffer.Add( this.LastMetalFlow ).Add( Language.PerSecond );
            }
            // The unused-metal label stays hidden at zero, and its colour follows the same
            // low-stored-metal rule as the header.
            if (player.LastUnusedMetal > 0)
            {
                this.metalUnusedResourcesLabel.IsVisible = true;
                this.metalUnusedResourcesLabel.Buffer.Add( player.LastUnusedMetal );
                this.metalUnusedResourcesLabel.InnerColor = player.LastStoredMetal.IntValue < 1000 && Circle.UseAltColorForBuilding
                    ? ColorMath.Maroon
                    : ColorMath.MetalInner;
            }
            else
            {
                this.metalUnusedResourcesLabel.IsVisible = false;
            }
            // Recorded only while the economy group is shown, so the flow delay pauses while the
            // champion panel is up.
            this.LastGameSecondShowedMetalFlows = Game.Instance.GameSecond;

            this.knowledgeHeaderLabel.Buffer.Add( player.StoredKnowledge, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
            // The prefix gains a trailing space when knowledge is being exhausted, giving the text
            // a slightly different spacing in that state.
            if (player.HasHadResourceEvent)
                this.knowledgeFlowLabel.Buffer.Add( player.LastExhaustedKnowledge > 0 ? "+ " : "+" ).Add( player.LastKnowledgePerEvent ).Add( Language.PerSecond );
            
            // The hacking resource value is converted to float and rounded to the nearest whole
            // number before being formatted with thousands separators.
            int hackingProgress = UnityEngine.Mathf.RoundToInt(HackingLogic.Instance.GetHackingProgressResourceValue( false ).ToFloatNonSim());
            this.hackingCurrentLabel.Buffer.Add( hackingProgress, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );

            if ( player.LastExhaustedKnowledge > 0 )
            {
                this.knowledgeUnusedCollectorLabel.IsVisible = true;
                this.knowledgeUnusedCollectorLabel.Buffer.Add( player.LastExhaustedKnowledge );
            }
            else
            {
                this.knowledgeUnusedCollectorLabel.IsVisible = false;
            }
            // Before the player's first resource event the net energy is not known, so "???" is
            // shown instead of a number.
            if (player.HasHadResourceEvent)
                this.energyNetLabel.Buffer.Add( player.GetNetEnergyIgnoringBuffer(), ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
            else
                this.energyNetLabel.Buffer.Add( "???" );
            // The warning is hidden first and then shown by the first matching case. Under -30000
            // is negative energy, otherwise under 2000 is low energy, otherwise a shortage flag
            // gives insufficient energy. For example, net 1500 shows the low-energy warning, and
            // net -40000 shows the negative warning only.
            if( player.HasHadResourceEvent )
            {
                this.energyWarningLabel.IsVisible = false;
                if( player.GetNetEnergyIgnoringBuffer() < -30000 )
                {
                    this.energyWarningLabel.IsVisible = true;
                    this.energyWarningLabel.Buffer.Add( Language.NegativeEnergy );
                    this.energyWarningLabelMouseoverText = Language.NegativeEnergy_Hover;
                }
                else if( player.GetNetEnergyIgnoringBuffer() < 2000 )
                {
                    this.energyWarningLabel.IsVisible = true;
                    this.energyWarningLabel.Buffer.Add( Language.LowEnergy );
                    this.energyWarningLabelMouseoverText = Language.LowEnergy_Hover;
                }
                else if( player.IsShortOnEnergy )
                {
                    this.energyWarningLabel.IsVisible = true;
                    this.energyWarningLabel.Buffer.Add( Language.InsufEnergy );
                    this.energyWarningLabelMouseoverText = Language.InsufEnergy_Hover;
                }

                // A shown warning is white when Game.currentEnergyImage is 0 and red for any other
                // value.
                if( this.energyWarningLabel.IsVisible )
                    this.energyWarningLabel.InnerColor = Game.currentEnergyImage == 0
                        ? ColorMath.White
                        : ColorMath.Red;
            }
            else
            {
                this.energyWarningLabel.IsVisible = false;
            }
        }

        if( showChampionProgressWindow )
        {
            // The header reads the localized champion level label, a space and the level, with
            // available module unlock points in parentheses only when there are any.
            this.experienceHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionLevel" ) ).Add(' ');
            this.experienceHeaderLabel.Buffer.Add( player.ExperienceLevel, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
            int available = player.GetAvailableModuleUnlockPoints();
            if( available > 0 )
                this.experienceHeaderLabel.Buffer.Add( " (" ).Add( available ).Add( ')' );
            // Shows progress within the current level: for example 1,250 total experience points,
            // 1,000 required for the previous level and 2,000 for the next gives "250/1,000".
            this.experienceSecondLineLabel.Buffer.Add( player.ExperiencePoints - player.GetNumberOfExperiencePointsRequiredForPreviousLevel(), ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas )
                .Add( "/" )
                .Add( player.GetNumberOfExperiencePointsRequiredForNextLevel() - player.GetNumberOfExperiencePointsRequiredForPreviousLevel(), ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
            // When the displayed player changes, the record is reset to 0 without flashing. If
            // that player already has experience, the next pass sees a gain from 0 and starts the
            // 3-second flash.
            if( player.Number != this.PlayerNumberOfLastRecordedXP )
            {
                this.PlayerNumberOfLastRecordedXP = player.Number;
                this.LastRecordedXP = 0;
            }
            else if( player.ExperiencePoints > this.LastRecordedXP )
            {
                this.LastRecordedXP = player.ExperiencePoints;
                this.NumberOfSecondsLeftToFlashXPIndicator = 3;
            }

            // The flash colour is only used with the alternate colour flag on; without it the line
            // stays in the normal knowledge colour.
            this.experienceSecondLineLabel.InnerColor = this.NumberOfSecondsLeftToFlashXPIndicator > 0 && Circle.UseAltColorForBuilding
                ? ColorMath.KnowledgeOuter
                : ColorMath.KnowledgeInner;

            // Champion stats come from the first hero ship in the player's list; with no hero ship
            // the health, shields and capacitor labels get no text this pass.
            ForegroundObject fgo = null;
            if( player.HumanHeroShips.Count > 0 )
                fgo = player.HumanHeroShips[0];
            if( fgo != null )
            {
                this.championHealthHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionHealth" ) );
                this.championHealthSecondLineLabel.Buffer.Add( fgo.GetHealthPercentNonSim() ).Add( '%' );
                this.championShieldsHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionShields" ) );
                this.championShieldsSecondLineLabel.Buffer.Add( fgo.GetShieldPercentNonSim() ).Add( '%' );
                this.championShadowCapacitorHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionShadowCapacitor" ) );
                // Shadow capacitor is shown as stored over maximum from the player, not from the
                // ship.
                this.championShadowCapacitorSecondLineLabel.Buffer.Add( player.StoredShadowCapacitor ).Add( '/' ).Add( player.GetMaxStoredShadowCapacitor() );
            }
        }

        //AI Progression
        Player ai = Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer];

        // ShipLevelStrings is indexed by tech level minus one, so tech level 1 maps to the first
        // entry.
        this.aiProgressCurrentLabel.Buffer.Add( ai.AIProgressionLevelEffective ).Add( " (" ).Add( ForegroundObject.ShipLevelStrings[ai.AITechLevel - 1] );
        // The second slot's tech level is appended after a slash only when it differs, for example
        // "(III / IV)" versus "(III)".
        if( ai.AITechLevel != Game.Instance.players[(int)PlayerEnum.S1_NeinzulQPlayer].AITechLevel )
            this.aiProgressCurrentLabel.Buffer.Add( " / " ).Add( ForegroundObject.ShipLevelStrings[Game.Instance.players[(int)PlayerEnum.S1_NeinzulQPlayer].AITechLevel - 1] );
        this.aiProgressCurrentLabel.Buffer.Add( ')' );


        //Screen info
        Color innerColor;


        // The planets header and value are beige while any planet is under attack and light green
        // when none are.
        if (Game.Instance.EnemyAttackingPlanetCountSim > 0)
        {
            innerColor = ColorMath.Beige;
        }
        else
        {
            innerColor = ColorMath.LightGreen;
        }
        this.planetsAttackedCurrentLabel.Buffer.Add(Game.Instance.EnemyAttackingPlanetCountSim).Add('/').Add(Game.Instance.PlayerTotalPlanetCountSim);
        this.planetsAttackedCurrentLabel.InnerColor = innerColor;
        this.planetsAttackedHeaderLabel.InnerColor = innerColor;

        // Starts from the attacking ship count; with the strength setting on it is replaced by the
        // whole-number part of the attacking strength.
        Int64 attackingCountSim = Game.Instance.EnemyAttackingCountSim;
        if (Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar)
        {
            attackingCountSim = Game.Instance.EnemyAttackingStrengthSim.IntValue;
            // A positive strength whose whole-number part is 0 or less is shown as 1, so a small
            // but real attack never reads as zero.
            if (attackingCountSim <= 0 && Game.Instance.EnemyAttackingStrengthSim > 0)
                attackingCountSim = 1;
        }
        // The same four-tier colour scale is used for attack, threat and waves: over 1000, over
        // 200, over 0, and 0. For example, 250 gives light salmon, or salmon with the alternate
        // colour flag on.
        if (attackingCountSim > 1000)
        {
            innerColor = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
        }
        else if (attackingCountSim > 200)
        {
            innerColor = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
        }
        else if (attackingCountSim > 0)
        {
            innerColor = ColorMath.Beige;
        }
        else
        {
            innerColor = ColorMath.LightGreen;
        }
        // The strength prefix marks the number as strength rather than a ship count.
        if (Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar)
            this.attackCurrentLabel.Buffer.Add(Language.StrengthPrefix);
        // The value is cast to int for formatting, and the colour above was chosen from the full
        // 64-bit value.
        this.attackCurrentLabel.Buffer.Add((int)attackingCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        this.attackCurrentLabel.InnerColor = innerColor;
        this.attackHeaderLabel.InnerColor = innerColor;

        // Mirrors the attack block, using threatening ships and threatening strength.
        Int64 threateningCountSim = Game.Instance.EnemyThreateningCountSim;
        if (Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar)
        {
            threateningCountSim = Game.Instance.EnemyThreateningStrengthSim.IntValue;
            if (threateningCountSim <= 0 && Game.Instance.EnemyThreateningStrengthSim > 0)
                threateningCountSim = 1;
        }
        if (threateningCountSim > 1000)
        {
            innerColor = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
        }
        else if (threateningCountSim > 200)
        {
            innerColor = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
        }
        else if (threateningCountSim > 0)
        {
            innerColor = ColorMath.Beige;
        }
        else
        {
            innerColor = ColorMath.LightGreen;
        }
        if (Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar)
            this.threatCurrentLabel.Buffer.Add(Language.StrengthPrefix);
        this.threatCurrentLabel.Buffer.Add((int)threateningCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
        this.threatCurrentLabel.InnerColor = innerColor;
        this.threatHeaderLabel.InnerColor = innerColor;


        // With the no-waves AI modifier on, the wave value is hidden. The wave header is not
        // hidden here and keeps its last colour.
        if (Game.Instance.Options.AIMods[(int)AIModifier.NoWaves] == false)
        {
            this.waveCurrentLabel.IsVisible = true;
            if (Game.Instance.EnemyWaveCountSim > 1000)
            {
                innerColor = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
            }
            else if (Game.Instance.EnemyWaveCountSim > 200)
            {
                innerColor = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
            }
            else if (Game.Instance.EnemyWaveCountSim > 0)
            {
                innerColor = ColorMath.Beige;
            }
            else
            {
                innerColor = ColorMath.LightGreen;
            }
            this.waveCurrentLabel.Buffer.Add(Game.Instance.EnemyWaveCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas);
            this.waveCurrentLabel.InnerColor = innerColor;
            this.waveHeaderLabel.InnerColor = innerColor;
        }
        else
            this.waveCurrentLabel.IsVisible = false;

        return true;
    }

    /// <summary>
    /// Builds three blocks separated by blank lines: game time, real local time and real seconds
    /// elapsed during the game.
    /// </summary>
    private void DisplayTimeTooltip()
    {
        buffer_DisplayTimeTooltip.Add( Language.Current.GetValue( "TimeTooltip_GameSecond" ) )
            .Add('\n')
            .Add(Game.Instance.GameSecond, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS)
            .Add('\n');
        // "t" is the .NET short time pattern for the current culture.
        buffer_DisplayTimeTooltip.Add('\n').Add(Language.Current.GetValue("TimeTooltip_RealLocalTime")).Add('\n')
            .Add(System.DateTime.Now.ToString("t"))
            .Add('\n');
        buffer_DisplayTimeTooltip.Add( '\n' ).Add( Language.Current.GetValue( "TimeTooltip_NonSimRealSecondsElapsedDuringGame" ) ).Add( '\n' )
            .Add( Game.Instance.NonSimRealSecondsElapsedDuringGame, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
        // The text is taken and the shared buffer is reset in one call, so the next hover starts
        // empty.
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(buffer_DisplayTimeTooltip.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Builds the metal tooltip: storage cap, then one line per planet the UI player controls that
    /// has salvage being gathered, then a nominal/actual/reserved summary per player with an
    /// economy.
    /// </summary>
    private void DisplayMetalTooltip()
    {
        StringBuilder builder = new StringBuilder( Language.Header_MetalExp );
        builder.AppendLine();

        Player pFull = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );

        builder.Append('\n');
        // The storage line shows the player's effective resource cap with thousands separators.
        builder.Append(string.Format(Language.Current.GetValue("MetalTooltip_StorageLine"), pFull.GetEffectiveResourceCap().ToString("#,##0")));
        builder.Append('\n');

        // Set to false when the first scrap line is written, so the gathering header is printed
        // once and only when some planet of this player qualifies.
        bool firstGatheringScrapTooltipLine = true;
        foreach( Planet p in Game.Instance.planets )
        {
            // Planets with no salvage left, or no positive human salvage rate, contribute nothing.
            if( p.AvailableSalvage <= 0 )
                continue;

            FInt rate = p.GetHumanSalvageRate();
            if ( rate <= Mat.Zero )
                continue;

            // The per-second salvage is a configured share of what remains, raised to at least 100
            // and then capped at what remains. For example, 50 left gives 100 and then 50, while
            // 100,000 left at 1% gives 1,000.
            int salvageAmount = ( p.AvailableSalvage * Configuration.SalvagePercentPerSecond ).IntValue;

            if( salvageAmount < 100 )
                salvageAmount = 100;
            if( salvageAmount > p.AvailableSalvage )
                salvageAmount = p.AvailableSalvage;


            // The salvage is split by rate: at a rate of 0.6 on 1,000, the player gets 600 and the
            // other share is 400, and the rate prints as 60 percent.
            int salvageAmountToPlayer = ( salvageAmount * rate ).IntValue;
            int salvageAmountToOther = salvageAmount - salvageAmountToPlayer;

            if ( p.ControllingPlayer >= 0 && p.ControllingPlayer < Game.Instance.players.Length )
                Game.Instance.players[p.ControllingPlayer].WorkingFInt += salvageAmountToPlayer;


            if ( p.ControllingPlayer == pFull.Number )
            {
                if( firstGatheringScrapTooltipLine )
                {
                    firstGatheringScrapTooltipLine = false;
                    builder.Append('\n');
                    builder.Append(Language.Current.GetValue("GatheringScrap_Header"));
                    builder.Append('\n');
                }
                builder.Append(string.Format(Language.Current.GetValue("GatheringScrap_Line"), p.Name, p.AvailableSalvage.ToString("#,##0"), Math.Round(rate.ToDoubleNonSim() * 100).ToString("0"), salvageAmountToPlayer.ToString("#,##0"), salvageAmountToOther.ToString("#,##0")));
                builder.Append('\n');
            }
        }
        // A blank line closes the scrap section only if it was started.
        if( !firstGatheringScrapTooltipLine )
            builder.Append( '\n' );

        bool firstBottomSummaryLine = true;
        // Only players whose economy is shown on this bar and who have had a resource event get a
        // summary line, and the header is printed before the first of them.
        foreach( Player p in Game.Instance.players )
        {
            if( !p.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() )
                continue;
            if( !p.HasHadResourceEvent )
                continue;

            int actualFlow = p.LastActualMetalOutPerEvent.IntValue;
            int nominalFlow = p.MetalInPerEvent.IntValue;
            // Reserved is nominal income minus actual outflow, the same figure the metal flow
            // label derives before its one-second delay.
            int reservedToSpend = nominalFlow - actualFlow;

            if( firstBottomSummaryLine )
            {
                firstBottomSummaryLine = false;
                builder.AppendLine();
                builder.Append(Language.Current.GetValue("MetalTooltipBottomSummaryHeader"));
            }
            builder.AppendLine();
            builder.Append(string.Format(Language.Current.GetValue("MetalTooltipBottomSummaryLine"), p.Name, nominalFlow.ToString("#,##0"), actualFlow.ToString("#,##0"), reservedToSpend.ToString("#,##0"), p.LastStoredMetal.IntValue.ToString("#,##0")));
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Lists stored knowledge for each player with an economy, plus income per second and any
    /// exhausted amount once that player has had a resource event.
    /// </summary>
    private void DisplayKnowledgeTooltip()
    {
        StringBuilder builder = new StringBuilder(Language.Header_KnowledgeExp);
        builder.AppendLine();
        foreach ( Player p in Game.Instance.players )
        {
            if( !p.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() )
                continue;

            builder.AppendLine();
            builder.Append( p.Name ).Append( ":   " ).Append( p.StoredKnowledge.ToString( "#,###0" ) );
            if ( p.HasHadResourceEvent )
            {
                builder.Append( "     " ).Append( p.LastExhaustedKnowledge > 0 ? "+ " : "  + " ).Append( p.LastKnowledgePerEvent ).Append( Language.PerSecond );
                if( p.LastExhaustedKnowledge > 0 )
                    builder.Append( " (" ).Append( p.LastExhaustedKnowledge ).Append( " " ).Append( Language.Exhausted ).Append( ")" );
            }
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Lists each player's net energy as positive minus negative, and "???" before that player's
    /// first resource event.
    /// </summary>
    private void DisplayEnergyTooltip()
    {
        StringBuilder builder = new StringBuilder(Language.Header_EnergyExp);
        builder.AppendLine();

        foreach (Player p in Game.Instance.players)
        {
            if( !p.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() )
                continue;

            builder.AppendLine();
            builder.Append(p.Name).Append(":  ");
            if (p.HasHadResourceEvent)
            {
                builder.Append( p.GetNetEnergyIgnoringBuffer().ToString("#,###0") ).Append( "    (" ).Append( p.PositiveEnergy.ToString( "#,###0" ) ).Append( " - " ).Append( p.NegativeEnergy.ToString( "#,###0" ) ).Append( ")" );
                int net = p.GetNetEnergyIgnoringBuffer();
                int netMinus = p.GetNetEnergyMinusBuffer();
                // When the net with the buffer taken out is lower, the difference is reported as
                // retained for the buffer; for example net 5000 and 3000 after the buffer gives
                // 2000.
                if( netMinus < net )
                    builder.Append( " (" ).Append( string.Format( Language.Current.GetValue( "RetainingForBuffer" ), net - netMinus ) ).Append( ")" );
            }
            else
            {
                builder.Append("???");
            }
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Formats one localized template with the hacking figures and appends an addendum when the
    /// hacking resource is below zero.
    /// </summary>
    private void DisplayHackingTooltip()
    {
        StringBuilder builder = new StringBuilder();
        // The argument order must match the placeholders {0} through {21} in the localized
        // template: earned, then spent and next-cost pairs, the resource value, antagonism and its
        // descriptor, and then further spent and cost pairs.
        builder.Append( string.Format( Language.Current.GetValue( "HackingProgressTooltip" ),
            HackingLogic.Instance.GetHackingProgressEarned( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnShipDesignHacking( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextShipDesignHack(false).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnKnowledgeHacking(  false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextPointOfKnowledgeHacking( false ).ToDoubleNonSim().ToString( "0.###" ),
            HackingLogic.Instance.GetHackingProgressSpentOnSuperterminalHacking( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextSuperterminalHackTick( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnFabricatorHacking( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextFabricatorHack( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnAdvancedConstructorHacking( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextAdvancedConstructorHack( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressResourceValue( false ).ReadableString,
            HackingLogic.Instance.GetTotalHackingAntagonism( false, false ),
            Language.Current.GetValue( "Warn_HackingSuspicionDescriptor_" + HackingLogic.Instance.GetDescriptorOrdinalForHackingAntagonism( false ) ),
            HackingLogic.Instance.GetHackingProgressSpentOnDesignCorruption( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextDesignCorruption( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnDesignDownloading( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextDesignDownload( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnUnitSabotage( false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextUnitSabotage( false ).ReadableString,
            HackingLogic.Instance.GetHackingProgressSpentOnSensorHacks(  false ).ReadableString, HackingLogic.Instance.GetHackingProgressCostOfNextSensorHack( false ).ReadableString
            ) );

        // The addendum is formatted with the effective AI progression of the
        // PlayerEnum.S0_HumanPlayer slot.
        if (HackingLogic.Instance.GetHackingProgressResourceValue( false ) < Mat.Zero)
            builder.Append( string.Format( Language.Current.GetValue( "HackingProgressTooltip_Addendum" ), Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer].AIProgressionLevelEffective ) );
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Shows the UI player's AI progression breakdown, then each AI player's tech thresholds, with
    /// debug salvage and corrupted-type data when debug output is on.
    /// </summary>
    private void DisplayAIProgressTooltip()
    {
        StringBuilder builder = new StringBuilder();
        Player p = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        builder.AppendLine( Language.Header_AIProgressExp );
        builder.AppendLine();
        builder.Append( Language.Current.GetValue( "AIPTotal" ) ).Append( p.AIProgressionLevelTotal ).AppendLine();
        builder.Append( Language.Current.GetValue( "AIPReduction" ) ).Append( p.NegativeAIProgressionOffset ).AppendLine();
        builder.Append( Language.Current.GetValue("AIPFloor") ).Append( p.AIProgressionLevelFloor ).AppendLine();
        builder.Append( Language.Current.GetValue( "AIPEffective" ) ).Append( p.AIProgressionLevelEffective ).AppendLine();
        builder.Append( Language.Current.GetValue( "AIPExplanation" ) ).AppendLine();
        // Remembers the previous AI player's difficulty; it starts at zero, so an AI whose
        // difficulty is exactly zero that comes first is also reported as having the same
        // thresholds.
        FInt lastAIDiff = Mat.Zero;
        for( int i = 0; i < Game.Instance.players.Length; i++ )
        {

            Player pAI = Game.Instance.players[i];
            if( pAI == null || pAI.Type != PlayerType.AI )
                continue;


            // Only consecutive AI players are compared, so two AIs of equal difficulty separated
            // by a different one each get their own threshold list.
            if ( pAI.AIDifficulty == lastAIDiff )
            {
                builder.AppendLine();
                builder.Append( pAI.Name ).Append( ' ' ).AppendLine( Language.Current.GetValue( "AIP_HasSameThresholds" ) );
            }
            else
            {
                builder.AppendLine();
                builder.Append( pAI.Name ).Append( ' ' ).AppendLine( Language.Current.GetValue( "AIP_TechThresholds" ) );
                // Thresholds are listed for tech levels 2 through 4.
                builder.Append( "2:" ).AppendLine( pAI.GetAIPThresholdForTechLevel( 2 ).ToString() );
                builder.Append( "3:" ).AppendLine( pAI.GetAIPThresholdForTechLevel( 3 ).ToString() );
                builder.Append( "4:" ).AppendLine( pAI.GetAIPThresholdForTechLevel( 4 ).ToString() );
            }

            if( Game.Instance.DebugOutputOn )
            {
                // Time left is measured from the second AI salvage last rose from zero plus 180
                // seconds; once that moment has passed, it is shown as -1.
                int salvageDecayETA = pAI.GameSecondOfLastTimeAISalvageIncreasedFromZero + 180 - Game.Instance.GameSecond;
                if( salvageDecayETA < 0 )
                    salvageDecayETA = -1;
                builder.Append( " debug_AISalvage:" ).Append( pAI.AISalvage ).Append( ":" ).Append( salvageDecayETA );
                if( pAI.CorruptedBonusShipTypes.Count > 0 )
                {
                    builder.Append( " corrupted_types:" );
                    for( int j = 0; j < pAI.CorruptedBonusShipTypes.Count; j++ )
                    {
                        if ( j > 0 )
                            builder.Append( "," );
                        builder.Append( pAI.CorruptedBonusShipTypes[j].ToString() );
                    }
                }
            }

            // Updated after the threshold text so the next AI player is compared with this one.
            lastAIDiff = pAI.AIDifficulty;
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Lists each attacked planet with the short name of its orbital command station, its attacking
    /// ship count and strength.
    /// </summary>
    private void DisplayPlanetsAttackedTooltip()
    {
        StringBuilder builder = new StringBuilder(Language.Header_AttackedPlanetsExp);
        builder.AppendLine();

        foreach ( int planetID in Game.Instance.EnemyAttackingPlanetIDsNonSim )
        {
            Planet p = Game.Instance.planets[planetID];
            var fgo = p.OrbitalCommandStation;
            // Planets without an orbital command station, or with no attacking ships, are skipped
            // even when they are in the attacked list.
            if( fgo == null )
                continue;

            if (p.AttackingShipsCountSim <= 0)
                continue;

            builder.AppendLine();
            builder.Append(p.Name).Append(" (").Append(fgo.UnitData.Immutable.ShortName).Append(") : ").Append(p.AttackingShipsCountSim).Append(" (").Append(Language.StrengthPrefix).Append(p.AttackingShipsStrengthSim.IntValue).Append(")");
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Shows the total attacking ship count, then every non-obstacle planet with attackers, sorted
    /// by attacking strength.
    /// </summary>
    private void DisplayAttackingUnitsTooltip()
    {
        StringBuilder builder = new StringBuilder(Language.Header_EnemyAttackingExp);
        builder.AppendLine();
        builder.Append(Language.Header_EnemyTotalShipsForStrength);
        builder.Append(Game.Instance.EnemyAttackingCountSim.ToString("#,##0"));
        builder.AppendLine();

        // The shared scratch list is cleared before filling, since the threat tooltip uses the
        // same list.
        DisplayThreateningUnitsTooltip_tempList.Clear();
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet p = Game.Instance.planets[i];
            if (p.IsObstacle)
                continue;

            if (p.AttackingShipsCountSim <= 0)
                continue;

            DisplayThreateningUnitsTooltip_tempList.Add(p);
        }
        // The comparison swaps Right and Left, so the order is from highest strength to lowest.
        DisplayThreateningUnitsTooltip_tempList.Sort((Planet Left, Planet Right) => { return Right.AttackingShipsStrengthSim.CompareTo(Left.AttackingShipsStrengthSim); });
        for( int i = 0; i < DisplayThreateningUnitsTooltip_tempList.Count; i++ )
        {
            Planet p = DisplayThreateningUnitsTooltip_tempList[i];
            builder.AppendLine();
            Int64 strength = p.AttackingShipsStrengthSim.IntValue;
            builder.Append(p.Name).Append(" : ").Append(p.AttackingShipsCountSim).Append(" (").Append(Language.StrengthPrefix).Append(strength).Append(")");
        }


        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Like the attack tooltip but for threatening ships, sorted by the last recorded threat
    /// strength from highest to lowest.
    /// </summary>
    private void DisplayThreateningUnitsTooltip()
    {
        StringBuilder builder = new StringBuilder(Language.Header_EnemyThreateningExp);
        builder.AppendLine();
        builder.Append(Language.Header_EnemyTotalShipsForStrength);
        builder.Append(Game.Instance.EnemyThreateningCountSim.ToString("#,##0"));
        builder.AppendLine();

        DisplayThreateningUnitsTooltip_tempList.Clear();
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet p = Game.Instance.planets[i];
            if (p.IsObstacle)
                continue;

            // With any fog of war, a planet is listed only if humans know it and it was scouted
            // within the last 5 game seconds; for example, at second 100 a planet last scouted at
            // 94 is left out.
            if (Game.Instance.Options.FowType != FogOfWarType.None
                && (!p.KnownToHumans() || Game.Instance.GameSecond - p.LastScoutedGameSecond > 5))
                continue;

            if (p.ThreatShipsCountSim <= 0)
                continue;

            DisplayThreateningUnitsTooltip_tempList.Add( p );
        }
        DisplayThreateningUnitsTooltip_tempList.Sort((Planet Left, Planet Right) => { return Right.LastThreatShipsStrengthSim.CompareTo(Left.LastThreatShipsStrengthSim); });
        for( int i = 0; i < DisplayThreateningUnitsTooltip_tempList.Count; i++ )
        {
            Planet p = DisplayThreateningUnitsTooltip_tempList[i];
            builder.AppendLine();
            Int64 strength = p.LastThreatShipsStrengthSim.IntValue;
            // A positive strength whose whole-number part is 0 or less is printed as 1, matching
            // the threat label on the bar.
            if (p.LastThreatShipsStrengthSim > 0 && strength <= 0)
                strength = 1;
            builder.Append(p.Name).Append(" : ").Append(p.ThreatShipsCountSim).Append(" (").Append(Language.StrengthPrefix).Append(strength).Append(")");
        }


        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Shows only a fixed localized explanation, with no per-planet breakdown.
    /// </summary>
    private void DisplayWaveUnitsTooltip()
    {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Header_EnemyWavesExp, TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Lists every human player in the game who receives experience, as points over next-level
    /// requirement, level and available unlock points.
    /// </summary>
    private void DisplayExperienceTooltip()
    {
        StringBuilder builder = new StringBuilder(Language.Current.GetValue("Header_ExperienceExp"));
        builder.AppendLine();
        foreach ( Player p in Game.Instance.players )
        {
            if( !p.GetIsHumanPlayerInTheGame() )
                continue;
            if( !p.GetShouldReceiveExperiencePoints() )
                continue;

            builder.AppendLine();
            builder.Append( p.Name ).Append( ":   " );
            builder.Append( p.ExperiencePoints.ToString( "#,###0" ) );
            builder.Append( '/' );
            builder.Append( p.GetNumberOfExperiencePointsRequiredForNextLevel().ToString( "#,###0" ) );
            builder.Append( " (" ).Append( p.ExperienceLevel ).Append( ")" );
            builder.Append( " (" ).Append( string.Format( Language.Current.GetValue("ExperienceTooltip_UnlockPoints"), p.GetAvailableModuleUnlockPoints() ) ).Append( ")" );
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Lists stored over maximum shadow capacitor for the same set of players as the experience
    /// tooltip.
    /// </summary>
    private void DisplayShadowCapacitorTooltip()
    {
        StringBuilder builder = new StringBuilder( Language.Current.GetValue( "Header_ShadowCapacitorExp" ) );
        builder.AppendLine();
        foreach ( Player p in Game.Instance.players )
        {
            if( !p.GetIsHumanPlayerInTheGame() )
                continue;
            if( !p.GetShouldReceiveExperiencePoints() )
                continue;

            builder.AppendLine();
            builder.Append( p.Name ).Append( ":   " );
            builder.Append( p.StoredShadowCapacitor.ToString( "#,###0" ) );
            builder.Append( '/' );
            builder.Append( p.GetMaxStoredShadowCapacitor().ToString( "#,###0" ) );
        }

        ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Counts the experience flash down by the game's frame delta and clamps it at 0; it does
    /// nothing while the flash is already over.
    /// </summary>
    public void UpdateNonSim()
    {
        if ( this.NumberOfSecondsLeftToFlashXPIndicator > 0 )
        {
            this.NumberOfSecondsLeftToFlashXPIndicator -= Game.Instance.GameDeltaTime;
            if( this.NumberOfSecondsLeftToFlashXPIndicator < 0 )
                this.NumberOfSecondsLeftToFlashXPIndicator = 0f;
        }
    }
}
