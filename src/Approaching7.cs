/// <summary>
/// Shows two speak-lab prompts, then an interactive chat line whose phase waits until the lab
/// reports it complete, clears the lab, and then queues the next-level transition phase twice in a
/// row.
/// </summary>
public class Approaching7 : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		new APPspeaklab();
		InitSpeakLab();
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching7.01.EPEATAFTERMEW4"));
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching7.02.WILLHOTWITCHINTOTHEPYRAMIDCORE"));
		AddChatToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching7.03.I_WILL_HOTSWITCH_INTO_THE_PYRAMID"), interactive: true);
		EndSpeakLab();
		AddNextLevelPhase();
		AddNextLevelPhase();
	}
}
