/// <summary>
/// Shows one speak-lab prompt followed by an interactive chat line, each waiting until the lab
/// reports it complete, then clears the lab and moves to the next level.
/// </summary>
public class ApproachingHacker : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		new APPspeaklab();
		InitSpeakLab();
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("ApproachingHacker.01.OURMINDISSOFTARE"));
		AddChatToSpeakLab(LocalizationAccessHelperExtensions.T("ApproachingHacker.02.MY_BODY_IS_HOLDING_ME_BACK"), interactive: true);
		EndSpeakLab();
		AddNextLevelPhase();
	}
}
