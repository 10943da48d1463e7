using System;

/// <summary>
/// One numbered step of a tutorial. Its text comes from the tutorial step strings under
/// "<tutorial>_<step>"; the step shows that text in the message window and then waits for the
/// player to press Enter. A step without text is complete at once, so a tutorial's steps need not
/// all be written.
/// </summary>
public class TutorialStep
{
    public readonly TutorialType TutorialNumber;
    public readonly int TutorialLevel;
    public readonly int InternalStepNumber;
    /// <summary>
    /// Set by Tutorial after the first ProcessStep call.
    /// </summary>
    public bool IsProcessing = false;
    public bool IsComplete = false;
    public bool IsWaitingForEnterKey = false;

    public TutorialStep( TutorialType TutorialNumber, int TutorialLevel, int InternalStepNumber )
    {
        this.TutorialNumber = TutorialNumber;
        this.TutorialLevel = TutorialLevel;
        this.InternalStepNumber = InternalStepNumber;
    }

    private string TextKey
    {
        get { return this.TutorialNumber.ToString() + "_" + this.InternalStepNumber; }
    }

    /// <summary>
    /// Runs every frame while this step is the tutorial's current one. The first run posts the
    /// step's text; later runs only wait for Enter.
    /// </summary>
    public void ProcessStep()
    {
        if ( this.IsProcessing )
            return;
        if ( Language.CurrentTutorialSteps == null || !Language.CurrentTutorialSteps.Contains( this.TextKey ) )
        {
            this.IsComplete = true;
            return;
        }
        ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( "", Language.CurrentTutorialSteps.GetValue( this.TextKey ), FontType.ChatText, ColorMath.White ) );
        this.IsWaitingForEnterKey = true;
    }
}
