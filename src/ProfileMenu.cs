/*
 * Lists the saved player profiles in a toggle set and lets the user make one current, add, edit or
 * delete one, or return to the main menu. SubclassInit builds the controls once. SubclassPreShow
 * refills the set from GameSettings and preselects the current profile each time the window opens.
 * Choosing or deleting a profile writes GameSettings to disk at once, and choosing a profile or
 * closing hides this window and shows MainMenu.
 */
using System.Collections.Generic;
using UnityEngine;
public class ProfileMenu : AbstractZenmevelWindow
{
  public static ProfileMenu Instance = new ProfileMenu();
  private ZenmevelButtonToggleSet<PlayerProfile> profileButtonSet = null;
  private ProfileMenu() : base( WindowOrderTier.Bottom ) {
    AllowsDragging = false;
  }
  
  protected override void SubclassReinitializeForNewGame()
  {
  }

  protected override void SubclassInit()
  {
    ToolbarText = Language.Current.GetValue( "Profiles" );
    profileButtonSet = AddButtonToggleSet<PlayerProfile>( 
        350, 208, ZenmevelSize.Create( 350, 26 ), 
        null, delegate( PlayerProfile Item, bool IsDoubleClick )
    {
      // The set permits several selected items, so a click that leaves more than one selected
      // collapses the selection to just the clicked profile.
      if (profileButtonSet.SelectedItemCount > 1)
        {
            //sanity check... right now, this window allows multiple selection
            //but we don't want it to...
            profileButtonSet.ClearSelection();
            profileButtonSet.AddSelectedItem(Item);
        }
        // Double-clicking makes the clicked profile current immediately, without using the
        // SetSelected button.
        if(IsDoubleClick)
            ChangeSelection(Item);
    }, //mouse down
    delegate( PlayerProfile Item )
    {
      // The label is the player name, with the localized word for Current appended when this is
      // the active profile.
      return ZenmevelGUIContent.GetNextFree( Item.PlayerName + ( Game.Instance.GameSettings.CurrentProfile == Item ? " " + Language.Current.GetValue( "Current" ) : "" ) );
    }
    );
    BeginRow();
    AddButton(100, 26, Language.Current.GetValue("Close"), delegate
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    });
    AddLabel(20, 20, "");
    AddButton( 200, 26, Language.Current.GetValue( "SetSelected" ), delegate {
      // Passing null makes ChangeSelection use the single selected profile.
      ChangeSelection(null);
    } );
    EndRow();
    EndLayoutColumnAndStartAnother();
    AddButton(110, 26, Language.Current.GetValue("AddNew"), delegate () {
        ShouldBeDrawnNextGUIFrame = false;
        // Starts a blank profile with an empty name and the first available color; this code does
        // not add it to the profile list.
        EditProfileWindow.Instance.Show(new PlayerProfile("", Player.AvailableColors[0]));
    });
    AddButton( 110, 26, Language.Current.GetValue("EditSelected"), delegate () {
        var selectedProfiles = new List<PlayerProfile>( profileButtonSet.GetSelectedItems() );
        // Editing and deleting act only when exactly one profile is selected; otherwise the click
        // does nothing.
        if ( selectedProfiles.Count != 1 ) return;
        this.ShouldBeDrawnNextGUIFrame = false;
        EditProfileWindow.Instance.Show(selectedProfiles[0]);
    });
    AddButton(110, 26, Language.Current.GetValue("DeleteSelected"), delegate () {
      var selectedProfiles = new List<PlayerProfile>(profileButtonSet.GetSelectedItems());
      if (selectedProfiles.Count != 1) return;
      PlayerProfile profileForDelegate = selectedProfiles[0];
      ConfirmPopup.Instance.Show(Language.Current.GetValue("AreYouSure") + Language.Current.GetValue("DeleteThisProfile") + profileForDelegate.PlayerName + "'?",
          delegate { //confirm
            // After the removal is saved, the set is reloaded from the list so the deleted entry
            // disappears, and the selection is cleared.
            Game.Instance.GameSettings.PlayerProfiles.Remove(profileForDelegate);
            Game.Instance.GameSettings.SaveToDisk();
            profileButtonSet.SetItems(Game.Instance.GameSettings.PlayerProfiles);
            profileButtonSet.ClearSelection();
          },
          delegate { //cancel
          }
      );
    });
    
    SetFromControls();
  }

  /// <summary>
  /// With null, falls back to the sole selected profile, and returns without any change if zero or
  /// several are selected.
  /// </summary>
  private void ChangeSelection(PlayerProfile Item)
  {
      if (Item == null)
      {
        var selectedProfiles = new List<PlayerProfile>(profileButtonSet.GetSelectedItems());
        if (selectedProfiles.Count != 1) return;
        Item = selectedProfiles[0];
      }
      Game.Instance.GameSettings.CurrentProfile = Item;
      Game.Instance.GameSettings.SaveToDisk();
      this.ShouldBeDrawnNextGUIFrame = false;
      MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
  }

  protected override void SubclassPreShow()
  {
    // Reloaded on every show, so profiles added or edited elsewhere appear, and the current
    // profile starts selected.
    profileButtonSet.SetItems( Game.Instance.GameSettings.PlayerProfiles );
    profileButtonSet.ClearSelection();
    profileButtonSet.AddSelectedItem(Game.Instance.GameSettings.CurrentProfile);
  }
  protected override bool SubclassPreRender()
  {
    CenterWindow();
    return base.SubclassPreRender();
  }
}
