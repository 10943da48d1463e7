/*
 * Draws a vertical strip of small icon buttons for the galaxy view. PerformPreGUILogic decides
 * each frame whether the strip is shown: it needs a running game in galaxy view with no
 * HUD-suppressing window open. On the first show, SubclassPreShow fills the shared
 * Game.Instance.GalaxySmallButtons list, loads it into the button set and places the window under
 * the resource window. GetContentForButton is called for each button to recompute its enabled
 * state from game state and to build its image and text. Clicks and mouseovers are handed back to
 * the GameSmallButton itself. The button list is held by Game.Instance rather than by this window.
 */
using UnityEngine;

public class ShipTypeText
{
    public ShipType Type;
    public string Text;
    public ShipTypeText( ShipType Type, string Text )
    {
        this.Type = Type;
        this.Text = Text;
    }
}

public class GameSmallButtonWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// This is the single shared instance; the constructor is private, so no other instance of this
    /// window can be made.
    /// </summary>
    public static GameSmallButtonWindow Instance = new GameSmallButtonWindow();

    private ZenmevelButtonSet<GameSmallButton> buttonSet = null;
    private GameSmallButtonWindow()
        : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        AllowsDragging = false;
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        // The 23s match the per-item height and width set below and the 23 pixels per button used
        // when SubclassPreShow resizes the set.
        this.buttonSet = this.AddButtonSet<GameSmallButton>( 23, 600, 23, null,
            HandleButtonClick, GetContentForButton, true );
        this.buttonSet.AlwaysShowScrollbar = false;
        // The scrollbar is suppressed because SubclassPreShow sets the height to fit every button.
        this.buttonSet.NeverShowScrollbar = true;
        this.buttonSet.SetHeightPerItem( 23 );
        this.buttonSet.SetWidthPerItem( 23 );
        this.buttonSet.ImageOffset.x = -8;
        this.buttonSet.ImageOffset.y = -8;

        this.buttonSet.SetItemMouseoverDelegate( this.HandleButtonMouseover );

        SetFromControls();
    }
    public override void PerformPreGUILogic()
    {
        // Hides the strip when there is no game, in the lobby, while the unit chart is being
        // exported, at game start, when a HUD-suppressing window is open, or outside the galaxy
        // view. The null check comes first so that the later member reads never run on a null
        // Game.Instance.
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() ||
            !Game.Instance.ShowGalaxyView )
            ShouldBeDrawnNextGUIFrame = false;
        else
        {
            ShouldBeDrawnNextGUIFrame = true;
        }
    }

    protected override void SubclassPreShow()
    {
        // Builds the galaxy buttons only while the shared list is empty, so repeated shows don't
        // add duplicates.
        if (Game.Instance.GalaxySmallButtons.Count <= 0)
        {
            //Galaxy
            int x = 8; // if we wanted to change the x axis, here it is.
            // Buttons are stacked 26 pixels apart from this start. Priority0 sits at 90 and
            // Priority1 at 116, and the thirteenth button, FindGalaxy, lands at 90 + 12 * 26 =
            // 402.
            int y = 90; // if we wanted to change the y axis, here it is.

            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton( x, y, GameSmallButtonType.Priority0, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority1, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority2, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority3, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority4, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority5, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority6, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority7, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority8, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.Priority9, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.NotesGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.FlareGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
            y += 26;
            Game.Instance.GalaxySmallButtons.Add(new GameSmallButton(x, y, GameSmallButtonType.FindGalaxy, Game.Instance.renderer, GameSmallButtonSize.Normal));
        }


        // Copies the list into the set only while the set is empty. The height is 23 per button,
        // so 13 buttons give 299. SetFromControls then runs again so the layout reflects the new
        // items.
        if (this.buttonSet.GetItems().Count == 0)
        {
            foreach (GameSmallButton button in Game.Instance.GalaxySmallButtons)
                this.buttonSet.AddItem(button);
            this.buttonSet.SetHeight(23 * Game.Instance.GalaxySmallButtons.Count);
            
            SetFromControls();
        }

        // The position is recomputed on every show: 10 pixels from the left and 15 below the
        // resource window's bottom edge, so the strip follows that window.
        this.SetPosition( 10, ResourceWindow.Instance.Bounds.yMax + 15);
    }
    private void HandleButtonClick( GameSmallButton ClickedItem, bool IsDoubleClick )
    {
        if ( ClickedItem == null ) return;
        // The button set reports only the double-click flag, so the mouse input is asked which
        // button was pressed; DoTypeClicked gets true for a left click.
        ClickType type = ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType();
        ClickedItem.DoTypeClicked( type == ClickType.Left, true );
    }
    private void HandleButtonMouseover( GameSmallButton Item )
    {
        if ( Item != null )
            Item.RenderTypeMouseOver( Game.Instance.renderer );
    }
    /// <summary>
    /// Returns content taken fresh from the free pool for every call, even for a null or hidden
    /// button, so the caller never receives null.
    /// </summary>
    private ZenmevelGUIContent GetContentForButton( GameSmallButton ItemToDisplay )
    {
        //this shouldn't happen, but deleted things can go all weird, so...
        if ( ItemToDisplay == null ) return ZenmevelGUIContent.GetNextFree();
        ZenmevelGUIContent result = ZenmevelGUIContent.GetNextFree();
        // The three panel images are static on GameSmallButton. The first call for any button
        // fetches them for all buttons and queues a load if their texture isn't ready yet.
        if ( GameSmallButton.panelTop == null )
        {
            GameSmallButton.panelTop = Game.Instance.GetGameImage( "ButtonSmallPanelTop", TextureWrapMode.Clamp );
            if ( GameSmallButton.panelTop.Texture == null )
                GameSmallButton.panelTop.QueueForLoading();
        }
        if ( GameSmallButton.panelCenter == null )
        {
            GameSmallButton.panelCenter = Game.Instance.GetGameImage( "ButtonSmallPanelCenter", TextureWrapMode.Clamp );
            if ( GameSmallButton.panelCenter.Texture == null )
                GameSmallButton.panelCenter.QueueForLoading();
        }
        if ( GameSmallButton.panelBottom == null )
        {
            GameSmallButton.panelBottom = Game.Instance.GetGameImage( "ButtonSmallPanelBottom", TextureWrapMode.Clamp );
            if ( GameSmallButton.panelBottom.Texture == null )
                GameSmallButton.panelBottom.QueueForLoading();
        }

        // A hidden button gets empty content and keeps its previous enabled flag.
        if ( !ItemToDisplay.IsVisible ) return result;
        // The enabled flag is recomputed on every draw, and a button is disabled when the mode or
        // level it selects is already active. For example, in PlanetPriority mode at level 3 only
        // Priority3 is disabled; outside that mode all ten priority buttons are enabled.
        switch( ItemToDisplay.Type )
        {
            case GameSmallButtonType.Zoom0: ItemToDisplay.IsEnabled = Game.Instance.Zoom != 1; break;
            case GameSmallButtonType.Zoom1: ItemToDisplay.IsEnabled = Game.Instance.Zoom != FInt.FromParts( 0, 290 ); break;
            case GameSmallButtonType.Zoom2: ItemToDisplay.IsEnabled = Game.Instance.Zoom != FInt.FromParts( 0, 100 ); break;
            case GameSmallButtonType.Zoom3: ItemToDisplay.IsEnabled = Game.Instance.Zoom != Game.Instance.MaxZoom; break;

            case GameSmallButtonType.Priority0: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 0; break;        
            case GameSmallButtonType.Priority1: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 1; break;            
            case GameSmallButtonType.Priority2: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 2; break;
            case GameSmallButtonType.Priority3: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 3; break;            
            case GameSmallButtonType.Priority4: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 4; break;            
            case GameSmallButtonType.Priority5: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 5; break;            
            case GameSmallButtonType.Priority6: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 6; break;            
            case GameSmallButtonType.Priority7: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 7; break;            
            case GameSmallButtonType.Priority8: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 8; break;
            case GameSmallButtonType.Priority9: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetPriority || Game.Instance.PlanetPriorityLevel != 9; break;      
            case GameSmallButtonType.Flare: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.Flare; break;       
            case GameSmallButtonType.FlareGalaxy: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.Flare; break;       
            case GameSmallButtonType.NotesGalaxy: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.PlanetNotes; break;
            case GameSmallButtonType.Map: ItemToDisplay.IsEnabled = true; break;
            // Plus is enabled while the minimap size is below 3 and minus while it is above 1. At
            // size 2 both are enabled.
            case GameSmallButtonType.MinimapPlus: ItemToDisplay.IsEnabled = Game.Instance.GameSettings.MinimapSize < 3; break;
            case GameSmallButtonType.MinimapMinus: ItemToDisplay.IsEnabled = Game.Instance.GameSettings.MinimapSize > 1; break;
            case GameSmallButtonType.FindGalaxy: ItemToDisplay.IsEnabled = Game.Instance.InputMode != InputMode.FindShips; break;
            case GameSmallButtonType.DisplayMinimap: ItemToDisplay.IsEnabled = true; break;
        }
        GameImage img;
        // The alternate image is used only while the button is flashing and the shared
        // Circle.UseAltColorForBuilding flag is set; otherwise the normal image is used.
        if ( ItemToDisplay.IsFlashing && Circle.UseAltColorForBuilding )
            img = ItemToDisplay.ImageAlt;
        else
            img = ItemToDisplay.Image;

        if ( img != null )
        {
            // An unloaded texture is queued and MiddleImage stays unset for this draw, so the icon
            // appears on a later draw once the texture has loaded.
            if ( img.Texture == null )
                img.QueueForLoading();
            else
            {
                result.MiddleImage = img.Texture;
            }
        }
        // A disabled button still shows its image, tinted with the grayed-out colour.
        if ( !ItemToDisplay.IsEnabled )
            result.MiddleImageDiffuseColor = GameSmallButton.GrayedOutButton;

        if ( ItemToDisplay.CenterText != "" )
        {
            result.Text = ItemToDisplay.CenterText;
            result.TextMainColor = ColorMath.White;
            result.TextFont = FontType.SmallBold;
        }


        // Only DisplayMinimap gets a secondary label, which names the current minimap mode. A mode
        // outside the four listed leaves the text empty, and no label is added.
        switch( ItemToDisplay.Type )
        {
            case GameSmallButtonType.DisplayMinimap:

                string text = "";

                switch (Game.Instance.MiniMapDisplayEffective)
                {
                    case MiniMapDisplayMode.ResourcesAndWormholes: text = Language.BMinimapResWorm; break;
                    case MiniMapDisplayMode.MilitaryShips: text = Language.BMinimapMilitary; break;
                    case MiniMapDisplayMode.EnemyShips: text = Language.BMinimapEnemy; break;
                    case MiniMapDisplayMode.Normal: text = Language.BMinimapNormal; break;
                }

                if (text != "")
                {
                    result.SecondaryText = text;
                    result.SecondaryTextMainColor = ColorMath.DarkSlateGray;
                    result.SecondaryTextFont = FontType.TinyBold;
                }

                break;
        }

        return result;
    }
}
