/*
 * Builds and runs the small square buttons. The constructor fixes position, size and type, puts
 * zoom, priority, flare and notes buttons into Game's static fields, takes centre text and tooltip
 * from Language, and loads an icon pair only for buttons without centre text. DoTypeClicked
 * dispatches on Type. Zoom buttons set the camera zoom, while priority, flare and notes buttons
 * switch Game's InputMode. Find and minimap-mode buttons fill the shared PopupListbox, and the
 * minimap size buttons change and save a setting. IsFlashing reads the same InputMode, so a button
 * that started a mode flashes until that mode is left.
 */
using System;
using UnityEngine;

/// <summary>
/// One of the small square buttons: the galaxy-map column (planet priorities, notes, flare, find)
/// shown by GameSmallButtonWindow, and the planet-view zoom, minimap and map buttons. Zoom and
/// priority buttons also register themselves in Game's static fields, so their key bindings can
/// click them.
/// </summary>
public class GameSmallButton
{
    #region statics
    public static GameImage panelTop = null;
    public static GameImage panelCenter = null;
    public static GameImage panelBottom = null;
    /// <summary>
    /// Tint for the image of a disabled button.
    /// </summary>
    public static readonly Color GrayedOutButton = ColorMath.FromARGB( 255, 110, 110, 110 );
    #endregion

    #region fields
    /// <summary>
    /// Position, type and size are readonly, so a button keeps its place and role for its whole
    /// life.
    /// </summary>
    public readonly int X;
    public readonly int Y;
    public readonly GameSmallButtonSize Size;
    public readonly GameSmallButtonType Type;
    /// <summary>
    /// Stays null for text buttons (zoom, priority) and for type None. IsVisible hides a button
    /// that has neither an image nor text.
    /// </summary>
    public GameImage Image = null;
    /// <summary>
    /// Drawn in place of Image on alternate frames while the button flashes.
    /// </summary>
    public GameImage ImageAlt = null;
    /// <summary>
    /// Non-empty text also means no icon is loaded. The zoom buttons show the digits 1 to 4 for
    /// Zoom0 to Zoom3.
    /// </summary>
    public string CenterText = "";
    /// <summary>
    /// Tooltip shown while the mouse is over the button.
    /// </summary>
    public string PopupText = "";
    public bool IsEnabled = true;
    #endregion

    public GameSmallButton( int X, int Y, GameSmallButtonType Type, UnityRenderer Renderer, GameSmallButtonSize Size )
    {
        this.X = X;
        this.Y = Y;
        this.Type = Type;
        this.Size = Size;

        // Each Game field holds one button, so building a second button of the same type replaces
        // the first in that field. Types not listed here, such as None, get neither text nor
        // tooltip.
        switch ( Type )
        {
            case GameSmallButtonType.Zoom0: Game.zoom0 = this; this.CenterText = "1"; break;
            case GameSmallButtonType.Zoom1: Game.zoom1 = this; this.CenterText = "2"; break;
            case GameSmallButtonType.Zoom2: Game.zoom2 = this; this.CenterText = "3"; break;
            case GameSmallButtonType.Zoom3: Game.zoom3 = this; this.CenterText = "4"; break;
            case GameSmallButtonType.Priority0: Game.priority0 = this; this.CenterText = Language.BPriority0; this.PopupText = Language.DPriority0; break;
            case GameSmallButtonType.Priority1: Game.priority1 = this; this.CenterText = Language.BPriority1; this.PopupText = Language.DPriority1; break;
            case GameSmallButtonType.Priority2: Game.priority2 = this; this.CenterText = Language.BPriority2; this.PopupText = Language.DPriority2; break;
            case GameSmallButtonType.Priority3: Game.priority3 = this; this.CenterText = Language.BPriority3; this.PopupText = Language.DPriority3; break;
            case GameSmallButtonType.Priority4: Game.priority4 = this; this.CenterText = Language.BPriority4; this.PopupText = Language.DPriority4; break;
            case GameSmallButtonType.Priority5: Game.priority5 = this; this.CenterText = Language.BPriority5; this.PopupText = Language.DPriority5; break;
            case GameSmallButtonType.Priority6: Game.priority6 = this; this.CenterText = Language.BPriority6; this.PopupText = Language.DPriority6; break;
            case GameSmallButtonType.Priority7: Game.priority7 = this; this.CenterText = Language.BPriority7; this.PopupText = Language.DPriority7; break;
            case GameSmallButtonType.Priority8: Game.priority8 = this; this.CenterText = Language.BPriority8; this.PopupText = Language.DPriority8; break;
            case GameSmallButtonType.Priority9: Game.priority9 = this; this.CenterText = Language.BPriority9; this.PopupText = Language.DPriority9; break;
            case GameSmallButtonType.Flare: Game.flare = this; this.PopupText = Language.DFlarePlanet; break;
            case GameSmallButtonType.FlareGalaxy: Game.flareGalaxy = this; this.PopupText = Language.DFlareGalMap; break;
            case GameSmallButtonType.NotesGalaxy: Game.notes = this; this.PopupText = Language.DNotes; break;
            // Find, map and minimap buttons set a tooltip but are not stored in any Game field.
            case GameSmallButtonType.FindGalaxy: this.PopupText = Language.DFind; break;
            case GameSmallButtonType.Map: this.PopupText = Language.DGalMap; break;
            case GameSmallButtonType.MinimapPlus: this.PopupText = Language.DMinimapPlus; break;
            case GameSmallButtonType.MinimapMinus: this.PopupText = Language.DMinimapMinus; break;
            case GameSmallButtonType.DisplayMinimap:
                // The current mode name is read only once, here, so the tooltip keeps showing the
                // mode the game had when the button was built.
                this.PopupText = Language.DMinimapModes + "   " + Language.CurrentMinimapDisplay.GetValue( Game.Instance.MiniMapDisplay.ToString() );
                break;
        }

        // Priority and zoom buttons show their text on the plain panel; the others have an icon,
        // with an alternate frame for flashing.
        if ( this.CenterText == "" && Type != GameSmallButtonType.None )
        {
            // The image name comes from the enum name: type Map loads ButtonSmallMap, with
            // ButtonSmallMapAlt for flashing.
            this.Image = Game.Instance.GetGameImage( "ButtonSmall" + Type.ToString(), TextureWrapMode.Clamp );
            this.ImageAlt = Game.Instance.GetGameImage( "ButtonSmall" + Type.ToString() + "Alt", TextureWrapMode.Clamp );
        }
    }

