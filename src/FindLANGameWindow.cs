/*
 * Lists servers found by LAN discovery in a toggle set and lets the player connect to one, open
 * the direct-address window, or restart the search. Showing the window calls StartDiscovery, which
 * empties the list and starts NetworkClientWrapper discovery. ShowFoundServer, DiscoveryProgress
 * and ClearServers update the list and status label while a search runs. StopDiscovery ends it and
 * reports the outcome. A double-click or the Connect button goes through
 * HandleActualRequestToConnect, which stops discovery, hides this window, shows
 * ConnectionStatusWindow and connects to the first selected address.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

public class FindLANGameWindow : AbstractZenmevelWindow
{
    public static FindLANGameWindow Instance = new FindLANGameWindow();

    private ZenmevelLabel statusLabel = null;
    public ZenmevelButtonToggleSet<IPAddress> FoundHostsButtonSet = null;

    private FindLANGameWindow() : base( WindowOrderTier.Bottom )
        => AllowsDragging = false;

    protected override void SubclassReinitializeForNewGame() { }

    protected override void SubclassInit()
    {
        AddLabel( 400, 150, "" ).SetTexture( Game.gameLogo.Texture );
        statusLabel = AddLabel( 400, 20, "" );
        // Selection is kept to a single address: if a click leaves more than one item selected,
        // only the clicked item stays selected.
        FoundHostsButtonSet = AddButtonToggleSet( 400, 182, ZenmevelSize.Create( 400, 26 ), null, ( IPAddress Item, bool IsDoubleClick ) =>
        {
            if ( FoundHostsButtonSet.SelectedItemCount > 1 )
            {
                FoundHostsButtonSet.ClearSelection();
                FoundHostsButtonSet.AddSelectedItem( Item );
            }

            if ( IsDoubleClick )
            {
                // If the double-click leaves nothing selected, the clicked item is reselected so
                // the connect request has a target.
                if ( FoundHostsButtonSet.SelectedItemCount == 0 )
                {
                    FoundHostsButtonSet.AddSelectedItem( Item );
                }

                HandleActualRequestToConnect();
            }
        }, ( IPAddress Item ) =>
        {
            // Each button's caption is the address text, for example 192.168.1.5.
            ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
            content.Text = Item.ToString();
            return content;
        } );

        AddLabel( 20, 20, "" );

        AddLabel( 400, 20, Language.Current.GetValue( "MeetPlayers1" ) );
        AddButton( 400, 20, Language.Current.GetValue( "MeetPlayers2" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            _ = Process.Start( "http://www.studio.example/forums/index.php?board=4.0" );
        } );
        AddButton( 400, 20, Language.Current.GetValue( "MeetPlayers3" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            _ = Process.Start( "http://studio.example/irc/aiwar_irc.php" );
        } );

        BeginRow();

        AddButton( 98, 26, Language.Current.GetValue( "Back" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // StopDiscovery also rewrites the status label to the no-servers or search-complete
            // message before the window is hidden.
            StopDiscovery();
            ShouldBeDrawnNextGUIFrame = false;
        } );
        AddButton( 98, 26, Language.Current.GetValue( "DirectIP" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // This window stays visible underneath; the Back button of DirectConnectWindow shows
            // it again on return.
            DirectConnectWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        AddButton( 98, 26, Language.Current.GetValue( "TryAgain" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // Stopping first turns IsDiscovering off and sets the outcome colour, which
            // StartDiscovery then flips before it clears the list and begins a new search.
            StopDiscovery();
            StartDiscovery();
        } );
        AddButton( 98, 26, Language.Current.GetValue( "Connect" ), delegate
        {
            HandleActualRequestToConnect();
        } );

        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
        => StartDiscovery();

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }

    public void StartDiscovery()
    {
        FoundHostsButtonSet.ClearItems();
        statusLabel.SetText( Language.Current.GetValue( "FindingLANServers" ) );
        NetworkClientWrapper.Instance.StartServerDiscovery();

        UpdateMessageColor();
    }

    public void StopDiscovery()
    {
        if ( FoundHostsButtonSet.GetItems().Count == 0 )
        {
            statusLabel.SetText( Language.Current.GetValue( "NoServersFound" ) );
            statusLabel.InnerColor = ColorMath.Red;
        }
        else
        {
            statusLabel.SetText( Language.Current.GetValue( "SearchComplete" ) );
            statusLabel.InnerColor = ColorMath.White;
        }

        // Only the discovery flag is cleared here; the found list and any selection are kept.
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }

    public void UpdateMessageColor()
    {
        // Any colour other than white becomes white, and white becomes yellow. So a restart after
        // a search that found nothing (red) shows white, and after one that found servers (white)
        // shows yellow.
        statusLabel.InnerColor = statusLabel.InnerColor == ColorMath.White ? ColorMath.Yellow : ColorMath.White;
    }

    public void DiscoveryProgress( int ElapsedSeconds )
    {
        // For example, 12 elapsed seconds shows the localized finding text followed by " (12)".
        statusLabel.SetText( Language.Current.GetValue( "FindingLANServers" ) + " (" + ElapsedSeconds + ")" );
    }

    public void ClearServers()
    {
        FoundHostsButtonSet.ClearItems();
    }

    public void ShowFoundServer( string Server, string ServerMessage )
    {
        // Duplicates are found by comparing the incoming string with each stored address's text,
        // so a repeated report of a server is dropped before the sound plays.
        foreach ( IPAddress existing in FoundHostsButtonSet.GetItems() )
        {
            if ( Server == existing.ToString() )
                return;
        }

        Game.Instance.PlaySound( "NewPlanetIntel", SoundType.Interface );

        // IPAddress.Parse throws a FormatException if Server is not valid address text, and
        // nothing is added in that case.
        IPAddress ip = IPAddress.Parse( Server );
        FoundHostsButtonSet.AddItem( ip );

        // The first server found is selected automatically, so Connect works without a click while
        // only one host is listed.
        if ( FoundHostsButtonSet.GetItems().Count == 1 )
        {
            FoundHostsButtonSet.ClearSelection();
            FoundHostsButtonSet.AddSelectedItem( ip );
        }
    }

    private void HandleActualRequestToConnect()
    {
        Game.Instance.PlaySound( "TabChange", SoundType.Interface );
        if ( FoundHostsButtonSet.SelectedItemCount == 0 )
        {
            Game.Instance.ShowModelessPopup( Language.Current.GetValue( "NoServerSelected" ),
                Language.Current.GetValue( "MustSelectServer" ) );
        }
        else
        {
            var list = new List<IPAddress>();
            list.AddRange( FoundHostsButtonSet.GetSelectedItems() );

            // Only the first selected address is used; the selection callback keeps at most one
            // selected in normal use.
            IPAddress ip = list[0];
            if ( ip == null )
            {
                return;
            }

            StopDiscovery();
            ShouldBeDrawnNextGUIFrame = false;
            ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            NetworkClientWrapper.Instance.ConnectClient( ip.ToString() );
        }
    }
}
