/// <summary>
/// Shows two speak-lab prompts, then an interactive chat line whose phase waits until the lab
/// reports it complete, and finally clears the lab and moves to the next level.
/// </summary>
public class Approaching4 : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		new APPspeaklab();
		InitSpeakLab();
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching4.01.EPEATAFTERMEW8"));
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching4.02.YMINDISSOFWARE"));
		AddChatToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching4.03.MY_MIND_IS_SOFTWARE"), interactive: true);
		EndSpeakLab();
		AddNextLevelPhase();
	}
}