    public bool IsVisible
    {
        // Only a button with text, or a loaded icon image, counts as visible.
        get { return this.Image != null || this.CenterText != ""; }
    }

    /// <summary>
    /// A button flashes while the input mode it started is still waiting for a planet click.
    /// </summary>
    public bool IsFlashing
    {
        get
        {
            switch ( this.Type )
            {
                // Flare and FlareGalaxy both test InputMode.Flare, so the planet and galaxy flare
                // buttons flash together.
                case GameSmallButtonType.Flare:
                case GameSmallButtonType.FlareGalaxy:
                    return Game.Instance.InputMode == InputMode.Flare;
                case GameSmallButtonType.NotesGalaxy:
                    return Game.Instance.InputMode == InputMode.PlanetNotes;
                case GameSmallButtonType.FindGalaxy:
                    return Game.Instance.InputMode == InputMode.FindShips;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Runs the button's action. IsPlayerClick is false when a key binding clicks it, which skips
    /// the click sound.
    /// </summary>
    public void DoTypeClicked( bool IsLeftClick, bool IsPlayerClick )
    {
        // A click from a key binding skips the sound, but the action below runs the same way.
        if ( IsPlayerClick )
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );

        switch ( this.Type )
        {
            // Each zoom button jumps to a fixed zoom target. Zoom0 uses Mat.One and Zoom3 uses the
            // game's MaxZoom as it is at click time.
            case GameSmallButtonType.Zoom0: Game.Instance.SetZoomWithSpeed( Mat.One, true, true, Mat.Zero ); break;
            case GameSmallButtonType.Zoom1: Game.Instance.SetZoomWithSpeed( FInt.FromParts( 0, 290 ), true, true, Mat.Zero ); break;
            case GameSmallButtonType.Zoom2: Game.Instance.SetZoomWithSpeed( FInt.FromParts( 0, 100 ), true, true, Mat.Zero ); break;
            case GameSmallButtonType.Zoom3: Game.Instance.SetZoomWithSpeed( Game.Instance.MaxZoom, true, true, Mat.Zero ); break;

            case GameSmallButtonType.Priority0:
            case GameSmallButtonType.Priority1:
            case GameSmallButtonType.Priority2:
            case GameSmallButtonType.Priority3:
            case GameSmallButtonType.Priority4:
            case GameSmallButtonType.Priority5:
            case GameSmallButtonType.Priority6:
            case GameSmallButtonType.Priority7:
            case GameSmallButtonType.Priority8:
            case GameSmallButtonType.Priority9:
                {
                    // Clicking the level already chosen leaves priority mode; any other level
                    // switches to it.
                    int level = (int)this.Type - (int)GameSmallButtonType.Priority0;
                    // The level is the offset from Priority0, which needs Priority0 to Priority9
                    // to be consecutive enum values; for example Priority3 gives level 3.
                    if ( Game.Instance.InputMode == InputMode.PlanetPriority && Game.Instance.PlanetPriorityLevel == level )
                        Game.Instance.InputMode = InputMode.Normal;
                    else
                    {
                        Game.Instance.InputMode = InputMode.PlanetPriority;
                        Game.Instance.PlanetPriorityLevel = level;
                    }
                }
                break;

            case GameSmallButtonType.Flare:
            case GameSmallButtonType.FlareGalaxy:
                // Clicking a flare or notes button a second time returns to Normal mode. Clicking
                // while another mode is active switches straight to this one.
                ToggleInputMode( InputMode.Flare );
                break;
            case GameSmallButtonType.NotesGalaxy:
                ToggleInputMode( InputMode.PlanetNotes );
                break;

            case GameSmallButtonType.FindGalaxy:
                // A second click while find mode is active only leaves that mode; it does not open
                // the list again.
                if ( Game.Instance.InputMode == InputMode.FindShips )
                {
                    Game.Instance.InputMode = InputMode.Normal;
                    break;
                }
                ShowFindListbox();
                break;

            case GameSmallButtonType.DisplayMinimap:
                // Passing false means no spawning button is remembered, so this list is not
                // rebuilt when ship pausing changes.
                Game.Instance.PopupListbox.StartAddingItems( Language.MMinimapModes, false, this );
                // Every mode from Normal up to, but not including, Length gets one entry.
                for ( MiniMapDisplayMode mode = MiniMapDisplayMode.Normal; mode < MiniMapDisplayMode.Length; mode++ )
                    Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.ChangeMinimapDisplay, mode, this, Language.CurrentMinimapDisplay.GetValue( mode.ToString() ) ) );
                // The mouse point is used as the bottom-left corner, so the list opens upward from
                // the cursor.
                Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y ), true );
                break;

