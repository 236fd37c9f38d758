/// <summary>
/// Queues a menu, a message view and a framed chat console scripting an exchange in which the
/// player accepts an offer. It then queues a second menu, a console passed to AddHackingEnding, and
/// a next-level view with an empty name, all in that order.
/// </summary>
public class NotEvenMad : ConsoleScriptBase
{
	public NotEvenMad()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion("hh", 0.7f, false, null,null);
		menu.AddSubView(new SHGUIqueuepop(0f));

		APPmessage message = new APPmessage().SetQueueSkips(2);

		SHGUI.Instance.AddViewToQueue(message);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		SHGUI.Instance.AddViewToQueue(console);


		console.AddOtherMessage("", "^Fr^Cr^M3YOUR PERSISTANCE IS ASTOUNDING.");
		console.AddMyMessage("", "I want to play the game. Nothing more.");
		console.AddOtherMessage("on", "^Fr^Cr^M3THEN^w6 WE WILL LET YOU USE THE SYSTEM. EVEN MAKE YOU A ^w2\"BETA\"^w2 TESTER OF OUR NEW FEATURE. ^w9IF YOU'RE WILLING TO TAKE A RISK. ");
		console.AddMyMessage("", "Tell me more.");
		console.AddOtherMessage("on", "^Fr^Cr^M3DO YOU WANT IT?");
		console.AddMyMessage("", "I don't even know what it is! What's the risk? Am I the only one who's testing it? How does it work?");
		console.AddOtherMessage("on", "^Fr^Cr^M3YOU ARE NOT IN A POSITION TO ASK QUESTIONS.^w9 DO YOU WANT IT?");
		console.AddMyMessage("", "Yes. I do. Just connect me already.");

		console.AddOtherQuit();

		// The second menu uses 4f where the first uses 0.7f, the same pairing as HotswitchReady,
		// LetsGo and OneOfUsStub.
		var menu2 = this.AddMenuWithExploitSuggestion("nnn", 4f, false, null,null);

		APPscrollconsole console2 = new APPscrollconsole();
		// Queued before AddHackingEnding fills it, so the ending appears ahead of the next-level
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
