/// <summary>
/// Sets up a dialogue like the other talking scenes, but after Init it turns off isSkippable. The
/// ConsoleString opens with a bare token string before CLIFF speaks first, and two of BLNK's
/// replies hold only tokens and spaces.
/// </summary>
public class Talking3 : TalkingSceneBase {

    void Start () {
        Init();
        // This runs after Init, so it replaces any isSkippable value that Init sets.
        isSkippable = false;
        var chatter = new ConsoleString();
        // Add puts this text in with no speaker, ahead of any dialogue line.
        chatter.Add("^W8^W8");
        chatter.AddDialogueLineMine("CLIFF", "Somethin strange happened, man. I killed them all, but the ending didn't work for me.");
        chatter.AddDialogueLineOther("BLNK", "Like a bug?");
        chatter.AddDialogueLineMine("CLIFF", "Not even sure. Where did you get this thing?");
        chatter.AddDialogueLineOther("BLNK", "I told you. From a friend.");
        chatter.AddDialogueLineMine("CLIFF", "What friend?");
        // BLNK's reply is a ^W8 token followed by spaces, with no words.
        chatter.AddDialogueLineOther("BLNK", "^W8       ");
        chatter.AddDialogueLineMine("CLIFF", "You still there?");
        chatter.AddDialogueLineOther("BLNK", "^W8      ");
        chatter.AddDialogueLineMine("CLIFF", "Nevermind, I'm going back in.");
        Prompter.CURRENT.DisplayText(chatter, true);
    }
}
