/*
 * Runs the credits sequence in SHGUI queue order. It unlocks and saves folder tag 1337, then plays
 * a credits console with embedded music. A mind-copy animation, a short pause and a recruit screen
 * follow, neither of which can be skipped. After a congratulations prompter and the piOS launch
 * sound, a piOS menu opens in which tag 1337 downloads.
 */
using System.Collections.Generic;
using UnityEngine;

public class Credits : ConsoleScriptBase
{
    private void Start()
    {
        MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["BlackMenuIn"].Play();
        // The unlock is saved before any view is queued, so it is stored even if the sequence is
        // left early.
        SaveManager.Instance.AddUnlockedFolderTag(1337);
        SaveManager.Instance.Save();

        APPcreditconsole console = new APPcreditconsole();
        string[] lines = SHGUI.Instance.GetASCIIartByName("credits").Split('\n');
        console.AddMessageToDisplay("");

        for (int i = 0; i < lines.Length; i++)
        {
            console.AddMessageToDisplay(lines[i]);
        }

        console.mute = true;

        // The music app's instruction, label and frame are hidden and interaction is off. Added as
        // a subview, it only plays sound inside the credits console.
        AppMusic music = new AppMusic("psyPawlowaAudio3", false, 0.5f);
        music.APPINSTRUCTION.hidden = true;
        music.APPLABEL.hidden = true;
        music.APPFRAME.hidden = true;
        music.allowInteraction = false;


        console.AddSubView(music);
        console.SetStartDelay(13.5f);
        console.SetStartIndex(9);
        SHGUI.Instance.AddViewToQueue(console);
        SHGUI.Instance.AddViewToQueue(new APPmindcopyoutflow().SetAllowSkip(false));
        SHGUI.Instance.AddViewToQueue(new SHGUItempview(0.5f).SetCursorDraw(false));
        SHGUI.Instance.AddViewToQueue(new APPrecruit2().SetAllowSkip(false));
        APPprompterlines prompter = new APPprompterlines("CREDITS_CONGRATULATIONS_INPUT".T());
        prompter.endingDelay = 5f;
        SHGUI.Instance.AddViewToQueue(prompter);

        SHGUIplaysound sound = new SHGUIplaysound(SHGUIsound.piOSLaunch);
        SHGUI.Instance.AddViewToQueue(sound);
        // Tag 1337 is both allowed and marked as downloaded. It is transferred at speed 0.4, which
        // is slower than the default of 1.
        List<int> allowedTags = new List<int>() { 1, 1337 };
        List<int> downloadedTags = new List<int>() { 1337 };
        SHGUIcommanderview piOsMenu = AddMenuWithoutExploitSuggestion("", 0.1f, false, allowedTags, downloadedTags, 0.4f);
    }

    private void Update()
    {
    }
}
