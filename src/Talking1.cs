/// <summary>
/// Builds a dialogue in a ConsoleString and hands it to Prompter.CURRENT.DisplayText with true as
/// the second argument. AddDialogueLineOther carries BLNK's lines and AddDialogueLineMine carries
/// CLIFF's, and the six lines alternate, starting with BLNK. Init runs before the dialogue is
/// built.
/// </summary>
public class Talking1 : TalkingSceneBase {

    void Start () {
        Init();

        var chatter = new ConsoleString();
        chatter.AddDialogueLineOther("BLNK", "What did you see? Everybody gets something different.");
        chatter.AddDialogueLineMine("CLIFF", "There was this car crash and shooting, then I was a jail guard and all the cells started opening, prisoners running at me. I shot them.");
        chatter.AddDialogueLineOther("BLNK", "Man, I know this jail. I was the one who opened the cells!");
        chatter.AddDialogueLineMine("CLIFF", "So it's like co-op?");
        chatter.AddDialogueLineOther("BLNK", "I'm not sure. I just got this thing from a friend. I'm going back in, bye.");
        chatter.AddDialogueLineMine("CLIFF", "Me too, see ya.");
        // Nothing is shown until the whole ConsoleString is filled, so a new line must be added
        // above this call.
        Prompter.CURRENT.DisplayText(chatter, true);
    }
}
