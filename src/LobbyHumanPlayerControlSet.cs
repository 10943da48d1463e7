/*
 * Builds and wires the lobby controls for one human player slot: a slot-state dropdown, a ready
 * toggle, and role, colour and handicap dropdowns, all added to the parent window. The slot-state
 * handler runs only on the host. It kicks, opens, closes or reserves the slot, then shows or hides
 * the other controls and releases any planets the slot controls. The role, colour and handicap
 * dropdowns all route through UseControlStateToUpdatePlayerStructureAndSendOverNetwork, which
 * copies their selections into the shared Player entry and sends it over the network. Reserved
 * slots get a numbered default name that no other slot in LobbyPlayer's control sets is already
 * using.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyHumanPlayerControlSet
{
	public enum LobbyHumanPlayerSlotState
	{
		Closed,
		Open,
		Reserved
	}

	/// <summary>
	/// Holds Closed and Open; the constructor hands this list to the slot-state dropdown.
	/// </summary>
	public static readonly List<LobbyHumanPlayerSlotState> SlotStateListWithout4thExpansion = new List<LobbyHumanPlayerSlotState>();
	/// <summary>
	/// Holds the same entries plus Reserved, in the order Closed, Open, Reserved, because the
	/// static constructor copies the shorter list first.
	/// </summary>
	public static readonly List<LobbyHumanPlayerSlotState> SlotStateListWith4thExpansion = new List<LobbyHumanPlayerSlotState>();

	public readonly ZenmevelSingleSelectDropdown<LobbyHumanPlayerSlotState> SlotStateSelect;
	public const string EMPTY_PLAYER_SLOT_NAME = "???";
	
	/// <summary>
	/// Index into Game.Instance.players; every handler reads and writes that entry rather than
	/// keeping its own copy of the player.
	/// </summary>
	public readonly int PlayerNumber;

	public readonly ZenmevelToggle		  PlayerIsReadyToggle;
	public readonly ZenmevelSingleSelectDropdown<HumanPlayerRoleData> RoleSelect;
	public readonly ZenmevelSingleSelectDropdown<Color> PlayerColorSelect;
	public readonly ZenmevelSingleSelectDropdown<int> PlayerHandicapSelect;

	static LobbyHumanPlayerControlSet()
	{ 
		SlotStateListWithout4thExpansion.Add(LobbyHumanPlayerSlotState.Closed);
		SlotStateListWithout4thExpansion.Add(LobbyHumanPlayerSlotState.Open);

		SlotStateListWith4thExpansion.AddRange(SlotStateListWithout4thExpansion);
		SlotStateListWith4thExpansion.Add(LobbyHumanPlayerSlotState.Reserved);
	}


	public LobbyHumanPlayerControlSet( AbstractZenmevelWindow ParentWindow, int PlayerNumber )
	{
		this.PlayerNumber = PlayerNumber;
		SlotStateSelect		= ParentWindow.AddSingleSelect<LobbyHumanPlayerSlotState>(150, 26,
			SlotStateListWithout4thExpansion,
			delegate( LobbyHumanPlayerSlotState Item, LobbyHumanPlayerSlotState OldItem )
			{
				// Only the host changes slot state; on other processes a selection has no effect
				// on the player data.
				if ( !Game.Instance.IsGameHostNonSim )
					return;
				Player player = Game.Instance.players[this.PlayerNumber];
				// Type and name are captured before any change so that the update at the end is
				// sent only when one of them actually changed.
				PlayerType oldType = player.Type;
				string oldName = player.Name;
				player.Type = PlayerType.Player;
				// An occupied slot set to Closed or Reserved is handled by kicking the player
				// instead of rewriting the slot here.
				if ( oldType == PlayerType.Player && ( Item == LobbyHumanPlayerSlotState.Closed || Item == LobbyHumanPlayerSlotState.Reserved ) )
				{
                    Game.Instance.KickPlayer( this.PlayerNumber );
				}
				else if ( oldType == PlayerType.Player && Item == LobbyHumanPlayerSlotState.Open )
                {
                    // do nothing
				}
				else 
				{
					// Open becomes an open slot named "???", Reserved becomes a closed slot
					// flagged as reserved with the FreeAgent role and a generated name, and Closed
					// becomes a closed, unreserved slot named "???".
					if ( Item == LobbyHumanPlayerSlotState.Closed || Item == LobbyHumanPlayerSlotState.Open || Item == LobbyHumanPlayerSlotState.Reserved )
					{
						if ( Item == LobbyHumanPlayerSlotState.Open )
						{
							player.Type = PlayerType.Open;
							player.SlotIsReservedInLobby = false;
							player.Name = EMPTY_PLAYER_SLOT_NAME;
						}
						else if ( Item == LobbyHumanPlayerSlotState.Reserved )
						{
							player.Type = PlayerType.Closed;
							player.SlotIsReservedInLobby = true;
                            player.HumanPlayerRole = HumanPlayerRole.FreeAgent;
							player.Name = GetDefaultReservedNameForRole( player.HumanPlayerRole );
						}
						else
						{
							player.Type = PlayerType.Closed;
							player.SlotIsReservedInLobby = false;
							player.Name = EMPTY_PLAYER_SLOT_NAME;
						}
						// A slot without a human player hides its per-player controls.
						PlayerColorSelect.IsVisible = false;
						RoleSelect.IsVisible = false;
						PlayerHandicapSelect.IsVisible = false;
						PlayerIsReadyToggle.IsVisible = false;
						//remove homeworld, if any
						foreach ( Planet planet in Game.Instance.planets )
						{
							// Any planet this slot controls is sent back to owner -1, which
							// removes a homeworld picked earlier.
							if ( planet.ControllingPlayer == this.PlayerNumber )
								Game.Instance.SendPlanetControlChangeNotice( planet.PlanetNumber, -1 );
						}
					}
					if ( player.Type == PlayerType.Player )
					{
						PlayerIsReadyToggle.IsVisible = true;
						RoleSelect.IsVisible = true;
						PlayerColorSelect.IsVisible = true;
						PlayerHandicapSelect.IsVisible = true;
						// All four controls are shown, but only the player this process shows the
						// UI for can change them; other players' rows stay read-only.
						PlayerIsReadyToggle.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
						RoleSelect.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
						PlayerHandicapSelect.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
						PlayerColorSelect.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
						player.HumanPlayerRole = HumanPlayerRole.Normal;
					}
					// A kick or a no-op selection skips this, so no duplicate update is sent for
					// those cases.
					if ( oldType != player.Type || oldName != player.Name )
                    {
                        Game.Instance.SendPlayerUpdate( this.PlayerNumber );
                    }
				}
			},
            delegate( LobbyHumanPlayerSlotState Item, bool IsForExpandedList )
            {
                // Produces the label for each item; the Closed and Reserved labels change to kick
                // wording when the host looks at a slot that holds a player.
                switch ( Item )
                {
                    case LobbyHumanPlayerSlotState.Closed:
                        {
                            Player player = Game.Instance.players[this.PlayerNumber];
                            if ( Game.Instance.IsGameHostNonSim && player.Type == PlayerType.Player )
					            return Language.Current.GetValue( "KickPlayer" );
                            return Language.Current.GetValue( "SlotClosed" );
                        }
                    case LobbyHumanPlayerSlotState.Reserved:

                        {
                            Player player = Game.Instance.players[this.PlayerNumber];
                            if ( Game.Instance.IsGameHostNonSim && player.Type == PlayerType.Player )
					            return Language.Current.GetValue( "KickPlayerAndReserveSlot" );
                            return Language.Current.GetValue( "SlotReserved" );
                        }
                    case LobbyHumanPlayerSlotState.Open:
                        {
                            Player player = Game.Instance.players[this.PlayerNumber];
                            // An occupied slot shows the player's name, with the trial tag added
                            // for a trial player or for the local player in trial mode; an empty
                            // slot shows a champion hint only in the collapsed view when the
                            // AncientShadows expansion is enabled.
                            return player.Type == PlayerType.Player ? player.Name + ((player.IsTrialPlayer || (player.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && Game.IsTrialMode)) ? Language.Current.GetValue("TrialPlayer") : "") : ( Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] && !IsForExpandedList ) ? Language.Current.GetValue( "SlotOpenCanAddChampion" ) : Language.Current.GetValue( "SlotOpen" );
                        }
                    default: return "Error: unexpected state";
                }
            } );
        SlotStateSelect.SetItemMouseoverDelegate( delegate( LobbyHumanPlayerSlotState Item )
        {
            // The tooltip line is added only when no dropdown is expanded or this one is, so
            // hovering over this control does not add text to another open list.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown == null 
                || ZenmevelGUIManager.Instance.ExpandedDropdown == SlotStateSelect )
            { //this is either our own dropdown, or there is none, but the mouse just found this thing
				ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "LobbyHumanPlayerSlotState_" + Item.ToString() + "_Tooltip" ), TooltipLinePriorityType.DropdownItem );
            }
        });
        PlayerIsReadyToggle = ParentWindow.AddToggle( 20, 20, "", null );
        // Readiness is read back from the toggle itself and sent separately from the full player
        // update; returning true reports that the change was accepted.
        PlayerIsReadyToggle.SetChangedDelegate( delegate( bool IsOn )
		{
			Player player = Game.Instance.players[this.PlayerNumber];
			player.IsReadyToStart = PlayerIsReadyToggle.GetIsOn();
			Game.Instance.SendReadinessUpdate( this.PlayerNumber );
			return true;
		} );
        // Starts with no items; the role list has to be supplied elsewhere before a role can be
        // chosen.
        RoleSelect = ParentWindow.AddSingleSelect<HumanPlayerRoleData>(120, 26, null,
			delegate( HumanPlayerRoleData NewItem, HumanPlayerRoleData OldItem )
			{
				this.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
			},
			delegate( HumanPlayerRoleData Item, bool IsForExpandedList )
			{
				return Language.Current.GetValue( "ManagePlayers_HumanPlayerRole_" + Item.Role.ToString() );
			} );
		RoleSelect.SetItemMouseoverDelegate( delegate( HumanPlayerRoleData Item)
			{
		        if ( ZenmevelGUIManager.Instance.ExpandedDropdown == null 
			        || ZenmevelGUIManager.Instance.ExpandedDropdown == RoleSelect )
		        { //this is either our own dropdown, or there is none, but the mouse just found this thing
					ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "HumanPlayerRole_" + Item.Role.ToString() + "_Tooltip" ), TooltipLinePriorityType.DropdownItem );
		        }			
			} );
		PlayerColorSelect = ParentWindow.AddSingleSelect<Color>(25, 26, 
			Player.AvailableColors, 
			delegate( Color NewItem, Color OldItem )
			{
				this.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
			},
			delegate( Color Item, bool IsForExpandedList )
			{
				// Each colour item is drawn as a solid 16-pixel swatch instead of text.
				return ColorMath.GetSolidColorTexture_SideLength16_Alpha1( Item );
			} );
		// Offsets the swatch by 3 pixels on both axes inside the 25 by 26 control.
		PlayerColorSelect.InternalContentDrawingOffsetX = PlayerColorSelect.InternalContentDrawingOffsetY = 3;
		PlayerHandicapSelect = ParentWindow.AddSingleSelect<int>(60, 26, Configuration.ValidPlayerHandicaps,
			delegate( int NewItem, int OldItem )
			{
				this.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
			},
			delegate( int Item, bool IsForExpandedList )
			{
				// Handicaps are shown as percentages, for example 100 becomes "100%".
				return Item + "%";
			} );
		PlayerHandicapSelect.SetItemMouseoverDelegate( delegate( int Item)
			{
		        if ( ZenmevelGUIManager.Instance.ExpandedDropdown == null 
			        || ZenmevelGUIManager.Instance.ExpandedDropdown == PlayerHandicapSelect )
		        { //this is either our own dropdown, or there is none, but the mouse just found this thing
					ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "THandicap" ) + "\n" + Language.Current.GetValue("DHandicap"), TooltipLinePriorityType.DropdownItem, ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY() );
		        }			
			} );
	}

	/// <summary>
	/// Fills the role's language template with counters 1, 2, 3 and so on, and returns the first
	/// result no other control set's player is using. For example, if the counter-1 name is already
	/// held by another slot, the next attempt uses counter 2. This slot's own current name is
	/// ignored, so regenerating keeps it when it is still free.
	/// </summary>
	private string GetDefaultReservedNameForRole(HumanPlayerRole Role)
    {
        string template = Language.Current.GetValue( "DefaultReservedNameForRole_" + Role );

        int counter = 0;
        string val = null;

        bool exists = true;
        while ( exists )
		{
			counter++;
			val = string.Format( template, counter );
			exists = false;
			foreach ( LobbyHumanPlayerControlSet controlSet in LobbyPlayer.Instance.HumanPlayerControlSets )
			{
				if ( controlSet == this )
					continue;
				Player player = Game.Instance.players[controlSet.PlayerNumber];
				if ( player.Name == val )
				{
					exists = true;
					break;
				}
			}
		}
        return val ?? EMPTY_PLAYER_SLOT_NAME;
    }

	public void UseControlStateToUpdatePlayerStructureAndSendOverNetwork()
	{
		Player player = Game.Instance.players[this.PlayerNumber];
		// The role is read first because it decides both the generated name and whether the
		// handicap is kept.
		player.HumanPlayerRole = this.RoleSelect.GetSelectedItem().Role;
		if ( player.Type == PlayerType.Closed )
			player.Name = GetDefaultReservedNameForRole( player.HumanPlayerRole );
		player.Color = this.PlayerColorSelect.GetSelectedItem();
		player.HandicapInteger	= this.PlayerHandicapSelect.GetSelectedItem();
        switch ( player.HumanPlayerRole )
        {
            default: break;
            case HumanPlayerRole.HelperOnly:
            case HumanPlayerRole.FreeAgent:
                // HelperOnly and FreeAgent players always carry a zero handicap, whatever the
                // dropdown shows.
                player.HandicapInteger = 0;
                break;
        }
		// A white colour is replaced with RoyalBlue before the update is sent.
		if ( player.Color == ColorMath.White )
			player.Color = ColorMath.RoyalBlue;
        Game.Instance.SendPlayerUpdate( this.PlayerNumber );
		// Homeworlds are released after the update is sent, when the new role no longer allows
		// picking them.
		if ( !player.GetMaySelectHomeworlds() )
		{
			//remove homeworld, if any
			foreach ( Planet planet in Game.Instance.planets )
			{
				if ( planet.ControllingPlayer == this.PlayerNumber )
					Game.Instance.SendPlanetControlChangeNotice( planet.PlanetNumber, -1 );
			}
		}
	}
}
