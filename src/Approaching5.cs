/// <summary>
/// Shows two speak-lab prompts, then an interactive chat line whose phase waits until the lab
/// reports it complete, and finally clears the lab and moves to the next level.
/// </summary>
public class Approaching5 : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		new APPspeaklab();
		InitSpeakLab();
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching5.01.EPEATAFTERMEW8"));
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching5.02.YBODYISDISOABLE"));
		AddChatToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching5.03.MY_BODY_IS_DISPOSABLE"), interactive: true);
		EndSpeakLab();
		AddNextLevelPhase();
	}
}
