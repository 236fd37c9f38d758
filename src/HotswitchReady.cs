/// <summary>
/// Queues a menu with a hack-ready notice, a message view and a framed chat console scripting a
/// short dialogue. It then queues a second menu with a 4f argument, a console passed to
/// AddHackingEnding, and a next-level view with an empty name. All of these are queued in that
/// order inside Start.
/// </summary>
public class HotswitchReady : ConsoleScriptBase
{
	public HotswitchReady()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion("\"Hotswitch\" hack is ready. Log in and I'll show you.", 0.7f, false, null,null);
		menu.AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage().SetQueueSkips(2);

		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);

		console.AddOtherMessage("", "We've got it!");
		console.AddMyMessage("", "Already? That was fast.");
		console.AddOtherMessage("on", "It took me two days... You've got any sleep at all? ^W5Whatever, I don't even want to know. \"Hotswitch\" hack is ready.");
		console.AddMyMessage("", "How does it work?");
		console.AddOtherMessage("on", "Log in. ^W5I'll show you everything.");

		console.AddOtherQuit();
		var menu2 = this.AddMenuWithExploitSuggestion("Log in and test it yourself.", 4f, false, null,null);

		APPscrollconsole console2 = new APPscrollconsole();
		// Queued before AddHackingEnding fills it, so the ending lands in a console placed ahead
		// of the next-level view.
		SHGUI.Instance.AddViewToQueue(console2);


		//read exploit
		AddHackingEnding(console2, false);
		//end

		SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{

	}
}
