/*
 * Shows a centred, non-draggable window where the player types a server address, then either
 * returns to the LAN list or connects. Connect resolves the text through NetworkClientWrapper. On
 * failure a popup explains the problem. On success the address is saved to the settings on disk,
 * this window gives way to ConnectionStatusWindow and the client connects to the resolved IP.
 * Showing the window prefills the last saved address.
 */
using System;

public class DirectConnectWindow : AbstractZenmevelWindow
{
    public static DirectConnectWindow Instance = new DirectConnectWindow();

    private ZenmevelTextbox serverAddressTextbox = null;

    private DirectConnectWindow() : base( WindowOrderTier.Bottom )
        => AllowsDragging = false;

    protected override void SubclassReinitializeForNewGame() { }

    protected override void SubclassInit()
    {
        AddLabel( 400, 150, "" ).SetTexture( Game.gameLogo.Texture );

        AddLabel( 400, 20, Language.Current.GetValue( "EnterServerAddress" ) );
        serverAddressTextbox = AddTextbox( 400, 26, "" );
        serverAddressTextbox.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        BeginRow();

        // Blank spacer: 200 plus two 98-wide buttons totals 396, about the 400 width of the
        // controls above, which places the buttons at the right.
        AddLabel( 200, 20, "" );

        AddButton( 98, 26, Language.Current.GetValue( "Back" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );

            ShouldBeDrawnNextGUIFrame = false;
            FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );

        _ = AddButton( 98, 26, Language.Current.GetValue( "Connect" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );

            string serverAddress = serverAddressTextbox.GetText();
            var res = NetworkClientWrapper.Instance.ResolveServerAddress( serverAddress );
            // Only the two handled failure types show a popup; any other failure type leaves the
            // window unchanged and shows no message.
            if ( !res.SuccessfulResolution )
            {
                switch ( res.Type )
                {
                    case ServerAddressResolutionResultType.HOST_NOT_FOUND:
                        Popup.Instance.Show( Language.Current.GetValue( "DNSResolutionFailureT" ) + "\n" +
                                             Language.Current.GetValue( "DNSResolutionFailure1" ) );
                        break;
                    case ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS:
                        Popup.Instance.Show( Language.Current.GetValue( "InvalidIPT" ) + "\n" +
                                             Language.Current.GetValue( "InvalidIP1" ) );
                        break;
                }
            }
            else
            {
                // The typed text is kept rather than the resolved IP, so a host name reappears
                // exactly as typed the next time the window opens.
                Game.Instance.GameSettings.LastManualServerIP = serverAddress;
                Game.Instance.GameSettings.SaveToDisk();

                ShouldBeDrawnNextGUIFrame = false;
                ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                NetworkClientWrapper.Instance.ConnectClient( res.IPAddress.ToString() );
            }
        } );

        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
        => serverAddressTextbox.SetText( Game.Instance.GameSettings.LastManualServerIP );

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }
}
