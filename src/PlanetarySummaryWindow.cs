/*
 * Shows a grid of per-ship-type summary buttons for the planet being viewed, pinned near the right
 * edge of the screen. PerformPreGUILogic decides each frame whether the window should draw.
 * SubclassPreRender rebuilds the buttons from Game.planetarySummary and reshapes the grid, padding
 * it with blank entries. Hovering passes the summary to PlanetarySummaryItemDetailWindow, and
 * clicks go to Handle_FleetTypeClicked, which selects, deselects or sends an attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetarySummaryWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Single shared instance, created eagerly; the constructor is private, so this is the only
	/// one.
	/// </summary>
	static public PlanetarySummaryWindow Instance = new PlanetarySummaryWindow();
	public const int BUTTON_WIDTH = 32;
	public const int BUTTON_HEIGHT = 44;
	public const int TOP = 190;

	ZenmevelButtonSetSelfRender buttonSet = null;
	public bool HasHadMouseoverEvent = false;
	/// <summary>
	/// Scratch list reused by every click to avoid allocating; it is cleared before it is filled
	/// and again once the click is handled.
	/// </summary>
	private readonly List<ForegroundObject> tempList_clickRelatedObjects = new List<ForegroundObject>();

	/// <summary>
	/// Dragging is off because SubclassPreRender sets the position again on every render.
	/// </summary>
	private PlanetarySummaryWindow() : base( WindowOrderTier.Bottom )
	{
		IsPaletteStyleWindow = true;
		AllowsDragging = false;
	}
	/// <summary>
	/// Empties the buttons and scratch lists so no summaries or units carry over into a new game.
	/// </summary>
	protected override void SubclassReinitializeForNewGame() 
	{
		if ( buttonSet != null )
			buttonSet.ClearItems();
		if ( tempButtonList != null )
			tempButtonList.Clear();
		tempList_clickRelatedObjects.Clear();
	}
	protected override void SubclassInit()
	{
		// The 200 by 400 size is only a starting value; SubclassPreRender overwrites it once there
		// are items to lay out.
		buttonSet = AddButtonSetSelfRender( 200, 400, PlanetarySummaryWindow.BUTTON_HEIGHT, null, Handle_FleetTypeClicked );
		buttonSet.SetWidthPerItem( PlanetarySummaryWindow.BUTTON_WIDTH );
		buttonSet.AlwaysShowScrollbar = false;
		// The grid is sized to fit its items, so no scrollbar is needed.
		buttonSet.NeverShowScrollbar = true;
		buttonSet.MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForPlanetarySummaryWindow;
		// The cast holds because only ShipTypeSummary objects are ever added to this button set,
		// filler entries included.
		buttonSet.SetItemMouseoverDelegate( delegate(IBoundedSelfRenderer Item )
		{                
			this.HasHadMouseoverEvent = true;
			PlanetarySummaryItemDetailWindow.Instance.SummaryItem = (ShipTypeSummary)Item;
		});
		this.SetFromControls();
	}

	
	public override void PerformPreGUILogic()
	{
		// Hides the window when there is no game, no current planet or no ship types, in galaxy
		// view or while another HUD-suppressing window is open.
		if ( Game.Instance == null ||
			 Game.Instance.InLobby ||
			 Game.Instance.IsExportingUnitRelativeChart ||
			 Game.Instance.RunStatus == RunStatus.GameStart ||
			 Game.Instance.LocalCurrentPlanetNonSim == null || 
			 Game.Instance.ShowGalaxyView ||
			 Game.planetarySummary == null ||
			 Game.planetarySummary.CurrentPlanetShipTypes == null ||
			 Game.planetarySummary.CurrentPlanetShipTypes.Count == 0 ||
			 ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
		{
			this.ShouldBeDrawnNextGUIFrame = false;
			return;
		}

		// Shows the window only if at least one ship-type entry is non-null.
		bool doShow = false;
		for ( int i = 0; i < Game.planetarySummary.CurrentPlanetShipTypes.Count; i++ )
		{
			ShipTypeSummary summary = Game.planetarySummary.CurrentPlanetShipTypes[i];
			if ( summary != null )
			{
				doShow = true;
				break;
			}
		}
		if ( doShow != this.ShouldBeDrawnNextGUIFrame )
			this.ShouldBeDrawnNextGUIFrame = doShow;

	}
	protected override bool SubclassPreRender()
	{
		// Vertical space from the window's top down to 10 pixels above the bottom of the screen.
		float availableHeight = Game.Instance.ActualHeight - this.windowBoxBounds.y - 10;
		// The items are rebuilt every render, so changes in the summary appear without explicit
		// notification.
		buttonSet.ClearItems();
		for ( int i = 0; i < Game.planetarySummary.CurrentPlanetShipTypes.Count; i++ )
		{
			ShipTypeSummary summary = Game.planetarySummary.CurrentPlanetShipTypes[i];
			if ( summary != null )
			{
				buttonSet.AddItem( summary );
			}
		}

		//try to do some rebalancing math, to make things look more even
		int itemCount = buttonSet.GetItems().Count;
		if ( itemCount != 0 )
		{
			// Rows that fit on screen, capped at the item count. For example, with 500 pixels and
			// 13 items: floor(500 / 44) = 11 rows, ceil(13 / 11) = 2 columns, and an overflow of
			// 22 - 13 = 9.
			int maxHightFit = Mathf.FloorToInt( availableHeight / PlanetarySummaryWindow.BUTTON_HEIGHT );
			if ( maxHightFit > itemCount )
				maxHightFit = itemCount;
			int columnCount = Mathf.CeilToInt( (float)itemCount / (float)maxHightFit );
			// Adds a column if the float rounding in CeilToInt ever leaves too few slots.
			if ( ( columnCount * maxHightFit ) < itemCount )
				columnCount++;

			int overflow = ( columnCount * maxHightFit ) - itemCount;

			//try to HEAVILY de-emphasize the number of columns
			while ( overflow >= columnCount && columnCount >= 1 && maxHightFit > 1 )
			{ //if the leftover will let us drop an entire column, do so
				overflow -= columnCount;
				maxHightFit--;
			}

			//fill up the overflow
			for ( int i = 0; i < overflow; i++ )
				buttonSet.AddItem( new ShipTypeSummary( ForegroundObjectType.None, 0, 0 ) );

			//now we can resize!
			int newWidth = columnCount * PlanetarySummaryWindow.BUTTON_WIDTH;
			int newHeight = maxHightFit * PlanetarySummaryWindow.BUTTON_HEIGHT;

			// Adds 4 pixels for the border. The window is right-aligned 10 pixels from the screen
			// edge at the fixed TOP.
			SetSize( newWidth + 4, newHeight + 4 );
			SetPosition( Game.Instance.ActualWidth - this.Bounds.width - 10, PlanetarySummaryWindow.TOP );
			buttonSet.SetWidth( newWidth );
			buttonSet.SetHeight( newHeight );
			buttonSet.SetWidthPerItem( PlanetarySummaryWindow.BUTTON_WIDTH );
		}


		return true;
	}

	
	private void Handle_FleetTypeClicked( IBoundedSelfRenderer ClickedBaseItem, bool IsDoubleClick )
	{
		if ( ClickedBaseItem == null )
			return;
		ShipTypeSummary item = (ShipTypeSummary)ClickedBaseItem;
		if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left || ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right )
		{
			// ControlGroupNumber indexes obj.ControlGroup below, so only 0 through 9 are treated
			// as real groups.
			if ( item.ControlGroupNumber > 9 ) //this is a filler, clicking on it does nothing special
				return;
			List<ForegroundObject>[] allUnitLists = Game.Instance.LocalCurrentPlanetNonSim.AllUnitLists;
			// With the deselect key held, every unit on the planet with this type's group
			// identifier is deselected, whoever owns it.
			if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.PlanetarySummary_Deselect ] )
			{ //deselect the ones
				foreach ( List<ForegroundObject> list in allUnitLists )
				{
					foreach ( ForegroundObject obj in list )
					{
						if ( item.GlobalProtoType == null || obj.UnitData.Immutable.GroupIdentifierField != item.GlobalProtoType.UnitData.Immutable.GroupIdentifierField )
							continue;
						if ( obj.IsSelectedNonSim )
							obj.IsSelectedNonSim = false;
					}
				}
			}
			else
			{ //this is the usual select logic
				int localPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
					
				tempList_clickRelatedObjects.Clear();
				
				//the left click logic, page 1
				tempList_clickRelatedObjects.Clear();
				// Left-click path: it collects this player's units, or allied units the local
				// player may control, that match either the control-group flag or the group
				// identifier. Minor-faction units are excluded. The `|` in the follow argument
				// means following also happens when the entry has none of the player's own units.
				if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Right )
				{
					foreach ( List<ForegroundObject> list in allUnitLists )
					{
						foreach ( ForegroundObject obj in list )
						{
							if ( (( item.TotalMy > 0 && obj.UnitData.PlayerNumber == localPlayerNumber ) ||
								( item.TotalAllies > 0 && obj.UnitData.PlayerNumber != localPlayerNumber && obj.UnitData.Player.GetEffectiveAllowsLocalControl() )) &&
								obj.ActionStatus != ActionStatus.MinorFaction )
							{
								if ( (item.IsControlGroup && obj.ControlGroup != null && obj.ControlGroup[ item.ControlGroupNumber ]) ||
									( !item.IsControlGroup && obj.UnitData.Immutable.GroupIdentifierField == item.GlobalProtoType.UnitData.Immutable.GroupIdentifierField ) )
								{
									tempList_clickRelatedObjects.Add( obj );
								}
							}
						}
					}

					//this selects and follows the next one if appropriate			
					Game.Instance.GotoNextSelectedFromGroup( tempList_clickRelatedObjects, Game.Instance.LocalCurrentPlanetNonSim.FgPlayerUnits, 
						Game.Instance.ActiveKeyBinds[ (int)KeyBind.SelectionModifier_AddToSelection ]|| ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Right, 
						Game.Instance.ActiveKeyBinds[ (int)KeyBind.PlanetarySummary_FollowBehindSelection ] | item.TotalMy == 0, 
						ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right, true );
				}

				//the right click logic, page 2
				if ( tempList_clickRelatedObjects.Count == 0 &&
					!item.IsControlGroup &&
					item.GlobalProtoType != null )
				{
					foreach ( List<ForegroundObject> list in allUnitLists )
					{
						foreach ( ForegroundObject obj in list )
						{
							if ( obj.UnitData.Immutable.GroupIdentifierField != item.GlobalProtoType.UnitData.Immutable.GroupIdentifierField )
								continue;
							if ( item.HasMySinceReset )
							{
								if ( obj.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && 
									obj.ActionStatus != ActionStatus.MinorFaction )
									tempList_clickRelatedObjects.Add( obj ); //lets just do every one
							}
							else if ( item.HasAllySinceReset )
							{
								if ( obj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && 
									Player.AreSameTeam( obj.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) && 
									obj.ActionStatus != ActionStatus.MinorFaction )
									tempList_clickRelatedObjects.Add( obj ); //lets just do every one
								else if ( obj.ActionStatus == ActionStatus.MinorFaction &&
									( obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.PlayerAlly || 
									  obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AllyToAll ) )
									tempList_clickRelatedObjects.Add( obj ); //lets just do every one
							}
							else if ( !Player.AreSameTeam( obj.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ||
								( obj.ActionStatus == ActionStatus.MinorFaction && 
								  ( obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ||
								    obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ) ) )
							{ //genuine enemy; the second bits should catch minor stuff
								if ( obj.CloakingLevel != CloakingLevel.Full )
									tempList_clickRelatedObjects.Add( obj ); //lets just do every one
							}
						}
					}

					// A target is chosen from the gathered units. The attack is sent only on a
					// right click, and only if the entry counts any enemies or allies; the bitwise
					// `|` is non-zero when either count is non-zero.
					ForegroundObject attackTarget = Game.Instance.DetermineBestUnitToAttack( tempList_clickRelatedObjects );
					if ( attackTarget != null && ( item.TotalEnemy | item.TotalAllies ) != 0 )
					{ // there is a legit enemy or ally
						if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right )
							Game.Instance.SendAttackCommand( attackTarget ); //just attack straight away
					}
				}

				// Cleared afterwards so the reused list holds no unit references between clicks.
				tempList_clickRelatedObjects.Clear();
			}
		}
	}


	/// <summary>
	/// Shared by all instances; in the shown code it is only ever cleared when a new game is set
	/// up.
	/// </summary>
	private static readonly List<GameButton> tempButtonList = new List<GameButton>();
}
