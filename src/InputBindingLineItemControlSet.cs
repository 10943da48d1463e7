/*
 * Manages one row of the input binding screen: a name label whose mouseover adds the bind's
 * description to the next tooltip, a label showing the current binding, and a button that opens
 * EditInputBindingWindow. The constructor builds and hides the controls, and InitializeFromKeyBind
 * must run before the row shows.
 */
using UnityEngine;

/// <summary>
/// Basic utility class to abstract away the dealings with a line item in the input binding screen.
/// </summary>
public class InputBindingLineItemControlSet {

    public InputBindings.InputKeyBinding Binding = null;

    public ZenmevelLabel BindingNameLabel = null;

    /// <summary>
    /// Stays null until InitializeFromKeyBind runs; the tooltip delegate reads it at mouseover
    /// time.
    /// </summary>
    private KeyBindData bindData = null;

    public ZenmevelLabel CurrentBindDescriptionLabel = null;

    public ZenmevelButton OpenBindEditorWindowButton = null;

    public InputBindingLineItemControlSet( AbstractZenmevelWindow ParentWindow ) {
        BindingNameLabel = ParentWindow.AddLabel( 400, 20, "" );
        BindingNameLabel.SetMouseoverDelegate( delegate {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(bindData.Description, TooltipLinePriorityType.Normal );
        } );
        
        CurrentBindDescriptionLabel = ParentWindow.AddLabel( 300, 20, "" );

        OpenBindEditorWindowButton = ParentWindow.AddButton( 100, 26, Language.Current.GetValue("EditInputBinding"),
            delegate {
                // Binding is read when clicked, so the editor gets the binding this row last
                // received.
                InputBindingsMenu.Instance.SkipReinitializationOnNextPreShow = true;
                EditInputBindingWindow.Instance.Show( Binding );
            } );
        // Starts hidden so nothing shows before Binding and bindData are set.
        Hide(); 
    }

    public void InitializeFromKeyBind(InputBindings.InputKeyBinding Binding)
    {
        this.Binding = Binding;

        this.bindData = KeyBindData.GetDataForBind( this.Binding.Bind );

        this.BindingNameLabel.SetText( this.bindData.Name );

        CurrentBindDescriptionLabel.SetText( this.Binding.GetHumanReadableDescription() );

        Show();
    }

    public void Hide() {
        BindingNameLabel.IsVisible = false;
        CurrentBindDescriptionLabel.IsVisible = false;
        OpenBindEditorWindowButton.IsVisible = false;
    }

    private void Show() {
        BindingNameLabel.IsVisible = true;
        CurrentBindDescriptionLabel.IsVisible = true;
        OpenBindEditorWindowButton.IsVisible = true;
    }

}
