/// <summary>
/// Lets the player rebind one InputKeyBinding's primary key and two keyboard modifiers, opened
/// through Show with the binding to edit. Each change button only sets or clears
/// Game.Instance.GameSettings.Bindings.CurrentMapping and CurrentMappingType for this binding and
/// one slot, and the window never writes a captured key itself. SubclassPreRender rereads the
/// binding every frame, so button texts and "press key" labels follow whatever changes it.
/// SubclassPreShow snapshots the three keys so Cancel can restore them, while Save normalizes the
/// modifiers and writes settings to disk. Both exits clear the listening state and return to
/// InputBindingsMenu.
/// </summary>
public class EditInputBindingWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Sole instance; the constructor is private, so every caller shares this one window and its
    /// bindingToEdit.
    /// </summary>
    public static EditInputBindingWindow Instance = new EditInputBindingWindow();

    /// <summary>
    /// Null until Show sets it, yet SubclassPreShow, SubclassPreRender and the Save and Cancel
    /// handlers all dereference it.
    /// </summary>
    private InputBindings.InputKeyBinding bindingToEdit = null;

    private ZenmevelLabel bindingNameLabel = null;
    private ZenmevelLabel bindingDescriptionLabel = null;
    private ZenmevelLabel bindingContextLabel = null;
    private ZenmevelLabel binidngCurrentBindLabel = null;

    private ZenmevelButton keybordModifier1ChangeButton = null;
    private ZenmevelButton keybordModifier2ChangeButton = null;
    private ZenmevelButton primaryKeyChangeButton = null;

    /// <summary>
    /// Each prompt label is shown only while its own row is the one listening for input;
    /// SubclassPreRender sets its visibility every frame.
    /// </summary>
    private ZenmevelLabel keyboardModifier1ChangingMessageLabel = null;
    private ZenmevelLabel keyboardModifier2ChangingMessageLabel = null;
    private ZenmevelLabel primaryChangingMessageLabel = null;

    //Store the temporaryBinds and restore them if 'cancel' is pressed
    private UnityEngine.KeyCode temporaryKeyboardModifier1 = UnityEngine.KeyCode.None;
    private UnityEngine.KeyCode temporaryKeyboardModifier2 = UnityEngine.KeyCode.None;
    private UnityEngine.KeyCode temporaryPrimaryKey = UnityEngine.KeyCode.None;



    private EditInputBindingWindow() : base(WindowOrderTier.Bottom)
    {
        // SubclassPreRender recenters the window every frame, so a dragged position would not
        // persist anyway.
        this.AllowsDragging = false;
        // Flagged as HUD-suppressing; MessageLogButtonWindow hides itself whenever
        // ZenmevelGUIManager reports such a window open.
        this.SuppressesGameHUD = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        //Do nothing
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_EditInputBinding");

        //Display chosen bind name, description, and current key binding
        bindingNameLabel = this.AddLabel(500, 20, "");
        bindingDescriptionLabel = this.AddLabel(500, 120, "");
        bindingContextLabel = this.AddLabel(500, 20, "");
        binidngCurrentBindLabel = this.AddLabel(500, 20, "");

        // Empty label used as a vertical spacer between the info labels and the key rows.
        this.AddLabel(20, 30, "");

        //first Modifier key binding row
        this.BeginRow();
        this.AddLabel(150, 20, Language.Current.GetValue("EditInputBinding_Modifier1"));
        // Toggle: if this binding is already listening on modifier 1, a click stops listening, and
        // a right-click also clears the key to None; otherwise it starts listening on modifier 1.
        // A click here while another row listens takes the else branch and moves listening to this
        // row, e.g. type Keyboard becomes KeyboardModifier1.
        this.keybordModifier1ChangeButton = this.AddButton(200, 26, "", delegate
        {
            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier1)
            {
                if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right)
                    bindingToEdit.KeyboardModifierKey1 = UnityEngine.KeyCode.None; //reset the key if right-clicked
                Game.Instance.GameSettings.Bindings.CurrentMapping = null; //reset the current binding so its no longer listening for input
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; //This will also cause the ModifierKey1 to be changed
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier1;
            }
        });
        keyboardModifier1ChangingMessageLabel = this.AddLabel(150, 50, Language.Current.GetValue("EditInputBinding_PressDesiredKey"));
        this.EndRow();


        //Modifier key binding row
        this.BeginRow();
        this.AddLabel(150, 20, Language.Current.GetValue("EditInputBinding_Modifier2"));
        // Same toggle as the modifier 1 row, keyed on KeyboardModifier2 and clearing
        // KeyboardModifierKey2 on right-click.
        this.keybordModifier2ChangeButton = this.AddButton(200, 26, "", delegate
        {
            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier2)
            {
                if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right)
                    bindingToEdit.KeyboardModifierKey2 = UnityEngine.KeyCode.None; //reset the key if right-clicked
                Game.Instance.GameSettings.Bindings.CurrentMapping = null; //reset the current binding so its no longer listening for input
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; //This will also cause the ModifierKey2 to be changed
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier2;
            }
        });
        keyboardModifier2ChangingMessageLabel = this.AddLabel(150, 50, Language.Current.GetValue("EditInputBinding_PressDesiredKey"));
        this.EndRow();

        //Primary key binding row
        this.BeginRow();
        this.AddLabel(150, 20, Language.Current.GetValue("EditInputBinding_PrimaryKey"));
        // Same toggle for the primary key, keyed on KeyBindMappingType.Keyboard and clearing
        // KeyboardKey on right-click.
        this.primaryKeyChangeButton = this.AddButton(200, 26, "", delegate
        {
            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard)
            {
                if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right)
                    bindingToEdit.KeyboardKey = UnityEngine.KeyCode.None; //reset the key if right-clicked
                Game.Instance.GameSettings.Bindings.CurrentMapping = null; //reset the current binding so its no longer listening for input
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; //This will also cause the KeyboardKey to be changed
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Keyboard;
            }
        });
        primaryChangingMessageLabel = this.AddLabel(150, 50, Language.Current.GetValue("EditInputBinding_PressDesiredKey"));
        this.EndRow();
        
        //Bottom control buttons
        this.AddLabel(20, 30, "");
        this.BeginRow();
        this.AddButton(150, 26, Language.Current.GetValue("Save"), delegate
        {
            Game.Instance.GameSettings.Bindings.CurrentMapping = null; //Make sure we aren't listening still
            Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            // Moves a lone second modifier into the first slot, e.g. Mod1 None and Mod2 LeftShift
            // become Mod1 LeftShift and Mod2 None, so a binding with one modifier always has it in
            // slot 1 when saved.
            if (bindingToEdit.KeyboardModifierKey1 == UnityEngine.KeyCode.None && bindingToEdit.KeyboardModifierKey2 != UnityEngine.KeyCode.None)
            {
                bindingToEdit.KeyboardModifierKey1 = bindingToEdit.KeyboardModifierKey2;
                bindingToEdit.KeyboardModifierKey2 = UnityEngine.KeyCode.None;
            }
            // Settings reach disk only through Save; Cancel never calls SaveToDisk.
            Game.Instance.GameSettings.SaveToDisk();
            this.ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.AddLabel(20, 20, "");
        this.AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate
        {
            Game.Instance.GameSettings.Bindings.CurrentMapping = null; //Make sure we aren't listening still
            Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            //Revert all changes we may have made before canceling
            bindingToEdit.KeyboardKey = temporaryPrimaryKey;
            bindingToEdit.KeyboardModifierKey1 = temporaryKeyboardModifier1;
            bindingToEdit.KeyboardModifierKey2 = temporaryKeyboardModifier2;

            this.ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.EndRow();

        this.SetFromControls();
    }

    //Populate data in the window for user review
    protected override void SubclassPreShow()
    {
        // Name and description come from KeyBindData for the binding's Bind; the context label
        // uses the localization key "InputContext_" followed by the InputContext enum name.
        KeyBindData data = KeyBindData.GetDataForBind(bindingToEdit.Bind);
        bindingNameLabel.SetText(data.Name);
        bindingDescriptionLabel.SetText(data.Description);
        bindingContextLabel.SetText(Language.Current.GetValue("InputContext_" + bindingToEdit.InputContext.ToString()));
        binidngCurrentBindLabel.SetText(bindingToEdit.GetHumanReadableDescription());

        // Snapshot of the keys at this point; the Cancel handler writes exactly these three values
        // back.
        temporaryPrimaryKey = bindingToEdit.KeyboardKey;
        temporaryKeyboardModifier1 = bindingToEdit.KeyboardModifierKey1;
        temporaryKeyboardModifier2 = bindingToEdit.KeyboardModifierKey2;
    }


    protected override bool SubclassPreRender()
    {
        this.CenterWindow();

        // Refreshed every frame, so a key captured while listening shows on its button without
        // reopening the window.
        this.primaryKeyChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardKey));
        this.keybordModifier1ChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardModifierKey1));
        this.keybordModifier2ChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardModifierKey2));

        // At most one prompt can be visible at once, because CurrentMappingType holds a single
        // value and each test requires a different one.
        primaryChangingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard;
        keyboardModifier1ChangingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier1;
        keyboardModifier2ChangingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier2;

        return base.SubclassPreRender();
    }

    /// <summary>
    /// Only marks the window for drawing and stores the binding; the display text and the Cancel
    /// snapshot are filled in SubclassPreShow, not here.
    /// </summary>
    public void Show(InputBindings.InputKeyBinding BindingToEdit)
    {
        this.ShouldBeDrawnNextGUIFrame = true;
        bindingToEdit = BindingToEdit;
    }
}
