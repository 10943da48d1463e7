/*
 * Shows a centred, non-draggable window with eight player rows (name, active or disabled state,
 * role, colour) and Cancel and Save buttons. Each ManagePlayersLineItem owns one row's controls.
 * SubclassPreShow copies players 0 to 7 of Game.Instance.players into those rows, and Save reads
 * them back by the same index. Save validates every row, then checks every role change, and only
 * after both pass does it write an autosave, apply the edits, hide the window and start a full
 * sync. The window hides itself unless this machine is the non-sim host and no tutorial is
 * running.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;

public class ManagePlayersMenu : AbstractZenmevelWindow
{
    //singleton pattern
    public static ManagePlayersMenu Instance = new ManagePlayersMenu();

    /// <summary>
    /// Row i edits Game.Instance.players[i]. SubclassInit fills the list once with eight rows.
    /// </summary>
    private readonly List<ManagePlayersLineItem> lineItems = new List<ManagePlayersLineItem>();

    //this initializes all the common data
    private ManagePlayersMenu() : base( WindowOrderTier.Bottom )
	{
        AllowsDragging = false;
        SuppressesGameHUD = true;
    }

    //when the game restarts, we have to re-initialize any pointers to the game world (we don't need to do this for
    //anything in our init() function, just stuff that persists from game to game; another alternative
    //to this approach would be resetting this object's pointer to null after each game ends).
	protected override void SubclassReinitializeForNewGame() {}

    public override void PerformPreGUILogic()
    {
        // Runs before each GUI pass. On a non-host machine or during a tutorial, clearing
        // ShouldBeDrawnNextGUIFrame here keeps the window from staying open.
        if ( !Game.Instance.IsGameHostNonSim || Game.Instance.CurrentTutorial!=null )
            ShouldBeDrawnNextGUIFrame = false;
    }

    //this is where we define each control in the window. 
	protected override void SubclassInit()
    {
		AddLabel( 300, 20, Language.Current.GetValue("ManagePlayers") );

        // Eight rows, one per player slot 0 to 7. Each line item adds its controls inside the row
        // opened by BeginRow.
        for (int i = 0; i < 8; i++)
        {
            BeginRow();
            lineItems.Add(new ManagePlayersLineItem(this));
            EndRow();
        }

        BeginRow();
        // The empty label is a 76-wide spacer in front of the two buttons.
        AddLabel(76, 20,"");
        // Cancel only hides the window. Edits stay in the controls until SubclassPreShow
        // overwrites them from the players.
        AddButton(100, 40, Language.Current.GetValue("Cancel"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            Game.Instance.InputMode = InputMode.Normal;
            this.ShouldBeDrawnNextGUIFrame = false;
        });

        AddButton(100, 40, Language.Current.GetValue("Save"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);

            // check the validity of the selections
            Player aPlayer;
            ManagePlayersLineItem lineItem;

            // This first pass only collects flags, so nothing changes until every check below has
            // passed.
            int activePlayerCount = 0;
            bool duplicateNames = false;
            bool duplicateColors = false;
            bool missingColors = false;
            bool activePlayerWithNoRole = false;

            Dictionary<string, bool> colorsSeen = new Dictionary<string, bool>();
            Dictionary<Color, bool> hexSeen = new Dictionary<Color, bool>();

            // validate the checkbox states
            for (int i = 0; i < lineItems.Count; i++)
            {
                aPlayer = Game.Instance.players[i];
                lineItem = lineItems[i];

                // Only Active rows take part, so disabled rows may share names or colours.
                if (lineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active)
                {
                    activePlayerCount++;

                    // colorsSeen is keyed by the name text. If two active rows are both named
                    // "Blue", the second one sets duplicateNames.
                    if (colorsSeen.ContainsKey(lineItem.NameTextbox.GetText())) duplicateNames = true;
                    colorsSeen[lineItem.NameTextbox.GetText()] = true;

                    // hexSeen is keyed by the selected Color value, so two active rows with the
                    // same colour flag a duplicate.
                    if (hexSeen.ContainsKey(lineItem.ColorSelect.GetSelectedItem())) duplicateColors = true;
                    hexSeen[lineItem.ColorSelect.GetSelectedItem()] = true;

                    // An active row needs a selected role, and that role must not be None.
                    if (lineItem.RoleSelect.GetSelectedItem() == null || lineItem.RoleSelect.GetSelectedItem().Role == HumanPlayerRole.None)
                        activePlayerWithNoRole = true;
                }
            }

            // we should always have at least one human
            if (activePlayerCount < 1)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue(
                    "ManagePlayers_OnePlayerHeader"),
                    Language.Current.GetValue("ManagePlayers_OnePlayerText"));
                return;
            }

            // The checks run in this order. Only the first failing check shows its popup, and it
            // returns before any player is touched.
            if (activePlayerWithNoRole)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue(
                    "ManagePlayers_HasActivePlayerWithNoRoleHeader"),
                    Language.Current.GetValue("ManagePlayers_HasActivePlayerWithNoRoleText"));
                return;
            }

            // check for dupe names

            if (duplicateNames)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue(
                    "ManagePlayers_DupeNamesHeader"), 
                    Language.Current.GetValue("ManagePlayers_DupeNamesText"));
                return;
            }

            if (duplicateColors)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue(
                    "ManagePlayers_DupeColorsHeader"),
                    Language.Current.GetValue("ManagePlayers_DupeColorsText"));
                return;
            }

            if (missingColors)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue(
                    "ManagePlayers_MissColorsHeader"),
                    Language.Current.GetValue("ManagePlayers_MissColorsText"));
                return;
            }

            // This second pass tests each role change against the state the row is about to get.
            // It modifies no player, so one rejected switch leaves all eight players as they were.
            for ( int i = 0; i < lineItems.Count; i++ )
            {
                aPlayer = Game.Instance.players[i];
                lineItem = lineItems[i];

                // set the player type
                PlayerType newState;
                if (lineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active)
                    newState = PlayerType.Player;
                else
                    newState = PlayerType.Closed;

                HumanPlayerRoleData newRole = lineItem.RoleSelect.GetSelectedItem();
                // A disabled slot may have no role selected; such a slot keeps its current role.
                if (newRole != null && aPlayer.HumanPlayerRole != newRole.Role 
                    && !aPlayer.GetMayChangeToRole(newRole, newState))
                {
                    // The popup names the player and the localized old and new roles, looked up
                    // through "ManagePlayers_HumanPlayerRole_" plus the role.
                    Game.Instance.ShowModelessPopup(
                        Language.Current.GetValue("ManagePlayers_InvalidRoleSwitchHeader"),
                        string.Format(Language.Current.GetValue("ManagePlayers_InvalidRoleSwitchText"),
                            aPlayer.Name,
                            Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + aPlayer.HumanPlayerRole),
                            Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + newRole.Role)
                    ));
                    return;
                }
            }

            //save prior to any changes
            Game.Instance.DoSaveGame(Configuration.GetLocalApplicationDataFolder() + @"\Save\" + Language.Current.GetValue("Autosave") + "_" + Language.Current.GetValue("Autosave_PrePlayerEdit") + ".sav",true);

            for ( int i = 0; i < lineItems.Count; i++ )
            {
                aPlayer = Game.Instance.players[i];
                lineItem = lineItems[i];

                // Name and colour are copied for every row, disabled ones included.
                aPlayer.Name = lineItem.NameTextbox.GetText();

                aPlayer.Color = lineItem.ColorSelect.GetSelectedItem();

                // set the player type
                if ( lineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active )
                    aPlayer.Type = PlayerType.Player;
                else
                    aPlayer.Type = PlayerType.Closed;

                HumanPlayerRoleData newRole = lineItem.RoleSelect.GetSelectedItem();
                // Type was set just above, so the check receives the same state the check pass
                // used. A null role keeps the player's current role.
                if (newRole != null && aPlayer.HumanPlayerRole != newRole.Role && aPlayer.GetMayChangeToRole(newRole, aPlayer.Type))
                    aPlayer.HumanPlayerRole = newRole.Role;
            }
            this.ShouldBeDrawnNextGUIFrame = false;

            // The full sync runs only after all eight players have been updated.
            Game.Instance.DoFullSync(false, false, -1, true);
        });
        EndRow();

        SetFromControls();
    }

    /// <summary>
    /// Refills every row from the live player data and replaces whatever the controls held. This is
    /// why Cancel needs no undo step.
    /// </summary>
    protected override void SubclassPreShow()
    {
        Player aPlayer;
        ManagePlayersLineItem lineItem;

        for ( int i = 0; i < lineItems.Count; i++ ) {
            aPlayer = Game.Instance.players[i];
            lineItem = lineItems[i];

            lineItem.NameTextbox.SetText(aPlayer.Name);
            lineItem.ColorSelect.SetSelectedItem(aPlayer.Color);
            // If no colour ended up selected, the first colour in the list is picked, so the
            // colour control is never empty.
            lineItem.ColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            if (aPlayer.Type == PlayerType.Player)
                lineItem.StateSelect.SetSelectedItem(ManagePlayersLineItem.LineItemState.Active);
            else
                lineItem.StateSelect.SetSelectedItem(ManagePlayersLineItem.LineItemState.Disabled);
            // Role items are reset on every show so the list follows the expansions enabled now.
            // The selection is then looked up by the role's integer value.
            lineItem.RoleSelect.SetItems(HumanPlayerRoleData.ListForEnabledExpansions);
            lineItem.RoleSelect.SetSelectedItem(HumanPlayerRoleData.Lookup[(int)aPlayer.HumanPlayerRole]);
        }
    }

    protected override bool SubclassPreRender()
    {
        // Recentres before each render, then returns the base class's result.
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}

/// <summary>
/// A row holding a textbox and dropdowns
/// used in the (custom) ManagePlayersMenu
/// </summary>
public class ManagePlayersLineItem
{
    /// <summary>
    /// Label for the Status list/select - state of the player ( Active/Disabled )
    /// </summary>
    public enum LineItemState { Active, Disabled };

    /// <summary>
    /// One shared, fixed list used by every row's state dropdown, ordered Active then Disabled.
    /// </summary>
    private static readonly List<LineItemState> StateList;
    static ManagePlayersLineItem()
    {
        StateList = new List<LineItemState>();
        StateList.Add(LineItemState.Active);
        StateList.Add(LineItemState.Disabled);
    }

    /// <summary>
    /// The Active/Disabled dropdown
    /// </summary>
    public readonly ZenmevelSingleSelectDropdown<LineItemState> StateSelect = null;

    /// <summary>
    /// The player "Role" list
    /// </summary>
    public readonly ZenmevelSingleSelectDropdown<HumanPlayerRoleData> RoleSelect = null;

    /// <summary>
    /// The "Player name" textbox
    /// </summary>
    public readonly ZenmevelTextbox NameTextbox = null;

    /// <summary>
    /// The player color select a.k.a. "dropdown"
    /// </summary>
    public readonly ZenmevelSingleSelectDropdown<Color> ColorSelect = null;

    /// <summary>
    /// Constructs a new textbox and set of drop downs for the AbstractZenmevelWindow
    /// </summary>
    public ManagePlayersLineItem(AbstractZenmevelWindow ParentWindow)
    {
        // Adds the row's controls to ParentWindow in this order: name, state, role, colour.
        this.NameTextbox = ParentWindow.AddTextbox(150, 26, "");
        // State labels come from keys such as "ManagePlayers_StatusActive".
        this.StateSelect = ParentWindow.AddSingleSelect<LineItemState>(100, 26, StateList, null,
            delegate(LineItemState Item, bool IsForExpandedList)
            {
                return Language.Current.GetValue("ManagePlayers_Status" + Item);
            }
        );
        // The role control starts with no items; SubclassPreShow supplies them each time.
        this.RoleSelect = ParentWindow.AddSingleSelect<HumanPlayerRoleData>(130, 26, null, null,
            delegate(HumanPlayerRoleData Item, bool IsForExpandedList)
            {
                return Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + Item.Role);
            }
        );
        // Colour entries are drawn as solid-colour textures rather than text, taken from
        // Player.AvailableColors.
        this.ColorSelect = ParentWindow.AddSingleSelect<Color>(25, 26, Player.AvailableColors, null,
            delegate(Color Item, bool IsForExpandedList)
            {
                return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
            }
        );
        // Insets the colour swatch by 3 on each axis inside the 25-by-26 control.
        this.ColorSelect.InternalContentDrawingOffsetX = 3;
        this.ColorSelect.InternalContentDrawingOffsetY = 3;
    }
}
