/*
 * Queues a boot screen, starts a looping terminal ambience and fades out a loading sound. It then
 * shows the player's first localized line as a new-message popup and replays it in a framed chat
 * console. The console script alternates the player's words with override lines, ends with red
 * text punches paired with punch sounds, and finishes with a terminal-in command and a kill. A
 * last action fades out the looping sound found by name. GetMessageSzyteNaMiare is a separate
 * helper that builds a fixed chat window.
 */
using UnityEngine;
using UnityEngine.Audio;
using static LocalizationAccessHelperExtensions;

public class ReturnThroughCipherSpace : ConsoleScriptBase
{
	public ReturnThroughCipherSpace ()
	{
	}

	private void Start()
	{
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(new APPbootscreen(true));

		// The looped clip started here is the one the final action fades out, by looking it up
		// under the object name "audio: R_terminal_loop".
		MonoBehaviourSingleton<AudioManager>.Instance.PlayLoopedClip(AudioManager.AudioClips["Sounds/Source/R_terminal_loop"], 0.55f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceAmbience);
		MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade("audio: R_Terminal_LoadingC", 0.2f, 0f, true, true);
	
		// This string is used twice, as the popup text and as the first console line, so both show
		// the same localized message.
		string intialMessage =T("ReturnThroughCipherSpace.01.SOMEHOW_FOR_SOME_REASON_I_WANT"); 

		APPnewmessage message = new APPnewmessage(intialMessage); 
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(message);
		// The incoming-message sound is played at the moment the popup is queued, not when the
		// console reaches it.
		MonoBehaviourSingleton<AudioManager>.Instance.PlayTerminalClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_IncomingMessage"], 0.2f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, 1f);

		APPscrollconsole console = new APPscrollconsole();
		console.ShowChatFrames();

		console.AddCustomSkipMessage("ERROR");

		// An empty override string is set before any lines are added, so it applies to the whole
		// chat.
		console.leaveChatOverrideString = "";


		SHGUI.Instance.AddViewToQueue(console);
		// Shown instantly because the same text was just displayed in the popup.
		console.AddMyMessageShowInstant("", intialMessage);
		console.AddWait(0.1f);
		console.AddMyMessageChatOverride("", T("ReturnThroughCipherSpace.02.SUPER_HOT_SUPER_HOT_SUPER_HOT"));
		console.AddWait(0.1f);
		 
		console.AddOtherMessage("", T("ReturnThroughCipherSpace.03.YOU_STILL_PLAYING_THAT_GAME"));
		console.AddMyMessage("", T("ReturnThroughCipherSpace.04.THERE_IS_NO_TURNING_BACK_NOW_FOR"));
		console.AddMyMessageChatOverride("", T("ReturnThroughCipherSpace.05.SUPER_HOT_SUPER_HOT_SUPER_HOT"));
		console.AddOtherMessage("", T("ReturnThroughCipherSpace.06.NOW_YOU_RE_CREEPING_ME_OUT_YOU"));
		console.AddMyMessage("", T("ReturnThroughCipherSpace.07.YOU_CAN_T_EVEN_HEAR_ME_I_M_WRITING"));
		console.AddMyMessageChatOverride("", T("ReturnThroughCipherSpace.08.SUPER_HOT_SUPER_HOT_SUPER_HOT"));
		console.AddOtherMessage("", T("ReturnThroughCipherSpace.09.SUIT_YOURSELF_I_M_SIGNING_OUT"));

		console.AddMyMessage("", T("ReturnThroughCipherSpace.10.I_WANT_MORE"));
		console.AddMyMessageChatOverride("", T("ReturnThroughCipherSpace.11.SUPER_HOT_SUPER_HOT"));
		console.AddOtherMessage("", T("ReturnThroughCipherSpace.12.USER_LEFT_CHAT"));
		console.AddMyMessage("", T("ReturnThroughCipherSpace.13.I_JUST_WISH_TO_GO_BACK_INTO_THE"));
		console.AddControlCommand("inter:RedTextPunch");
		console.AddWait(1f);
		console.AddAction(delegate
			{
				MonoBehaviourSingleton<SHGUI>.Instance.PlaySound(SHGUIsound.redtick);
			}
		);
		// The onlylast command sits between the first red tick and the next punch, so the punches
		// that follow act after it.
		console.AddControlCommand("onlylast");
		console.AddControlCommand("inter:RedTextPunch");
		console.AddWait(0.5f);
		console.AddAction(delegate
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["WishToGoBackPunchFirst"], null, 0.1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);
			}
		);
		// Each of the five passes adds a 0.2 wait, a punch and a punch sound; the delegate
		// captures nothing from the loop, so every pass plays the same clip at 0.3 volume.
		for (int i = 0; i < 5; i++)
		{
			console.AddWait(0.2f);
			console.AddControlCommand("inter:RedTextPunch");
			console.AddAction(delegate
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["WishToGoBackPunch"], null, 0.3f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);
			}
			);
		}
		// The terminal-in command is followed after 0.1 by the final punch sound and then the kill
		// command.
		console.AddControlCommand("inter:TerminalIn");
		console.AddWait(0.1f);
		console.AddAction(delegate
			{
				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["WishToGoBackPunchFinal"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);
			}
		);
		console.AddControlCommand("kill");
		// The 3.5 fade runs as the console's last action, after the kill command.
		console.AddAction(delegate
			{
				MonoBehaviourSingleton<AudioManager>.Instance.FadeoutAndDestroy(GameObject.Find("audio: R_terminal_loop"), 3.5f);
			}
		);

	}

	/// <summary>
	/// Builds a left-aligned interactive chat window 35 wide at x 3, y 16, with the given content
	/// and an empty label. It is set to punch in instantly and returned without being queued.
	/// </summary>
	private SHGUIguruchatwindow GetMessageSzyteNaMiare(string message)
	{
		SHGUIguruchatwindow ret = new SHGUIguruchatwindow(null);
		ret.SetAlign(SHAlign.Left);
		ret.SetInteractive();
		ret.SetWidth(35);
		ret.SetContent(message);
		ret.SetLabel("");
		ret.x = 3;
		ret.y = 16;
		ret.ShowInstantPunchIn();
		return ret;


	}


	private void Update()
	{
	}
}
