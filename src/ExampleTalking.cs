/*
 * Demonstrates the scroll console features. It covers chat messages from both sides with inline
 * control codes, overriding the player's text, centred and left-aligned system lines, and
 * self-writing and interactive prompters. It also shows ASCII art as one block or line by line,
 * and batches of timed and randomly coloured lines. Everything is queued after a 7 second intro
 * message, and the console is followed by a next-level app.
 */
using UnityEngine;


public class ExampleTalking : ConsoleScriptBase
{
    private void Start()
    {
        FullscreenMessage("example intro text", 7f, 'z', 'w');

        APPscrollconsole console = new APPscrollconsole();

        console.ShowChatFrames();

        SHGUI.Instance.AddViewToQueue(console);
        console.AddOtherMessage("USERNAME", "He says something normal");
        // Control codes go inline in the text. As the sample itself says, the frame code must be
        // first or the frame flickers in the normal colour first.
        console.AddOtherMessage("USERNAME", "^Fr^M3^CrHE SAYS SOMETHING SLOW IN RED FRAME AND RED COLOR.^M0 Red frame symbol should go at VERY start, otherwise the frame will blink in normal color. This is a hack.");
        console.AddMyMessage("", "You say something something something something something something something something something");
        console.AddMyMessageChatOverride("", "This overrides what you said. Then some wait.");
        console.AddWait(0.1f);

        console.AddTextToQueueCentered("PLEASE DON'T TELL EVERYTHING TO YOUR FRIEND", 0.3f, 'r');

        console.AddOtherMessage("on", "Wait for it...^W9Long Pause!");
        console.AddMyMessage("", "You respond normally");
        console.AddTextToQueue("SYSTEM LINE BETWEEN CHATS, from right", 1f, 'z', 0);
        console.AddTextToQueueCentered("SYSTEM LINE BETWEEN CHATS, centered, long wait", 5, 'z');
        console.AddOtherMessage("", "^w9Short Pause! ^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9.^w9");
        console.AddMyMessage("", "^CbYou start ^Fbtalking in colors");
        // The command is queued like a message, so it takes effect at this point in the sequence.
        console.AddControlCommand("nolabels");
        console.AddMyQuit();
        console.AddEmptyLine(0f);

        console.AddTextToQueueCentered("NOW HACKING BEGINS", 0.5f, 'z');

        console.AddEmptyLine(0f);

        console.AddPrompterToQueue("THIS WILL WRITE ITSELF JUST LIKE NORMAL CHAT, BUT WITH NO FRAMES.^CrALL COLORING, WAITING AND ^W9SPEED COMMANDS ^M8SHOULD WORK.^M0 BREAKING IN LINES CAN BE MESSED UP, SO HANDLE WITH EXTREME CARE", 1f);
        console.AddInteractivePrompterToQueue("THIS IS A COMPUTER COMMAND TO INITIALIZE HACKING", ":>");

        console.AddTextToQueueCentered("Centered ASCII art", 0.5f, 'g');
        // The whole art is passed as one text entry with a single 2 second delay. The next call
        // feeds it line by line instead.
        console.AddTextToQueue(SHGUI.Instance.GetASCIIartByName("cubes"), 2f, 'w', 0);

        console.AddTextToQueueCentered("Centered ASCII art line by line", 0.5f, 'g');
        AsciiArtLineByLine(console, "pr0n39", 0.1f, 'w', true);

        console.AddTextToQueueCentered("Scrramble line by line centered", 0.5f, 'g');
        AsciiArtLineByLine(console, "scramble", 0.01f, 'z', true);

        // There are 5 lines at 0.5s, then 15 at 0.05s. Together they take about 2.5 + 0.75 seconds
        // of delays.
        for (int i = 0; i < 5; i++)
        {
            console.AddTextToQueue("TEXT WITH .5f DELAY", 0.5f, 'z', 0);
        }

        for (int i = 0; i < 15; i++)
        {
            console.AddTextToQueue("TEXT WITH .05f DELAY", 0.05f, 'z', 0);
        }

        // Random.value lies between 0 and 1, so each of the 50 lines is red or white with roughly
        // equal odds. The pattern changes on every run.
        for (int i = 0; i < 50; i++)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                console.AddTextToQueue("SUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOT", 0.01f, 'r', 0);
            }
            else
            {
                console.AddTextToQueue("SUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOTSUPERHOT", 0.01f, 'w', 0);
            }
        }

        // A very high fade-out speed makes the console disappear almost at once when it ends.
        console.overrideFadeOutSpeed = 10000;

        SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
    }
}
