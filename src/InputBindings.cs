using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's key bindings: one InputKeyBinding per KeyBind, also listed by the input context
/// the bind belongs to. Saved in the game settings (see GameSettings), where a loaded line is put
/// back with ReassignBinding. While the bindings menu is listening (CurrentMapping set), the next
/// key pressed goes into that slot instead of reaching the game.
/// </summary>
public class InputBindings
{
    public class InputKeyBinding
    {
        public readonly KeyBind Bind;
        public readonly InputContext InputContext;
        public KeyCode KeyboardKey = KeyCode.None;
        public KeyCode KeyboardModifierKey1 = KeyCode.None;
        public KeyCode KeyboardModifierKey2 = KeyCode.None;
        public KeyCode MouseKey = KeyCode.None;
        public KeyCode JoystickKey = KeyCode.None;

        public InputKeyBinding( KeyBind Bind, InputContext InputContext )
        {
            this.Bind = Bind;
            this.InputContext = InputContext;
        }

        /// <summary>
        /// Context-menu commands close their menu once run; the toggles, steppers and submenu
        /// openers of a menu leave it open.
        /// </summary>
        public bool TriesToAutoCloseContextMenu
        {
            get
            {
                if ( this.InputContext < InputContext.ContextMenu_SpecialUnload )
                    return false;
                string name = this.Bind.ToString();
                return !( name.Contains( "Toggle" ) || name.Contains( "Increase" ) || name.Contains( "Decrease" )
                    || name.Contains( "MakeAmount" ) || name.Contains( "Open" ) );
            }
        }

        /// <summary>
        /// For example "Left Ctrl + A"; empty when nothing is bound.
        /// </summary>
        public string GetHumanReadableDescription()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            AppendKey( builder, this.KeyboardModifierKey1 );
            AppendKey( builder, this.KeyboardModifierKey2 );
            AppendKey( builder, this.KeyboardKey );
            AppendKey( builder, this.MouseKey );
            AppendKey( builder, this.JoystickKey );
            return builder.ToString();
        }

