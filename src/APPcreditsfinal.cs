/*
 * Shows the "credits" ASCII art in a credit console: a leading empty message, then one message per
 * line of the art. Sound, centering and the tutorial are off, and the start index is 15. Update
 * kills this view once the console is null or starts fading out, and Escape kills it at once.
 */
using System;
using UnityEngine;


public class APPcreditsfinal : SHGUIview {

	APPcreditconsole console;

	public APPcreditsfinal(){
		console = new APPcreditconsole();
        string[] lines = SHGUI.Instance.GetASCIIartByName("credits").Split('\n');
        console.isMenuCredits = true;
        console.AddMessageToDisplay(string.Empty);
        for (int i = 0; i < lines.Length; i++)
        {
            console.AddMessageToDisplay(lines[i]);
        }
        console.mute = true;
        console.center = false;
        console.allowTutorial = false;
        console.SetStartIndex(15);
        AddSubView(console);
	}

	public override void Update ()
	{
        base.Update();

        // The !fadingOut check stops Kill from being called again every frame while this view is
        // already fading. The early return skips any later per-frame work.
        if(console == null || console.fadingOut){
            if(!fadingOut)Kill();
            return;
        }
	}

	public override void ReactToInputKeyboard (SHGUIinput key)
	{
        base.ReactToInputKeyboard(key);
        if(key == SHGUIinput.esc){
            Kill();
        }
	}

	public override void ReactToInputMouse (int x, int y, bool clicked, SHGUIinput scroll)
	{
        base.ReactToInputMouse(x, y, clicked, scroll);
	}

}
