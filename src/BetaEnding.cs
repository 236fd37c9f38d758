/*
 * Shows a closing text through a line-by-line prompter that waits 5 seconds after it finishes. It
 * then adds a piOS menu component to this object and forces it to start. Unlike the
 * ConsoleScriptBase helpers, this menu hides the exploit entry and keeps the play-last entry.
 */
using UnityEngine;

public class BetaEnding : MonoBehaviour
{
    private void Start()
    {
		var text = "^M3And yet^W1...^M1 After being thrown out by|" +
                   "the SUPERHOT system,^W1 you come back.|" +
                   "What did you expect?^W9|" +
                   "You think it's some kind of a^M3 game?|" +
                   "^W6|" +
                   "^M0OF COURSE IT IS!^M1^W9 But it's not complete ^M3YET.||" +
                   "Stay tuned for the epic conclusion of|" +
                   "the SUPERHOT story!||" +
				   "Coming in 2015.||"+
                   "In the meantime, check out the endless mode|" +
                   "and play around with the gameplay modifiers.||" +
                   "Thank you for your support!||" +
                   "Press ESC for menu.";
        

        APPprompterlines prompterDemo = new APPprompterlines (text);
        prompterDemo.endingDelay = 5f;
        SHGUI.Instance.AddViewToQueue(prompterDemo);
        
        piOsMenu m = this.gameObject.AddComponent<piOsMenu>();
		m.dontShowExploit = true;
		m.dontShowPlayLast = false;
        SHGUIcommanderview gui = m.ForceStart(true);
    }

    private void Update()
    {
    }
}
