/*
 * Edits or creates a player profile through one shared window. Show stores the profile and notes
 * whether the settings had no profiles yet. SubclassPreShow copies the profile's name and colour
 * into the controls and picks the title. The Save handler writes the controls back, adds the
 * profile to the settings list if it is missing, and saves the settings to disk. Show must be
 * given a non-null profile before the window is drawn, because SubclassPreShow and Save read its
 * fields.
 */
using UnityEngine;

public class EditProfileWindow : AbstractZenmevelWindow
{
    public static EditProfileWindow Instance = new EditProfileWindow();

    private PlayerProfile profileToEdit = null;

    /// <summary>
    /// Captured in Show and not re-read at save time, because Save adds the profile to the list and
    /// would change the count before the later branches read it.
    /// </summary>
    private bool gameSettingsHadNoProfilesWhenShown = false;

    /// <summary>
    /// The constructor is private, so Instance is the only window. It cannot be dragged, and
    /// SubclassPreRender recentres it every frame.
    /// </summary>
    private EditProfileWindow() : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
    }

    ZenmevelTextbox profileNameTextbox = null;
    ZenmevelSingleSelectDropdown<Color> profilePreferredColorSelect = null;
    ZenmevelButton cancelButton = null;
    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("EditInfo");

        this.BeginRow();
        this.AddLabel(150, 20, Language.Current.GetValue("PlayerName"));
        this.profileNameTextbox = this.AddTextbox(200, 26, "");
        this.profileNameTextbox.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        this.EndRow();

        this.BeginRow();
        this.AddLabel(150, 20, Language.Current.GetValue("PreferredColor"));
        //the 26 box makes the cells nice and square
        this.profilePreferredColorSelect = this.AddSingleSelect(25, 26, Player.AvailableColors, null,
            
        delegate (Color Item, bool IsForExpandedList) //Contents
            {
                // Each colour cell draws as a solid 16-pixel texture of that colour, both in the
                // closed box and in the expanded list.
                return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
            });
        
        this.profilePreferredColorSelect.InternalContentDrawingOffsetX = 3;
        this.profilePreferredColorSelect.InternalContentDrawingOffsetY = 3;

        this.EndRow();

        this.BeginRow();
        this.AddLabel(100, 20, "");

        this.cancelButton = this.AddButton(115, 26, Language.Current.GetValue("Cancel"),
            //On Clicked
            delegate
            {
                // Cancel leaves the profile untouched and hands display back to ProfileMenu. The
                // button is hidden when the window was opened with no profiles.
                this.ShouldBeDrawnNextGUIFrame = false;
                ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            });

        this.AddLabel(20, 20, "");

        this.AddButton(115, 26, Language.Current.GetValue("Save"),
            //On Clicked
            delegate
            {
                string newName = this.profileNameTextbox.GetText();
                // The name is sanitized, then written back into the textbox so the user sees the
                // stored form. A name that is blank after trimming only shows a popup and leaves
                // the window open.
                newName = Configuration.GetSanitizedStringForStringBasedSerialization(newName);
                this.profileNameTextbox.SetText(newName);

                if (newName.Trim() == "")
                {
                    Popup.Instance.Show(Language.Current.GetValue("PlayerNameCannotBeBlank"));
                }
                else
                {
                    this.profileToEdit.PlayerName = newName;
                    this.profileToEdit.PreferredColor = this.profilePreferredColorSelect.GetSelectedItem();
                    // The Contains check keeps an edited profile from being added a second time.
                    if(!Game.Instance.GameSettings.PlayerProfiles.Contains(this.profileToEdit))
                        Game.Instance.GameSettings.PlayerProfiles.Add(this.profileToEdit);
                    if(this.gameSettingsHadNoProfilesWhenShown)
                        Game.Instance.GameSettings.CurrentProfile = this.profileToEdit;

                    Game.Instance.GameSettings.SaveToDisk();

                    this.ShouldBeDrawnNextGUIFrame = false;

                    // For a first-ever profile there is no profile menu to return to. The window
                    // closes and opens the license keys window only in trial mode.
                    if (!this.gameSettingsHadNoProfilesWhenShown)
                        ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
                    else
                    {
                        if (Game.Instance.IsTrialModeBaseGame)
                            LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                    }
                    
                }
            });

        this.EndRow();

        this.SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // An existing profile gets the edit title. A new profile gets the first-profile title when
        // the list was empty at Show, and the add title otherwise.
        if (Game.Instance.GameSettings.PlayerProfiles.Contains(this.profileToEdit))
            this.ToolbarText = Language.Current.GetValue("EditInfo");
        else if (this.gameSettingsHadNoProfilesWhenShown)
            this.ToolbarText = Language.Current.GetValue("CreateFirstProfile");
        else
            this.ToolbarText = Language.Current.GetValue("AddInfo");

        this.profileNameTextbox.SetText(this.profileToEdit.PlayerName);
        this.profilePreferredColorSelect.SetSelectedItem(this.profileToEdit.PreferredColor);
        this.cancelButton.IsVisible = !this.gameSettingsHadNoProfilesWhenShown;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();

        return base.SubclassPreRender();
    }

    public void Show(PlayerProfile ProfileToEdit)
    {
        this.ShouldBeDrawnNextGUIFrame = true;

        this.profileToEdit = ProfileToEdit;
        this.gameSettingsHadNoProfilesWhenShown = Game.Instance.GameSettings.PlayerProfiles.Count == 0;
    }
}
