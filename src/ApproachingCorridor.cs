/// <summary>
/// Shows one speak-lab prompt, waits until it completes, clears the lab, and moves to the next
/// level.
/// </summary>
public class ApproachingCorridor : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		InitSpeakLab();
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("ApproachingCorridor.01.E_VEREACHEDTHEPYAIDW4"));
		EndSpeakLab();
		AddNextLevelPhase();
	}
}
