
/// <summary>
/// Shows an error step after a level: a menu with empty text, an ERROR message with zero queue
/// skips and an empty console. It then calls AddNextNevelWithTunnels(true) and queues a next-level
/// view with an empty name.
/// </summary>
public class MenuAfterCorridor : ConsoleScriptBase
{
	public MenuAfterCorridor()
	{
	}

	private void Start()
	{
		SHGUIcommanderview menu = this.AddMenuWithExploitSuggestion("",0.1f ,false, null,null);
		menu.AddSubView(new SHGUIqueuepop(0f));

		var message = new APPErrorMessage("ERROR").SetQueueSkips(0);


		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(message);


		APPscrollconsole console = new APPscrollconsole();

		SHGUI.Instance.AddViewToQueue(console);

		AddNextNevelWithTunnels(true);



		SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));
	}

	private void Update()
	{

	}
}
