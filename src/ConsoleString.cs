using System.Text;

/// <summary>
/// A text for the Prompter, built piece by piece. The pieces may carry the terminal's markup
/// (^Cx colour, ^Wn waits, ^Mn writing speed), which the Prompter obeys as it types them.
/// </summary>
public class ConsoleString
{
    private readonly StringBuilder text = new StringBuilder();

    public void Add(string piece)
    {
        text.Append(piece);
    }

    public void AddDialogueLineOther(string speaker, string line)
    {
        AddDialogueLine("^Cr", speaker, line);
    }

    public void AddDialogueLineMine(string speaker, string line)
    {
        AddDialogueLine("^Cw", speaker, line);
    }

    private void AddDialogueLine(string nameColor, string speaker, string line)
    {
        text.Append(nameColor).Append(speaker).Append(": ^Cw").Append(line).Append('\n');
    }

    public override string ToString()
    {
        return text.ToString();
    }
}
