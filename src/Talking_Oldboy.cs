/// <summary>
/// Builds an eleven-line exchange in a ConsoleString, starting with CLIFF through
/// AddDialogueLineMine and then alternating with BLNK through AddDialogueLineOther. Init runs
/// first, and the full dialogue goes to Prompter.CURRENT.DisplayText with true as the second
/// argument. Unlike most of the talking scenes, CLIFF opens the conversation.
/// </summary>
public class Talking_Oldboy : TalkingSceneBase {

    void Start() {
        Init();

        var chatter = new ConsoleString();
        chatter.AddDialogueLineMine("CLIFF", "Hey, you still there?");
        chatter.AddDialogueLineOther("BLNK", "Yeah. Sup?");
        chatter.AddDialogueLineMine("CLIFF", "My game was... weird.");
        chatter.AddDialogueLineOther("BLNK", "How so?");
        chatter.AddDialogueLineMine("CLIFF", "I was this guy breaking out of prison. You know - total badass. Cutting through guys with katana and stuff.");
        chatter.AddDialogueLineOther("BLNK", "Sounds awesome.");
        chatter.AddDialogueLineMine("CLIFF", "Yeah, but in the end it was like... I don't know. It felt personal.");
        chatter.AddDialogueLineOther("BLNK", "You're really into it, eh?.");
        chatter.AddDialogueLineMine("CLIFF", "It's not like that.");
        chatter.AddDialogueLineOther("BLNK", "??");
        chatter.AddDialogueLineMine("CLIFF", "Whatever, nevermind. Going back in.");
        // The call comes after all eleven lines are added, so reordering lines above changes the
        // order they are shown in.
        Prompter.CURRENT.DisplayText(chatter, true);
    }
}