            case GameSmallButtonType.Map:
                Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                break;

            case GameSmallButtonType.MinimapPlus:
                // MinimapSize stays between 1 and 3. The settings are saved only when the value
                // actually changes.
                if ( Game.Instance.GameSettings.MinimapSize < 3 )
                {
                    Game.Instance.GameSettings.MinimapSize++;
                    Game.Instance.GameSettings.SaveToDisk();
                }
                break;
            case GameSmallButtonType.MinimapMinus:
                if ( Game.Instance.GameSettings.MinimapSize > 1 )
                {
                    Game.Instance.GameSettings.MinimapSize--;
                    Game.Instance.GameSettings.SaveToDisk();
                }
                break;
        }
    }

    /// <summary>
    /// Switches to Mode, or back to Normal when Mode is already active.
    /// </summary>
    private static void ToggleInputMode( InputMode Mode )
    {
        Game.Instance.InputMode = Game.Instance.InputMode == Mode ? InputMode.Normal : Mode;
    }

    /// <summary>
    /// First level of the galaxy find popup: mobile military, then each ship type the local player
    /// has at least one of. The entries open the second level themselves.
    /// </summary>
    private void ShowFindListbox()
    {
        GameListbox listbox = Game.Instance.PopupListbox;
        // Passing false means the list is not rebuilt on ship pause changes; its entries open the
        // second level themselves.
        listbox.StartAddingItems( Language.MFind, false, this );
        listbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindMobileMilitary, null, this, Language.MFindMilitary ) );
        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        // The array index is cast to ShipType and also used as the key into
        // ShipTypeData.Dictionary, so both must follow the same order. Ship types with a count of
        // zero get no entry.
        for ( int i = 0; i < player.ShipTypeCounts.Length; i++ )
        {
            if ( player.ShipTypeCounts[i] <= 0 ) continue;
            listbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindShipType, (ShipType)i, this, ShipTypeData.Dictionary[i].Name ) );
        }
        // Bounds are computed here so that Height is known for the position below; EndAddingItems
        // computes them again. Example: window top at 100 and 3 rows of 26 pixels give a top edge
        // of 100 + 20 + 78 = 198, placed 10 pixels right of the window.
        listbox.RecalculateBounds();
        listbox.EndAddingItems(
            ZenmevelPoint.Create(
                Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.xMax ) + 10,
                Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.y ) + 20 + listbox.Bounds.Height ), false );
    }

    public void RenderTypeMouseOver( UnityRenderer Renderer )
    {
        // No tooltip is added while the popup list is open, or for buttons with no tooltip, such
        // as the zoom buttons.
        if ( Game.Instance.PopupListbox.IsVisible || this.PopupText == "" )
            return;
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( this.PopupText, TooltipLinePriorityType.Normal );
    }
}
