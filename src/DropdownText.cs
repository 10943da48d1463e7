/*
 * Pairs an int value with display text; ToString returns the text, so lists show it.
 */
using Zenmevel.Universal;

public class DropdownText
{
    public int Value;

    public string Text;

    public DropdownText(int Value, string Text)
    {
        this.Value = Value;
        this.Text = Text;
    }

    public override string ToString()
    {
        return this.Text;
    }
}
