/*
 * Makes the player immortal, turns the GUI background on, clears on-screen text and the subtitle
 * queue, then queues a scroll console that prints the godscramble art line by line followed by 25
 * empty lines. After 2.3 seconds DelayedGodText clears the text again, turns the background off
 * and shows the word GOD as a large overlay. End clears immortality and removes the component.
 */
using UnityEngine;

public class GodModePower : MonoBehaviour
{
    float counter = 0;

    void Start()
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.Immortality = true;
        MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(true);

        TextManager.THIS.Clear();
        TextManager.ClearSubtitleQueue();

        APPscrollconsole scroll = new APPscrollconsole();
        AsciiArtLineByLine(scroll, "godscramble", 0.0001f, 'w', false);

        for (int i = 0; i < 25; ++i)
        {
            scroll.AddTextToQueue(string.Empty, 0.001f, 'z');
        }

        MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(scroll);
        MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(DelayedGodText, 2.3f);
    }

    protected void AsciiArtLineByLine(APPscrollconsole console, string artname, float lineDelay, char color, bool centered)
    {
        string[] artLines = MonoBehaviourSingleton<SHGUI>.Instance.GetASCIIartByName(artname).Split('\n');
        // Shift that centers the art on its first line's width, in whole columns: resolutionX 160
        // and a 40-character line give 80 − 20 = 60. It is applied only when centered is true, and
        // the call in Start passes false.
        int neededShift = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - artLines[0].Length / 2;

        for (int i = 0; i < artLines.Length; ++i)
        {
            if(centered)
            {
                console.AddTextToQueue(artLines[i], lineDelay, color, neededShift);
            }
            else
            {
                console.AddTextToQueue(artLines[i], lineDelay, color);
            }
        }
    }

    private void DelayedGodText()
    {
        TextManager.THIS.Clear();
        MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOff();
        TextManager.Display(new OverlayWord[] {new OverlayWord("GOD").SetDurationScale(2f).SetFont(TextOverlayFonts.RobotoBold).SetSizeScale(1f)});
    }

    private void End()
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.Immortality = false;
        Destroy(this);
    }
    void Update()
    { 
    }
}
