/// <summary>
/// Queues a menu pointing to a new crack, a message view and a framed chat console with two lines.
/// It then queues a second menu with a 4f argument, a console for AddHackingEnding, and a
/// next-level view with an empty name, in that order.
/// </summary>
public class OneOfUsStub : ConsoleScriptBase
{
	public OneOfUsStub()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion("We have to get back and stop them! Use \"H4CK.exe\" to log in again.", 0.7f, false, null,null);
		menu.AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage().SetQueueSkips(2);

		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);

		console.AddOtherMessage("", "HERE IS AN ANIMATION OF PLAYER'S BRAIN BEING DELETED AND TRANSITION TO CREDITS");
		console.AddOtherMessage("on", "^W7");

		console.AddOtherQuit();

		var menu2 = this.AddMenuWithExploitSuggestion("\"H4CK.exe\" is your new crack. Try it out.", 4f, false, null,null);

		APPscrollconsole console2 = new APPscrollconsole();
		// Queued before AddHackingEnding fills it, keeping the ending ahead of the next-level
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
