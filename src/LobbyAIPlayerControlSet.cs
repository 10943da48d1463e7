/*
 * Builds and manages one lobby row of dropdowns for a single AI player: primary and secondary AI
 * type, difficulty, color and handicap. The constructor adds the controls to the parent window and
 * stacks the two AI type dropdowns in one vertical group. It wires every change callback to
 * HandleChangeToAIPlayer, which copies all selections onto the matching game player and sends an
 * update when this machine is the host. Both AI type dropdowns are created without items, so
 * Initialize must run before they can be used. Three accessibility settings, read by the labels,
 * the tooltips and the hidden-stat flags, lock or hide values set by a preset.
 * UpdatePositionForPreRender places the secondary dropdown and sets whether it is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyAIPlayerControlSet
{
    /// <summary>
    /// Index into Game.Instance.players used by HandleChangeToAIPlayer; the value 9 also gets
    /// special placement in UpdatePositionForPreRender.
    /// </summary>
    public readonly int PlayerNumber;

    public readonly ZenmevelSingleSelectDropdown<AITypeData> PlayerAITypeSelect;
    public readonly ZenmevelSingleSelectDropdown<AITypeData> PlayerSecondaryAITypeSelect;
    public readonly ZenmevelSingleSelectDropdown<FInt> PlayerAIDifficultySelect;
    public readonly ZenmevelSingleSelectDropdown<Color> PlayerColorSelect;
    public readonly ZenmevelSingleSelectDropdown<int> PlayerHandicapSelect;
    
    /// <summary>
    /// The constructor sets all three to Normal. The secondary AI type has no setting of its own
    /// and follows accessibility_AIType.
    /// </summary>
    private LobbySettingAccessibility accessibility_AIType;
    private LobbySettingAccessibility accessibility_AIDifficulty;
    private LobbySettingAccessibility accessibility_Handicap;

    /// <summary>
    /// Setting this also enables or disables both AI type dropdowns. Only Normal leaves them
    /// enabled, so ShowButLock and LockAndDoNotShow both disable them.
    /// </summary>
    public LobbySettingAccessibility Accessibility_AIType
    {
        get
        {
            return this.accessibility_AIType;
        }
        set
        {
            this.accessibility_AIType = value;
            this.PlayerAITypeSelect.IsEnabled = this.accessibility_AIType == LobbySettingAccessibility.Normal;
            this.PlayerSecondaryAITypeSelect.IsEnabled = this.accessibility_AIType == LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_AIDifficulty
    {
        get
        {
            return this.accessibility_AIDifficulty;
        }
        set
        {
            this.accessibility_AIDifficulty = value;
            this.PlayerAIDifficultySelect.IsEnabled = this.accessibility_AIDifficulty == LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_AIHandicap
    {
        get
        {
            return this.accessibility_Handicap;
        }
        set
        {
            this.accessibility_Handicap = value;
            this.PlayerHandicapSelect.IsEnabled = this.accessibility_Handicap == LobbySettingAccessibility.Normal;
        }
    }

    /// <summary>
    /// Controls are added in the order they are laid out in the row. Color has no accessibility
    /// setting and no tooltip, so it is never locked or hidden here.
    /// </summary>
    public LobbyAIPlayerControlSet( AbstractZenmevelWindow ParentWindow, int PlayerNumber )
    {
        this.PlayerAITypeSelect = null;
        this.PlayerSecondaryAITypeSelect = null;
        this.PlayerAIDifficultySelect = null;
        this.PlayerColorSelect = null;
        this.PlayerHandicapSelect = null;

        this.accessibility_AIType = LobbySettingAccessibility.Normal;
        this.accessibility_AIDifficulty = LobbySettingAccessibility.Normal;
        this.accessibility_Handicap = LobbySettingAccessibility.Normal;

        this.PlayerNumber = PlayerNumber;

        ParentWindow.BeginVerticalGroupWithinRow();
        // Created with a null item list; Initialize later fills it from AITypeData.WorkingList.
        this.PlayerAITypeSelect = ParentWindow.AddSingleSelect<AITypeData>( 200, 26, null,
            delegate( AITypeData Item, AITypeData OldItem )
            {
                this.HandleChangeToAIPlayer();
            },
            delegate( AITypeData Item, bool IsForExpandedList )
            {
                // When hidden by a preset, the placeholder replaces the name both in the closed
                // box and in the expanded list, so no row shows the actual type.
                if ( this.Accessibility_AIType == LobbySettingAccessibility.LockAndDoNotShow )
                    return Language.Current.GetValue( "HiddenByPreset_Inline" );
                return Item.Name;
            }
        );
        this.PlayerAITypeSelect.SetItemMouseoverDelegate( delegate( AITypeData Item )
        {
            // Adds nothing while a different dropdown is expanded. When no dropdown is expanded,
            // or this one is, the tooltip is shown.
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null &&
                ZenmevelGUIManager.Instance.ExpandedDropdown != this.PlayerAITypeSelect)
                return;
            string toReturn = "";
            // ShowButLock gives the lock notice, a blank line, then the title, description and
            // item text. LockAndDoNotShow gives only the hidden notice. Normal gives the title,
            // description and item text.
            switch ( this.Accessibility_AIType )
            {
                case LobbySettingAccessibility.ShowButLock:
                    toReturn = Language.Current.GetValue( "LockedByPreset_Tooltip" ) + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    toReturn = Language.Current.GetValue( "HiddenByPreset_Tooltip" );
                    break;
            }
            if ( this.Accessibility_AIType != LobbySettingAccessibility.LockAndDoNotShow )
                toReturn += Language.Current.GetValue( "TAIType" ) + "\n" + Language.Current.GetValue( "DAIType" ) + "\n" + Item.Description;

            ZenmevelGUIManager.Instance.AddLineToNextTooltip( toReturn, TooltipLinePriorityType.DropdownItem,
                ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY() );
        } );
        this.PlayerAITypeSelect.AmountToAddToPopupWidth = 100;

        this.PlayerSecondaryAITypeSelect = ParentWindow.AddSingleSelect<AITypeData>( 200, 26, null,
            delegate( AITypeData Item, AITypeData OldItem )
            {
                this.HandleChangeToAIPlayer();
            },
            delegate( AITypeData Item, bool IsForExpandedList )
            {
                // A null item is the "none" entry that Initialize puts at index 0. It is checked
                // before the hidden test, so "none" still reads as none even under
                // LockAndDoNotShow.
                if ( Item == null )
                    return Language.Current.GetValue( "AISecondaryType_None" );
                else if ( this.Accessibility_AIType == LobbySettingAccessibility.LockAndDoNotShow )
                    return Language.Current.GetValue( "HiddenByPreset_Inline" );
                return Item.Name;
            }
        );
        this.PlayerSecondaryAITypeSelect.SetItemMouseoverDelegate( delegate( AITypeData Item )
        {
            // No tooltip while the secondary is invisible or the Vengeance expansion is off.
            // UpdatePositionForPreRender ties that visibility to the same expansion flag.
            if ( !this.PlayerSecondaryAITypeSelect.IsVisible || !Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] )
                return;
            else if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null &&
                ZenmevelGUIManager.Instance.ExpandedDropdown != this.PlayerSecondaryAITypeSelect )
                return;
            string toReturn = "";
            switch ( this.Accessibility_AIType )
            {
                case LobbySettingAccessibility.ShowButLock:
                    toReturn += Language.Current.GetValue( "LockedByPreset_Tooltip" ) + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    toReturn += Language.Current.GetValue( "HiddenByPreset_Tooltip" );
                    break;
            }
            // For the "none" entry, the last tooltip line is empty.
            if ( this.Accessibility_AIType != LobbySettingAccessibility.LockAndDoNotShow )
                toReturn += Language.Current.GetValue( "TAIType" ) + "\n" + Language.Current.GetValue( "SecondaryAIType" )
                    + "\n" + ( Item == null ? "" : Item.Description );

            ZenmevelGUIManager.Instance.AddLineToNextTooltip( toReturn, TooltipLinePriorityType.DropdownItem,
                ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY() );
        } );
        this.PlayerSecondaryAITypeSelect.AmountToAddToPopupWidth = 100;
        ParentWindow.EndVerticalGroupWithinRow();

        this.PlayerAIDifficultySelect = ParentWindow.AddSingleSelect<FInt>( 90, 26, Configuration.ValidPlayerAIDifficulties,
            delegate( FInt Item, FInt OldItem )
            {
                this.HandleChangeToAIPlayer();
            },
            delegate( FInt Item, bool IsForExpandedList )
            {
                if ( this.Accessibility_AIDifficulty == LobbySettingAccessibility.LockAndDoNotShow )
                    return Language.Current.GetValue( "HiddenByPreset_InlineShort" );
                // The language key is built from the value formatted as "0.#": 2.5 gives
                // "AIDifficulty_2.5" and 3 gives "AIDifficulty_3". Each entry in
                // ValidPlayerAIDifficulties therefore needs a matching key.
                return Language.Current.GetValue( "AIDifficulty_" + Item.ToDoubleNonSim().ToString( "0.#" ) );
            }
        );
        this.PlayerAIDifficultySelect.SetItemMouseoverDelegate( delegate( FInt Item )
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null &&
                ZenmevelGUIManager.Instance.ExpandedDropdown != this.PlayerAIDifficultySelect)
                return;
            string toReturn = "";
            switch ( this.Accessibility_AIDifficulty )
            {
                case LobbySettingAccessibility.ShowButLock:
                    toReturn = Language.Current.GetValue( "LockedByPreset_Tooltip" ) + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    toReturn = Language.Current.GetValue( "HiddenByPreset_Tooltip" );
                    break;
            }
            // The tooltip text does not depend on which difficulty is hovered.
            if ( this.Accessibility_AIDifficulty != LobbySettingAccessibility.LockAndDoNotShow )
                toReturn += Language.Current.GetValue( "TAIDiff" ) + "\n" + Language.Current.GetValue( "DAIDiff" ) + "\n" + Language.Current.GetValue( "NAIDiff" );

            ZenmevelGUIManager.Instance.AddLineToNextTooltip( toReturn, TooltipLinePriorityType.DropdownItem,
                ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY() );
        } );
        this.PlayerAIDifficultySelect.AmountToAddToPopupWidth = 50;

        this.PlayerColorSelect = ParentWindow.AddSingleSelect<Color>( 25, 26, Player.AvailableColors,
            delegate( Color Item, Color OldItem )
            {
                this.HandleChangeToAIPlayer();
            },
            delegate( Color Item, bool IsForExpandedList )
            {
                // Draws a 16-pixel solid swatch of the color instead of text.
                return ColorMath.GetSolidColorTexture_SideLength16_Alpha1( Item );
            }
        );
        // Insets the swatch 3 pixels right and down inside the 25-by-26 box.
        this.PlayerColorSelect.InternalContentDrawingOffsetX = 3;
        this.PlayerColorSelect.InternalContentDrawingOffsetY = 3;
        this.PlayerHandicapSelect = ParentWindow.AddSingleSelect<int>( 60, 26, Configuration.ValidPlayerHandicaps,
            delegate( int Item, int OldItem )
            {
                this.HandleChangeToAIPlayer();
            },
            delegate( int Item, bool IsForExpandedList )
            {
                if ( this.Accessibility_AIHandicap == LobbySettingAccessibility.LockAndDoNotShow )
                    return Language.Current.GetValue( "HiddenByPreset_InlineShort" );
                // A value of 75 is shown as "75%".
                return Item.ToString() + "%";
            }
        );
        this.PlayerHandicapSelect.SetItemMouseoverDelegate( delegate( int Item )
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null &&
                ZenmevelGUIManager.Instance.ExpandedDropdown != this.PlayerHandicapSelect)
                return;
            string toReturn = "";
            switch ( this.Accessibility_AIHandicap )
            {
                case LobbySettingAccessibility.ShowButLock:
                    toReturn = Language.Current.GetValue( "LockedByPreset_Tooltip" ) + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    toReturn = Language.Current.GetValue( "HiddenByPreset_Tooltip" );
                    break;
            }
            if ( this.Accessibility_AIHandicap != LobbySettingAccessibility.LockAndDoNotShow )
                toReturn += Language.Current.GetValue( "THandicap" ) + "\n" + Language.Current.GetValue( "DHandicap" );

            ZenmevelGUIManager.Instance.AddLineToNextTooltip( toReturn, TooltipLinePriorityType.DropdownItem,
                ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY() );
        } );
    }

    /// <summary>
    /// Rebuilds both AI type lists and their row colors, and restores earlier selections where it
    /// can. IsFirstAIPlayer is only passed on to FillWorkingList.
    /// </summary>
    public void Initialize( bool IsFirstAIPlayer )
    {
        // Selections are read before SetItems replaces the lists, so they can be restored
        // afterwards.
        AITypeData oldAI = this.PlayerAITypeSelect.GetSelectedItem();
        AITypeData oldSecondaryAI = this.PlayerSecondaryAITypeSelect.GetSelectedItem();

        AITypeData.FillWorkingList( true, true, true, true, false, true, true, IsFirstAIPlayer );
        this.PlayerAITypeSelect.SetItems( AITypeData.WorkingList );
        // The old entry is looked up again by its first AIType. A combined two-type entry
        // therefore maps back to the single-type entry in the new list.
        if ( oldAI != null )
            this.PlayerAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)oldAI.AITypes[0]] );
        // Falls back to Technologist_Homeworlder on the first call, or when the restore left
        // nothing selected.
        if ( this.PlayerAITypeSelect.GetSelectedItem() == null )
            this.PlayerAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)AIType.Technologist_Homeworlder] );
        // ItemTextColors is keyed by row index. It is cleared on reuse so colors from an earlier
        // list don't land on the wrong rows.
        if ( this.PlayerAITypeSelect.ItemTextColors == null )
            this.PlayerAITypeSelect.ItemTextColors = new Dictionary<int, Color>();
        else
            this.PlayerAITypeSelect.ItemTextColors.Clear();
        for ( int i = 0; i < AITypeData.WorkingList.Count; i++ )
        {
            // Random entries are light red and technologist entries are red. Other rows get no
            // entry and keep the default color.
            if ( AITypeData.WorkingList[i].IsRandom )
                this.PlayerAITypeSelect.ItemTextColors[i] = ColorMath.LightRed;
            else if ( AITypeData.WorkingList[i].IsTechnologist )
                this.PlayerAITypeSelect.ItemTextColors[i] = ColorMath.Red;
        }

        // The secondary list is the null "none" entry followed by the working list, so row i holds
        // WorkingList[i-1].
        List<AITypeData> newSecondaries = new List<AITypeData>();
        newSecondaries.Add( null );
        newSecondaries.AddRange( AITypeData.WorkingList );
        this.PlayerSecondaryAITypeSelect.SetItems( newSecondaries );
        // With no previous secondary, the "none" entry is selected explicitly.
        if ( oldSecondaryAI != null )
            this.PlayerSecondaryAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)oldSecondaryAI.AITypes[0]] );
        else
            this.PlayerSecondaryAITypeSelect.SetSelectedItem( null );
        if ( this.PlayerSecondaryAITypeSelect.ItemTextColors == null )
            this.PlayerSecondaryAITypeSelect.ItemTextColors = new Dictionary<int, Color>();
        else
            this.PlayerSecondaryAITypeSelect.ItemTextColors.Clear();
        // The loop runs Count+1 times to cover the extra row. With 4 working types, rows 0 to 4
        // are colored: row 0 is light yellow and rows 1 to 4 follow WorkingList[0] to [3].
        for ( int i = 0; i < AITypeData.WorkingList.Count + 1; i++ )
        {
            if ( i == 0 )
                this.PlayerSecondaryAITypeSelect.ItemTextColors[i] = ColorMath.LightYellow;
            else if ( AITypeData.WorkingList[i-1].IsRandom )
                this.PlayerSecondaryAITypeSelect.ItemTextColors[i] = ColorMath.LightRed;
            else if ( AITypeData.WorkingList[i-1].IsTechnologist )
                this.PlayerSecondaryAITypeSelect.ItemTextColors[i] = ColorMath.Red;
        }
    }

    /// <summary>
    /// Called from every change callback. Non-hosts return at once, so only the host writes these
    /// settings to the player and sends them out.
    /// </summary>
    public void HandleChangeToAIPlayer()
    {
        if (!Game.Instance.IsGameHostNonSim)
            return;
        Player player = Game.Instance.players[PlayerNumber];
        
        AITypeData selectedAI = this.PlayerAITypeSelect.GetSelectedItem();
        // With no primary selected, the player gets Random_All and the dropdown is moved to its
        // first item, so neither stays empty.
        if (selectedAI != null)
            player.AITypeData = selectedAI;
        else
        {
            player.AITypeData = AITypeData.Dictionary[(int)AIType.Random_All];
            this.PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        }
        // With Vengeance on and a secondary chosen, the player's AI data becomes a new combined
        // entry of [primary's first type, secondary's first type]. It reads player.AITypeData
        // assigned just above, so the primary step must come first. With "none", the primary stays
        // alone.
        if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] )
        {
            selectedAI = this.PlayerSecondaryAITypeSelect.GetSelectedItem();
            if ( selectedAI != null )
            {
                List<AIType> types = new List<AIType>();
                types.Add( player.AITypeData.AITypes[0] );
                types.Add( selectedAI.AITypes[0] );
                player.AITypeData = new AITypeData( types );
            }
        }
        // Difficulty, color and handicap are copied from the selections unchanged.
        player.AIDifficulty = this.PlayerAIDifficultySelect.GetSelectedItem();
        player.Color = this.PlayerColorSelect.GetSelectedItem();
        player.HandicapInteger = this.PlayerHandicapSelect.GetSelectedItem();
        // The name is recomputed on every change, after the type, difficulty, color and handicap
        // have been stored.
        player.Name = player.ComputeAIPlayerName( false, false );
        // Each hide flag is true only for LockAndDoNotShow. ShowButLock locks the control but
        // leaves the value visible in stats.
        player.HideAITypeOnGalaxyStats = this.Accessibility_AIType == LobbySettingAccessibility.LockAndDoNotShow;
        player.HideAIDifficultyOnGalaxyStats = this.Accessibility_AIDifficulty == LobbySettingAccessibility.LockAndDoNotShow;
        player.HideHandicapOnGalaxyStats = this.Accessibility_AIHandicap == LobbySettingAccessibility.LockAndDoNotShow;

        // The update is sent only after every field above has been written.
        Game.Instance.SendPlayerUpdate( PlayerNumber, -1, false );
    }

    /// <summary>
    /// Positions the row and sets the secondary dropdown's visibility and enabled state.
    /// </summary>
    public void UpdatePositionForPreRender()
    {
        bool showSecondary = Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance];
        // The row for player 9 is placed under control set 0's lowest AI dropdown (the secondary
        // when shown, else the primary) with a 2-pixel gap. All four of its other controls share
        // that Y; for example, yMax 120 gives Y 122.
        if ( PlayerNumber == 9 )
        {
            float Y;
            if ( showSecondary )
                Y = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.childBounds.yMax + 2;
            else
                Y = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAITypeSelect.childBounds.yMax + 2;
            this.PlayerAITypeSelect.childBounds.y = Y;
            this.PlayerAIDifficultySelect.childBounds.y = Y;
            this.PlayerColorSelect.childBounds.y = Y;
            this.PlayerHandicapSelect.childBounds.y = Y;
        }
        // Visible only with Vengeance enabled.
        this.PlayerSecondaryAITypeSelect.IsVisible = showSecondary;
        // Each pass resets the secondary's enabled state from visibility, host status and the
        // AI-type accessibility setting.
        this.PlayerSecondaryAITypeSelect.IsEnabled = this.PlayerSecondaryAITypeSelect.IsVisible && Game.Instance.IsGameHostNonSim
            && this.accessibility_AIType == LobbySettingAccessibility.Normal;
        // The secondary sits at the primary's x, 2 pixels below it. This runs after the player-9
        // shift, so it follows the moved primary.
        this.PlayerSecondaryAITypeSelect.childBounds.x = this.PlayerAITypeSelect.childBounds.x;
        this.PlayerSecondaryAITypeSelect.childBounds.y = this.PlayerAITypeSelect.childBounds.yMax + 2;
    }
}
