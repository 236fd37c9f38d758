/// <summary>
/// Follows the same pattern as the other talking scenes: Init, then alternating BLNK and CLIFF
/// lines in a ConsoleString, passed with true to Prompter.CURRENT.DisplayText.
/// </summary>
public class Talking2 : TalkingSceneBase {

    void Start() {
        Init();

        var chatter = new ConsoleString();
        chatter.AddDialogueLineOther("BLNK", "SUPER.");
        chatter.AddDialogueLineMine("CLIFF", "HOT.");
        chatter.AddDialogueLineOther("BLNK", "SUPER. That was awesome.");
        chatter.AddDialogueLineMine("CLIFF", "HOT. Tell me more!");
        // The ^W3 and ^W5 tokens sit inside the line text and pass unchanged to DisplayText, so
        // they must keep their exact spelling.
        chatter.AddDialogueLineOther("BLNK", "I was in this rich apartment executing a CEO of some corporation.^W3 You know, a BOSS FIGHT^W3, get it? ^W3Then the voice told me to walk through the window.^W5 I just smashed on a pavement.");
        chatter.AddDialogueLineMine("CLIFF", "Lol, you died, right?");
        // This line also carries a ^W3 token before its last sentence.
        chatter.AddDialogueLineOther("BLNK", "Just wait for it. You'll see. ^W3If this will show up for you.");
       chatter.AddDialogueLineMine("CLIFF", "Hope so. Let's try.");

        Prompter.CURRENT.DisplayText(chatter, true);
    }
}
