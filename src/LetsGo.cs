/// <summary>
/// Queues a menu with a Tower notice, a message view and a framed chat console scripting a short
/// dialogue. It then queues a second menu with a 4f argument, a console handed to AddHackingEnding,
/// and a next-level view with an empty name, in that order.
/// </summary>
public class LetsGo : ConsoleScriptBase
{
	public LetsGo()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion("We're ready to storm the Tower.", 0.7f, false, null,null);
		menu.AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage().SetQueueSkips(2);

		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);

		console.AddOtherMessage("", "The hack works? Got used to it?");
		console.AddMyMessage("", "Getting the hang of it. I'm ready for more.");
		console.AddOtherMessage("on", "Then let's hit the Tower. We strike down their CEO and they'll be helpless.");
		console.AddMyMessage("", "Right! Plug me in and we'll show them who's the boss.");

		console.AddOtherQuit();
		var menu2 = this.AddMenuWithExploitSuggestion("We're ready to storm the Tower.", 4f, false, null,null);

		APPscrollconsole console2 = new APPscrollconsole();
		// Queued before AddHackingEnding fills it, so the ending sits ahead of the next-level
		// view.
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
