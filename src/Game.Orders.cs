using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Orders the local player gives to the current selection (stop, scrap, decolonize, exploring,
/// loading, picketing), and the selection helpers behind the hotkeys and the planetary summary.
/// </summary>
public partial class Game
{
    #region Selection helpers
    /// <summary>Selected units the interface's player may command, in selection order.</summary>
    private List<ForegroundObject> GetCommandableSelection()
    {
        List<ForegroundObject> result = new List<ForegroundObject>();
        int uiPlayer = this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        for ( int i = 0; i < this.selectedObjs.Count; i++ )
        {
            ForegroundObject fg = this.selectedObjs[i];
            if ( fg == null || fg.ToBeRemoved || !fg.IsSelectedNonSim || !fg.CanBeSelectedNonSim )
                continue;
            if ( fg.UnitData.PlayerNumber != uiPlayer )
                continue;
            result.Add( fg );
        }
        return result;
    }

    private static string ToCommaDelimitedFGObjectNumbers( List<ForegroundObject> Objects )
    {
        StringBuilder sb = new StringBuilder( Objects.Count * 7 );
        for ( int i = 0; i < Objects.Count; i++ )
        {
            if ( sb.Length > 0 )
                sb.Append( ',' );
            sb.Append( Objects[i].FGObjectNumber );
        }
        return sb.ToString();
    }

    /// <summary>Sends one command naming the given objects (as its first field), if there are any.</summary>
    private void RequestCommandForObjects( GameCommandType Type, List<ForegroundObject> Objects )
    {
        if ( Objects.Count == 0 )
            return;
        GameCommand command = GameCommand.Create( Type, false );
        command.Fill( ToCommaDelimitedFGObjectNumbers( Objects ) );
        this.RequestGameCommand( command );
    }

    /// <summary>Deselects every unit on the current planet and empties the selection.</summary>
    private void ClearLocalShipSelection()
    {
        if ( this.LocalCurrentPlanetNonSim != null )
        {
            List<ForegroundObject> units = this.LocalCurrentPlanetNonSim.FgPlayerUnits;
            for ( int i = 0; i < units.Count; i++ )
                units[i].IsSelectedNonSim = false;
        }
        for ( int i = 0; i < this.selectedObjs.Count; i++ )
            this.selectedObjs[i].IsSelectedNonSim = false;
        this.selectedObjs.Clear();
        this.SelectedChangedNonSim = true;
    }

    /// <summary>
    /// Selection hotkeys over a group of the player's units on this planet (command stations,
    /// labs, engineers ...). With Deselect the group leaves the selection. With Exclusive the whole
    /// group is selected. Otherwise the next unit of the group after the last one selected is
    /// picked, so repeated presses walk through the group, and the view goes to it. Other units
    /// stay selected only with KeepOtherSelection; CenterOnGroup also centres the view on a whole
    /// group selection.
    /// </summary>
    public void GotoNextSelectedFromGroup( List<ForegroundObject> Group, List<ForegroundObject> PlayerUnits, bool Exclusive, bool Deselect, bool KeepOtherSelection, bool CenterOnGroup = false )
    {
        if ( Group == null || Group.Count == 0 )
            return;
        if ( Deselect )
        {
            for ( int i = 0; i < Group.Count; i++ )
                Group[i].IsSelectedNonSim = false;
            this.SelectedChangedNonSim = true;
            return;
        }
        if ( !KeepOtherSelection && PlayerUnits != null )
        {
            for ( int i = 0; i < PlayerUnits.Count; i++ )
            {
                if ( !Group.Contains( PlayerUnits[i] ) )
                    PlayerUnits[i].IsSelectedNonSim = false;
            }
        }
        if ( Exclusive )
        {
            for ( int i = 0; i < Group.Count; i++ )
                Group[i].IsSelectedNonSim = true;
            if ( CenterOnGroup )
                this.SetViewportCenteredOnSelectedUnits();
        }
        else
        {
            int lastSelected = -1;
            for ( int i = 0; i < Group.Count; i++ )
            {
                if ( Group[i].IsSelectedNonSim )
                    lastSelected = i;
                Group[i].IsSelectedNonSim = false;
            }
            ForegroundObject next = Group[( lastSelected + 1 ) % Group.Count];
            next.IsSelectedNonSim = true;
            this.SetViewportCenter( next.LocationCenter.X, next.LocationCenter.Y );
        }
        this.SelectedChangedNonSim = true;
        this.PlaySoundIfNotPlaying( "SelectUnits", SoundType.Interface );
    }

    /// <summary>Centres the view on the next object of the group, going round on each press.</summary>
    private void GotoNextOnScreenFromGroup( List<OtherObject> Group )
    {
        if ( Group == null || Group.Count == 0 )
            return;
        // The next object is the first one after the one nearest the current centre.
        int nearest = 0;
        long nearestDistance = long.MaxValue;
        for ( int i = 0; i < Group.Count; i++ )
        {
            long dx = Group[i].LocationCenter.X - viewportCenterX, dy = Group[i].LocationCenter.Y - viewportCenterY;
            long distance = dx * dx + dy * dy;
            if ( distance < nearestDistance )
            {
                nearestDistance = distance;
                nearest = i;
            }
        }
        OtherObject next = nearestDistance == 0 ? Group[( nearest + 1 ) % Group.Count] : Group[nearest];
        this.SetViewportCenter( next.LocationCenter.X, next.LocationCenter.Y );
    }

    /// <summary>The champion type when exactly one unit is selected and it is a champion, else null.</summary>
    private ForegroundUnitType GetTypeOfChampionSelectedIfThatIsOnlyUnitSelected()
    {
        List<ForegroundObject> selection = this.GetCommandableSelection();
        if ( selection.Count != 1 || !selection[0].UnitData.Immutable.IsHeroShip )
            return null;
        return selection[0].UnitData;
    }

    /// <summary>
    /// The target a planetary-summary click should attack among Candidates: the one that is
    /// closest to the centre of the selection (or to the view centre with nothing selected), as
    /// the nearest target is the one the ships reach first.
    /// </summary>
    public ForegroundObject DetermineBestUnitToAttack( List<ForegroundObject> Candidates )
    {
        if ( Candidates == null || Candidates.Count == 0 )
            return null;
        this.SetSelectedCenter();
        ZenmevelPoint from = this.SelectedCenter;
        if ( from.X == 0 && from.Y == 0 )
            from = ZenmevelPoint.Create( viewportCenterX, viewportCenterY );
        ForegroundObject best = null;
        long bestDistance = long.MaxValue;
        for ( int i = 0; i < Candidates.Count; i++ )
        {
            ForegroundObject fg = Candidates[i];
            if ( fg == null || fg.ToBeRemoved || fg.Health <= 0 )
                continue;
            long dx = fg.LocationCenter.X - from.X, dy = fg.LocationCenter.Y - from.Y;
            long distance = dx * dx + dy * dy;
            if ( distance < bestDistance )
            {
                bestDistance = distance;
                best = fg;
            }
        }
        return best;
    }
    #endregion

    #region Orders to the selection
    private void IssueOrderToSelection_Stop()
    {
        this.RequestCommandForObjects( GameCommandType.StopUnit, this.GetCommandableSelection() );
    }

    /// <summary>Scouts in the selection start exploring on their own.</summary>
    private void IssueOrderToSelection_SetAutoExplore()
    {
        List<ForegroundObject> scouts = new List<ForegroundObject>();
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            if ( fg.UnitData.Immutable.IsScout && !fg.UnitData.Immutable.IsHeroShip )
                scouts.Add( fg );
        }
        this.RequestCommandForObjects( GameCommandType.SetAutoExplore, scouts );
    }

    /// <summary>Mobile knowledge gatherers (science ships) in the selection go gathering on their own.</summary>
    private void IssueOrderToSelection_SetAutoGatherKnowledge()
    {
        List<ForegroundObject> gatherers = new List<ForegroundObject>();
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            if ( fg.UnitData.Immutable.BaseKnowledgeProduction > 0 && fg.UnitData.MoveSpeed > 0 && !fg.UnitData.Immutable.IsHeroShip )
                gatherers.Add( fg );
        }
        this.RequestCommandForObjects( GameCommandType.SetAutoExplore, gatherers );
    }

    /// <summary>
    /// The selected ships that can ride board the first selected transport that can take them,
    /// as when they are right-clicked onto it.
    /// </summary>
    private void IssueOrderToSelection_AutoLoad()
    {
        List<ForegroundObject> selection = this.GetCommandableSelection();
        ForegroundObject transport = null;
        for ( int i = 0; i < selection.Count; i++ )
        {
            ForegroundUnitTypeImmutable immutable = selection[i].UnitData.Immutable;
            if ( immutable.TransportCapacity > 0 && !selection[i].IsSelfBuilding && !immutable.BlocksShipsFromEnteringTransport )
            {
                transport = selection[i];
                break;
            }
        }
        if ( transport == null )
            return;
        List<ForegroundObject> riders = new List<ForegroundObject>();
        for ( int i = 0; i < selection.Count; i++ )
        {
            if ( selection[i] != transport && selection[i].UnitData.Immutable.CanBeTransported )
                riders.Add( selection[i] );
        }
        if ( riders.Count == 0 )
            return;
        GameCommand command = GameCommand.Create( GameCommandType.SetTransportTarget, false );
        command.Fill( ToCommaDelimitedFGObjectNumbers( riders ), transport.FGObjectNumber, 0, 0, 0, 0 );
        this.RequestGameCommand( command );
    }

    /// <summary>
    /// Spreads the selected mobile ships over the wormholes of the current planet, as pickets: the
    /// ships are dealt out in turn, and each wormhole's share is sent there with one move order.
    /// </summary>
    private void IssueOrderToSelection_AutoPicket()
    {
        if ( this.LocalCurrentPlanetNonSim == null )
            return;
        List<OtherObject> wormholes = this.LocalCurrentPlanetNonSim.FgWormholes;
        if ( wormholes.Count == 0 )
            return;
        List<ForegroundObject>[] shares = new List<ForegroundObject>[wormholes.Count];
        for ( int i = 0; i < shares.Length; i++ )
            shares[i] = new List<ForegroundObject>();
        int next = 0;
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            if ( fg.UnitData.MoveSpeed <= 0 )
                continue;
            shares[next].Add( fg );
            next = ( next + 1 ) % shares.Length;
        }
        for ( int i = 0; i < shares.Length; i++ )
        {
            if ( shares[i].Count == 0 )
                continue;
            ZenmevelPoint point = wormholes[i].LocationCenter;
            GameCommand command = GameCommand.Create( GameCommandType.SetMoveDestination, false );
            command.Fill( ToCommaDelimitedFGObjectNumbers( shares[i] ), point.X, point.Y, 0, 0, 0, 0 );
            this.RequestGameCommand( command );
        }
    }

    /// <summary>Starships and other units that are not rebuilt when lost ask for a second confirmation.</summary>
    private bool GetDoesCurrentSelectionIncludeShipsThatShouldCauseDoubleConfirmationOfScrapping()
    {
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            if ( fg.UnitData.Immutable.CanScrap && ( fg.UnitData.Immutable.IsStarship || fg.UnitData.Immutable.IsHeroShip ) )
                return true;
        }
        return false;
    }

    /// <summary>A selected command station on a planet of this player can be decolonized instead of scrapped.</summary>
    private bool GetDoesCurrentSelectionIncludeShipsThatShouldOfferDecolonizeOption()
    {
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            if ( fg.CurrentPlanet != null && fg.CurrentPlanet.OrbitalCommandStation == fg )
                return true;
        }
        return false;
    }

    /// <summary>Scraps the selected units that can be scrapped.</summary>
    private void ActuallyPerformScrapOperationHelper()
    {
        List<ForegroundObject> scrappable = new List<ForegroundObject>();
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            if ( fg.UnitData.Immutable.CanScrap )
                scrappable.Add( fg );
        }
        this.RequestCommandForObjects( GameCommandType.ScrapUnits, scrappable );
        this.ClearLocalShipSelection();
    }

    /// <summary>Starts decolonizing each planet whose command station is selected.</summary>
    private void ActuallyPerformDecolonizeOperationHelper()
    {
        List<Planet> done = new List<Planet>();
        foreach ( ForegroundObject fg in this.GetCommandableSelection() )
        {
            Planet planet = fg.CurrentPlanet;
            if ( planet == null || planet.OrbitalCommandStation != fg || done.Contains( planet ) )
                continue;
            done.Add( planet );
            GameCommand command = GameCommand.Create( GameCommandType.IntializePlanetDecolonization, false );
            command.Fill( planet.PlanetNumber );
            this.RequestGameCommand( command );
        }
    }
    #endregion

    #region Giving resources
    /// <summary>Marks or unmarks the player at this ordinal as a receiver in the give-resources menu.</summary>
    private void ToggleGivingToPlayerHelper( int PlayerOrdinal )
    {
        bool[] indicated = GiveResourcesContextMenuItemSet.Instance.IsIndicated_ByPlayerOrdinal;
        if ( PlayerOrdinal < 0 || PlayerOrdinal >= indicated.Length )
            return;
        indicated[PlayerOrdinal] = !indicated[PlayerOrdinal];
    }

    /// <summary>Metal per press in the give-resources menu: 100, 1,000 with shift, 10,000 with ctrl.</summary>
    private int GetGiveResourcesAmountForThisKeyPress()
    {
        if ( this.ActiveKeyBinds[(int)KeyBind.Ctrl] )
            return 10000;
        if ( this.ActiveKeyBinds[(int)KeyBind.Shift] )
            return 1000;
        return 100;
    }
    #endregion

    #region Ship design
    /// <summary>
    /// The selected units whose design can be opened: all of one type that has modular templates.
    /// Null when the selection is empty, mixed, or of a type without designs.
    /// </summary>
    public List<ForegroundObject> GetListOfSelectedShipsToDesignIfValid()
    {
        List<ForegroundObject> selection = this.GetCommandableSelection();
        if ( selection.Count == 0 )
            return null;
        ForegroundObjectType type = selection[0].UnitData.Immutable.Type;
        for ( int i = 1; i < selection.Count; i++ )
        {
            if ( selection[i].UnitData.Immutable.Type != type )
                return null;
        }
        if ( selection[0].UnitData.Immutable.ModularShipTemplates == null || selection[0].UnitData.Immutable.ModularShipTemplates.Length == 0 )
            return null;
        return selection;
    }

    /// <summary>Opens the ship design controls for the selection, when it can be designed.</summary>
    public void TryToOpenShipDesignForSelection()
    {
        List<ForegroundObject> ships = this.GetListOfSelectedShipsToDesignIfValid();
        if ( ships == null )
        {
            this.PlaySound( Sound.Buzz, SoundType.Interface );
            return;
        }
        PerPlayerControlsWindow.Instance.ShowShipDesignFor( ships );
    }
    #endregion

    #region Context menu
    /// <summary>
    /// Closes the context menu after an action, unless it is still waiting for more from the
    /// player: a destination or circle point being set, or text being typed.
    /// </summary>
    public void CheckForContextMenuAutoClose()
    {
        ContextMenuWindow menu = ContextMenuWindow.Instance;
        if ( !menu.ShouldBeDrawnNextGUIFrame || !menu.CanBeAutoClosed )
            return;
        if ( menu.IsSettingDestination || menu.IsSettingPointOnCircle || menu.TextReceivingDelegate != null )
            return;
        menu.ShouldBeDrawnNextGUIFrame = false;
    }
    #endregion
}
