/*
 * Resets and fills the stats window's tabs each time before it is shown. It lists the human
 * players in the player selector with the local player selected, resets live-grid tracking, and
 * flags the objectives and reference data for refresh. Unit types are sorted by name for the
 * reference selector, which takes a one-shot requested type and otherwise falls back to Healer and
 * then to the first item. Any pending journal entry is displayed and marked viewed. A pending
 * requested tab is opened last, and Scores otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
	protected override void SubclassPreShow()
	{
		Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
		List<Player> possibleOptions = new List<Player>();

		foreach ( Player player in Game.Instance.players )
		{
			if ( player.GetIsHumanPlayerInTheGame() )
				possibleOptions.Add( player );
		}
		liveDataGridPlayerSelect.SetItems( possibleOptions );
		liveDataGridPlayerSelect.SetSelectedItem( localPlayer );
		gameSecondOfLastLiveDataGridUpdate = -1;
		forceUpdateOfDataGrid = false;
		PrepareForShowingScoresTab();

		objectivesNeedsRefresh = true;

		List<ForegroundUnitType> unitTypes = new List<ForegroundUnitType>();
		foreach ( ForegroundObject thing in DatabaseContent.FgPrototypes )
		{
			if ( thing == null )
				continue;
			ForegroundUnitType data = thing.UnitData;
			if ( data.Immutable.IsOmittedFromReferenceComparison )
				continue;
			if ( data.Immutable.TypeName != "" )
				unitTypes.Add( data );
		}
		// Orders the reference selector alphabetically by type name; prototypes with empty names
		// or marked as omitted were filtered out above.
		unitTypes.Sort( ( Left, Right ) =>
		{
			if ( Left == null || Right == null )
				return 0;
			return Left.Immutable.TypeName.CompareTo( Right.Immutable.TypeName );
		} );
		referenceUnitTypeSelect.SetItems( unitTypes );
		if ( this.ReferenceTabShouldUseThisTypeOnNextOpen != ForegroundObjectType.None )
		{
			// The enum value is used directly as an index into FgPrototypes, and the request is
			// cleared afterwards so it applies to this opening only.
			ForegroundObject unitD = DatabaseContent.FgPrototypes[(Int32)this.ReferenceTabShouldUseThisTypeOnNextOpen];
			referenceUnitTypeSelect.SetSelectedItem( unitD.UnitData );
			this.ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
		}
		// With no request and no earlier selection, Healer is the default; the next call covers
		// the case where that still leaves nothing selected.
		if ( this.referenceUnitTypeSelect.GetSelectedItem() == null )
		{
			referenceUnitTypeSelect.SetSelectedItem( DatabaseContent.FgPrototypes[(Int32)ForegroundObjectType.Healer].UnitData );
		}
		referenceUnitTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
		this.referencePossibleOpponentsDataNeedsRefresh = true;

		journalButtonSet.SetItems( Game.Instance.JournalEntries );
		journalDisplay.SetText( "" );
		if ( journalToShowOnNextShow != null )
		{
			// The entry is shown only if it is in the current journal list, but the pending
			// request is cleared either way.
			if ( journalButtonSet.GetItems().Contains( journalToShowOnNextShow ) )
			{
				journalDisplay.SetText( journalToShowOnNextShow.GetJournalText() );
				if ( this.JournalEntriesNotViewedYet.Contains( journalToShowOnNextShow ) )
					this.JournalEntriesNotViewedYet.Remove( journalToShowOnNextShow );
			}
			journalToShowOnNextShow = null;
		}
		// Scores doubles as the "no request" value, so resetting to it consumes the request.
		if ( this.externallyRequestedTab != StatsWindowTab.Scores )
		{
			SwitchToTab( this.externallyRequestedTab, IsForPreShow: true );
			this.externallyRequestedTab = StatsWindowTab.Scores;
		}
		else
		{
			this.SwitchToTab( StatsWindowTab.Scores, IsForPreShow: true );
		}
	}
}
