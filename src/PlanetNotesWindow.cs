/*
 * Dialog for editing one planet's name and notes. Show fills both fields from the planet and
 * remembers its number. Save sends two game commands, notes first and then name, each carrying the
 * planet number and the GZip-compressed text. Save and Cancel both return input to
 * InputMode.Normal, play a sound and hide the window.
 */
using UnityEngine;

public class PlanetNotesWindow : AbstractZenmevelWindow
{
    public static PlanetNotesWindow Instance = new PlanetNotesWindow();

    private ZenmevelTextbox planetNameTextbox = null;
    private ZenmevelMultilineTextbox planetNotesTextArea = null;
    /// <summary>
    /// Set from Planet.PlanetNumber in Show and reset to -1 for a new game; Save sends whatever
    /// value it holds.
    /// </summary>
    private int planetNumber = -1;

    private PlanetNotesWindow()
        : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.planetNumber = -1;
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "EnterNotes" );

        this.planetNameTextbox = this.AddTextbox( 380, 26,"");
        this.planetNotesTextArea = this.AddMultilineTextbox( 400, 300,"");
        this.BeginRow();
        this.AddLabel( 216, 20, "" );
        this.AddButton( 80, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            Game.Instance.InputMode = InputMode.Normal;
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddButton( 80, 26, Language.Current.GetValue( "Save" ), delegate
        {
            {
                GameCommand Command = GameCommand.Create( GameCommandType.SetPlanetNotes, false );
                // The text is compressed before it goes into the command, and the name command
                // below is built the same way.
                Command.Fill( this.planetNumber, Compressor.CompressStringGZip(this.planetNotesTextArea.GetText(), false) );
				Game.Instance.RequestGameCommand( Command );
			}
			{
				GameCommand Command = GameCommand.Create(GameCommandType.SetPlanetName, false);
				Command.Fill( this.planetNumber, Compressor.CompressStringGZip( this.planetNameTextbox.GetText(), false ) );
				Game.Instance.RequestGameCommand( Command );
			}
            Game.Instance.InputMode = InputMode.Normal;
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.EndRow();

        this.SetFromControls();
    }
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show(Planet TargetPlanet)
    {
        // Ignored while already visible, so a second Show does not overwrite text the player is
        // editing.
        if (this.ShouldBeDrawnNextGUIFrame == false)
        {
            // On first use PreShow runs before the textbox fields, which start null, are touched
            // below.
            if (this.HasInitialized == false)
            {
                this.PreShow();
            }

            // Other interrupt windows are hidden before this one appears.
            ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
            this.ShouldBeDrawnNextGUIFrame = true;

            this.planetNumber = TargetPlanet.PlanetNumber;
            this.planetNameTextbox.SetText( TargetPlanet.Name );
            this.planetNotesTextArea.SetText( TargetPlanet.Notes );
            // Focus goes to the notes area, not the name box.
            this.planetNotesTextArea.SetFocus();
        }
    }
}
