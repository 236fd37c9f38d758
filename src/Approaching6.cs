/// <summary>
/// Shows two speak-lab prompts, then an interactive chat line whose phase waits until the lab
/// reports it complete, and finally clears the lab and moves to the next level.
/// </summary>
public class Approaching6 : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		new APPspeaklab();
		InitSpeakLab();
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching6.01.EPEATAFTERMEW8"));
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching6.02.HESYSEMWILLSETMEFREE"));
		AddChatToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching6.03.THE_SYSTEM_WILL_SET_ME_FREE"), interactive: true);
		EndSpeakLab();
		AddNextLevelPhase();
	}
}
