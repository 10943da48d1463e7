/// <summary>
/// Shows a single shared modal notice with one text label and an OK button. Show stores the text
/// and asks for drawing on the next GUI frame. SubclassPreShow then measures the text, sizes the
/// label, places the button under it and resizes the window, while SubclassPreRender keeps the
/// window centred on each render. OK hides the window again, and starting a new game clears the
/// text.
/// </summary>
public class Popup : AbstractZenmevelWindow
{
    public static Popup Instance = new Popup();
    private ZenmevelLabel label;
    private ZenmevelButton btnOK;
    public string Content = "";
    private Popup() : base( WindowOrderTier.Bottom )
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsInterruptWindow = true;
        this.IsCenteredDarkness = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = "";
    }

    protected override void SubclassInit()
    {
        label = this.AddLabel( 20, 20, this.Content );
        label.childBounds.y = 40f;

        btnOK = this.AddButton( 100, 26, Language.Current.GetValue( "OK" ), delegate
                               {
                                   // The handler goes through the static Instance, which is this
                                   // same object because the constructor is private.
                                   Instance.ShouldBeDrawnNextGUIFrame = false;
                               });
        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // Text is measured at a width of 450. SetFromControls must run before the button is
        // centred, because the centring uses Bounds.width as updated from the resized label.
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText( this.Content, 450, FontType.LightNormal );
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText( this.Content, FontType.LightNormal );

        btnOK.childBounds.y = label.childBounds.yMax + 10f;
        btnOK.childBounds.x = label.childBounds.x;
        this.SetFromControls();
        btnOK.childBounds.x = (Bounds.width - btnOK.childBounds.width) / 2f;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show( string Content )
    {
        // Only takes effect on the next show pass, where SubclassPreShow measures and lays out
        // this text. The title is the general one; Game's ShowInternalPopup sets its own.
        this.ToolbarText = Language.Current.GetValue( "GeneralNotice" );
        this.Content = Content;
        this.ShouldBeDrawnNextGUIFrame = true;
    }
}
