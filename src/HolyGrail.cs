/// <summary>
/// Queues a message view and a framed chat console, then scripts a dialogue that ends with an empty
/// line and the other side quitting. Unlike most scripts here, it queues no menu and no next-level
/// view.
/// </summary>
public class HolyGrail : ConsoleScriptBase
{
	public HolyGrail()
	{
	}

	private void Start()
	{
		APPmessage message = new APPmessage().SetQueueSkips(2);

		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);

		// Messages are added after the console is queued; the queue holds the same object, so
		// later additions still reach it.
		console.AddOtherMessage("", "^Fr^Cr^M3YOU HAVE FAILED");
		console.AddMyMessage("", "What's happening. I can't move. Why can't I restart?");
		console.AddOtherMessage("on", "^Fr^Cr^M3YOU ARE TOO WEAK. TOO EASY TO CONTROL. YOU'RE OF NO USE TO US.");
		console.AddMyMessage("", "What are you talking about? I almost had this guy. Let me try one more time.");
		console.AddOtherMessage("on", "^Fr^Cr^M3WE CAN HELP YOU. GIVE YOU MORE POWER. YOU COULD \"PLAY\" AS MUCH AS YOU'D LIKE.");
		console.AddMyMessage("", "Sounds cool. Hit me.");
		console.AddOtherMessage("on", "^Fr^Cr^M3YOU'LL RECEIVE A NEW PROGRAM. ONCE YOU USE IT THERE'S NO TURNING BACK.");

		console.AddEmptyLine(0f);
		console.AddOtherQuit();
	}

	private void Update()
	{
	}
}
