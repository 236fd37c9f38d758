/// <summary>
/// Queues a red message after a menu, then a chat console that ends with the player quitting and
/// three custom skip texts. After that it queues a second menu, a console handed to
/// AddHackingEnding, and finally a next-level view with an empty name.
/// </summary>
public class Gold_Teaser_Trailer : ConsoleScriptBase
{
	public Gold_Teaser_Trailer()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion("^Fr^Cr^M1YOU AREN'T VERY SMART. ^W2QUIT ^W2YOU STILL CAN.", 0.1f, false,null,null);
		menu.AddSubView(new SHGUIqueuepop(0f));
		APPmessage message = new APPmessage().SetQueueSkips(2);
		message.SetRed();
		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);

		console.AddMyMessage("USERNAME", "LAZY ASS DEVELOPERS!!!11^W2 WHEN WILL IT COME OUT!?");
		console.AddOtherMessage("USERNAME", "^Fr^Cr^M226.^W202.^W22016^W2");

		console.AddMyQuit();

		console.AddCustomSkipMessage("HEAR-ME");
		console.AddCustomSkipMessage("IT'S-FOR-YOUR-OWN-GOOD");
		console.AddCustomSkipMessage("DON'T-PANIC");

		var menu2 = this.AddMenuWithExploitSuggestion("",  4f, false, null,null);

		APPscrollconsole console2 = new APPscrollconsole();
		// Queued before AddHackingEnding fills it, so the ending content sits in a view already
		// placed ahead of the next-level view.
		SHGUI.Instance.AddViewToQueue(console2);

		//read exploit
		AddHackingEnding(console2,false);
		//end

		SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{

	}
}