        private static void AppendKey( System.Text.StringBuilder Builder, KeyCode Key )
        {
            if ( Key == KeyCode.None )
                return;
            if ( Builder.Length > 0 )
                Builder.Append( " + " );
            Builder.Append( GetKeyCodeText( Key ) );
        }
    }

    public readonly Dictionary<KeyBind, InputKeyBinding> Bindings = new Dictionary<KeyBind, InputKeyBinding>();
    public readonly Dictionary<InputContext, List<InputKeyBinding>> BindingsByContext = new Dictionary<InputContext, List<InputKeyBinding>>();
    /// <summary>
    /// The binding the bindings menu is listening for, or null.
    /// </summary>
    public InputKeyBinding CurrentMapping = null;
    /// <summary>
    /// Which slot of CurrentMapping the next key press goes into.
    /// </summary>
    public KeyBindMappingType CurrentMappingType = KeyBindMappingType.None;

    /// <summary>
    /// Which input contexts apply right now, indexed by InputContext.
    /// </summary>
    public static readonly bool[] ActiveInputContexts = new bool[(int)InputContext.Length];

    private InputBindings()
    {
        for ( InputContext context = InputContext.AnyTime; context < InputContext.Length; context++ )
            BindingsByContext[context] = new List<InputKeyBinding>();
    }

    public static InputBindings CreateDefaultInputBindings()
    {
        InputBindings bindings = new InputBindings();
        for ( KeyBind bind = KeyBind.None + 1; bind < KeyBind.Length; bind++ )
        {
            InputKeyBinding binding = new InputKeyBinding( bind, GetContextForBind( bind ) );
            SetDefaultKeys( binding );
            bindings.Bindings[bind] = binding;
            bindings.BindingsByContext[binding.InputContext].Add( binding );
        }
        return bindings;
    }

    public void ReassignBinding( KeyBind Bind, KeyCode KeyboardKey, KeyCode KeyboardModifierKey1, KeyCode KeyboardModifierKey2, KeyCode MouseKey, KeyCode JoystickKey )
    {
        InputKeyBinding binding;
        if ( !this.Bindings.TryGetValue( Bind, out binding ) )
        {
            binding = new InputKeyBinding( Bind, GetContextForBind( Bind ) );
            this.Bindings[Bind] = binding;
            this.BindingsByContext[binding.InputContext].Add( binding );
        }
        binding.KeyboardKey = KeyboardKey;
        binding.KeyboardModifierKey1 = KeyboardModifierKey1;
        binding.KeyboardModifierKey2 = KeyboardModifierKey2;
        binding.MouseKey = MouseKey;
        binding.JoystickKey = JoystickKey;
    }

    /// <summary>
    /// The localized key name when there is one, else the key's own name; empty for None.
    /// </summary>
    public static string GetKeyCodeText( KeyCode Key )
    {
        if ( Key == KeyCode.None )
            return "";
        string languageKey = "KeyCode_" + Key.ToString();
        if ( Language.Current != null && Language.Current.Contains( languageKey ) )
            return Language.Current.GetValue( languageKey );
        return Key.ToString();
    }

    /// <summary>
    /// Called for key events from OnGUI. While the bindings menu listens, a key press is stored
    /// in the chosen slot, listening stops and the event is kept from the rest of the interface
    /// (true). Otherwise returns false.
    /// </summary>
    public static bool CheckOnGUIEventOverrides()
    {
        if ( Game.Instance == null || Game.Instance.GameSettings == null )
            return false;
        InputBindings bindings = Game.Instance.GameSettings.Bindings;
        if ( bindings == null || bindings.CurrentMapping == null || bindings.CurrentMappingType == KeyBindMappingType.None )
            return false;
        Event current = Event.current;
        if ( current.type != EventType.KeyDown )
            return true;
        if ( current.keyCode == KeyCode.None )
            return true;
        switch ( bindings.CurrentMappingType )
        {
            case KeyBindMappingType.Keyboard: bindings.CurrentMapping.KeyboardKey = current.keyCode; break;
            case KeyBindMappingType.KeyboardModifier1: bindings.CurrentMapping.KeyboardModifierKey1 = current.keyCode; break;
            case KeyBindMappingType.KeyboardModifier2: bindings.CurrentMapping.KeyboardModifierKey2 = current.keyCode; break;
            case KeyBindMappingType.Mouse: bindings.CurrentMapping.MouseKey = current.keyCode; break;
            case KeyBindMappingType.Joystick: bindings.CurrentMapping.JoystickKey = current.keyCode; break;
        }
        // The key is still down: the binding counts as held already, so this press does not fire it.
        Game.Instance.ActiveKeyBinds[(int)bindings.CurrentMapping.Bind] = true;
        bindings.CurrentMapping = null;
        bindings.CurrentMappingType = KeyBindMappingType.None;
        return true;
    }

    #region Defaults
    /// <summary>
    /// Context-menu binds belong to their menu, hero abilities to a selected hero, the modifier
    /// keys and the few out-of-game commands apply any time, and the rest in game.
    /// </summary>
    private static InputContext GetContextForBind( KeyBind Bind )
    {
        string name = Bind.ToString();
        if ( name.StartsWith( "SpecialUnload_" ) ) return InputContext.ContextMenu_SpecialUnload;
        if ( name.StartsWith( "SelectionContextMenuTop_" ) ) return InputContext.ContextMenu_Selection_TopLevel;
        if ( name.StartsWith( "ContextMenu_Move_" ) ) return InputContext.ContextMenu_SpecialMove;
        if ( name.StartsWith( "ContextMenu_GiveResources_" ) ) return InputContext.ContextMenu_GiveResources;
        if ( name.StartsWith( "ContextMenu_TopLevel_" ) ) return InputContext.ContextMenu_TopLevel;
        if ( name.StartsWith( "ContextMenu_SwitchGalaxyLayout_" ) ) return InputContext.ContextMenu_SwitchGalaxyLayout;
        if ( name.StartsWith( "ContextMenu_ArcPlace_" ) ) return InputContext.ContextMenu_ArcPlace;
        if ( name.StartsWith( "Use" ) && name.EndsWith( "HeroAbility" ) ) return InputContext.WithHeroSelected;
        if ( name.StartsWith( "SetGalaxyDisplayModeTo_" ) || name.StartsWith( "SetGalaxyFilterTo_" ) ) return InputContext.GalaxyView;
        switch ( Bind )
        {
            case KeyBind.Ctrl:
            case KeyBind.Alt:
            case KeyBind.Shift:
            case KeyBind.ShowInGameMenu:
            case KeyBind.Debug:
            case KeyBind.TakeScreenshot:
            case KeyBind.SelectOrDeselectAllStartingPlanetsInLobby:
            case KeyBind.SwapLeftAndRightMouseButtons:
                return InputContext.AnyTime;
            case KeyBind.Stop:
            case KeyBind.Scrap:
            case KeyBind.AliasScrap:
            case KeyBind.UnloadAll:
            case KeyBind.AutoLoad:
            case KeyBind.AutoPicket:
            case KeyBind.GoThroughWormhole:
                return InputContext.WithSelection;
        }
        return InputContext.InGame;
    }

    private static void SetDefaultKeys( InputKeyBinding Binding )
    {
        KeyBind bind = Binding.Bind;
        if ( bind >= KeyBind.ControlGroup_0 && bind <= KeyBind.ControlGroup_9 )
        {
            Binding.KeyboardKey = KeyCode.Alpha0 + ( bind - KeyBind.ControlGroup_0 );
            return;
        }
        switch ( bind )
        {
            case KeyBind.Ctrl: Binding.KeyboardKey = KeyCode.LeftControl; break;
            case KeyBind.Alt: Binding.KeyboardKey = KeyCode.LeftAlt; break;
            case KeyBind.Shift: Binding.KeyboardKey = KeyCode.LeftShift; break;
            case KeyBind.ShowInGameMenu: Binding.KeyboardKey = KeyCode.Escape; break;
            case KeyBind.SimSpeedPlus: Binding.KeyboardKey = KeyCode.Equals; break;
            case KeyBind.SimSpeedMinus: Binding.KeyboardKey = KeyCode.Minus; break;
            case KeyBind.OpenChatPopup: Binding.KeyboardKey = KeyCode.Return; break;
            case KeyBind.AdvanceTutorial: Binding.KeyboardKey = KeyCode.Return; break;
            case KeyBind.SwitchBetweenPlanetAndGalaxyView: Binding.KeyboardKey = KeyCode.Space; break;
            case KeyBind.TakeScreenshot: Binding.KeyboardKey = KeyCode.F12; break;
            case KeyBind.InitiateTogglePauseGame: Binding.KeyboardKey = KeyCode.Pause; break;
            case KeyBind.Scrap: Binding.KeyboardKey = KeyCode.Delete; break;
            case KeyBind.SmoothZoomIn: Binding.KeyboardKey = KeyCode.KeypadPlus; break;
            case KeyBind.SmoothZoomOut: Binding.KeyboardKey = KeyCode.KeypadMinus; break;
            case KeyBind.ScrollUp: Binding.KeyboardKey = KeyCode.UpArrow; break;
            case KeyBind.ScrollDown: Binding.KeyboardKey = KeyCode.DownArrow; break;
            case KeyBind.ScrollLeft: Binding.KeyboardKey = KeyCode.LeftArrow; break;
            case KeyBind.ScrollRight: Binding.KeyboardKey = KeyCode.RightArrow; break;
            case KeyBind.AssignToControlGroup_UKB1: Binding.KeyboardKey = KeyCode.LeftControl; break;
            case KeyBind.MakeControlGroupAssignmentAdditive: Binding.KeyboardKey = KeyCode.LeftShift; break;
            case KeyBind.MakeControlGroupSelectionAdditive: Binding.KeyboardKey = KeyCode.LeftShift; break;
            case KeyBind.SelectionModifier_AddToSelection: Binding.KeyboardKey = KeyCode.LeftShift; break;
            case KeyBind.SelectionModifier_SelectAll: Binding.KeyboardKey = KeyCode.LeftControl; break;
            case KeyBind.BuildModifier_Build5: Binding.KeyboardKey = KeyCode.LeftShift; break;
            case KeyBind.BuildModifier_Build10: Binding.KeyboardKey = KeyCode.LeftControl; break;
        }
    }
    #endregion
}
