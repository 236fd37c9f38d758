/// <summary>
/// Builds a framed chat console scripted with an error skip text, a wish message, repeated red text
/// punches, a terminal-in command and a kill. It also configures a loading tunnel with direction
/// true, a 15 timeout and maximal fade-in speed.
/// </summary>
public class IngameTalkingTest : ConsoleScriptBase
{
	public IngameTalkingTest()
	{
	}

	private void Start()
	{

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		console.AddCustomSkipMessage("ERROR");
		console.AddMyMessage("", "I just wish to go back into the system.");

		console.AddWait(1f);
		// Each pass adds a 0.2 wait and then a punch, so five punches span 1 of waits after the
		// first 1 wait.
		for(int i=0;i<5;i++)
		{
			console.AddWait(0.2f);
			console.AddControlCommand("inter:RedTextPunch");
		}
		console.AddControlCommand("inter:TerminalIn");

		console.AddWait(1f);

		console.AddControlCommand("kill");

		console.overrideFadeOutSpeed = float.MaxValue;

		console.AddOtherQuit();
		AppLoadingTunnel tunnel = new AppLoadingTunnel();
		tunnel.direction = true;
		tunnel.timeout = 15f;
		tunnel.overrideFadeInSpeed = float.MaxValue;
	}

	private void Update()
	{
	}
}
