/*
 * Shows a congratulations text for a beaten challenge with a password drawn from a localized list.
 * It then plays the piOS launch sound, opens the piOS menu without the exploit entry and fades in
 * the interface background audio.
 */
using UnityEngine;

public class ChallengePrize : ConsoleScriptBase
{
    private void Start()
    {
        string password = "";

        var passWords = "ChallengePrize.01.AND_ALL_YOU_GET_IS_A_PLAINTEXT".ListT().ToArray();
        System.DateTime dt = System.DateTime.Now;
        // The seed comes from the current millisecond, so the pick can differ between runs. The
        // integer Range excludes its maximum: with 3 entries, the index is 0, 1 or 2.
        Random.seed = dt.Millisecond;
        password = passWords[Random.Range(0, passWords.Length)];

        var name = "ChallengePrize.01.CHALLENGE_NAME_HERE".T();
        // The localized default name is used when no challenge is active.
        if (GameplayModifiers.CurrentChallenge != null)
        {
            name = GameplayModifiers.CurrentChallenge.Name;
        }

        var congratulationsMsg = "ChallengePrize.02.CONGRATULATIONS__YOU_HAVE_BEATEN_INPUT".T();

        // The localized template receives the challenge name as argument 0 and the password as
        // argument 1.
        string formattedPrizeString = string.Format(congratulationsMsg, name, password);

        APPprompterlines prompter = new APPprompterlines(
            formattedPrizeString);
        prompter.endingDelay = 5f;
        SHGUI.Instance.AddViewToQueue(prompter);

        SHGUIplaysound sound = new SHGUIplaysound(SHGUIsound.piOSLaunch);
        SHGUI.Instance.AddViewToQueue(sound);
        SHGUIcommanderview piOsMenu = AddMenuWithoutExploitSuggestion("", 4);
        AudioManager.Instance.AudioFadeInInterfaceBG();
    }

    private void Update()
    {
    }
}
