/// <summary>
/// Shows one non-interactive line at the first simple voices slot, closes the voices view, then
/// loads the next level.
/// </summary>
public class ApproachingDog3 : ApproachingBase
{
	private void Start()
	{
		InitTimeline();
		StartVoicesSequence();
		ResetVoicesSimplePositioning();
		AddChatToVoicesSimplePositioning("^Fr^Cr^M3WE HAVEN'T FORGOTTEN ABOUT YOU^W2", false);
		EndVoicesSequence();
		AddNextLevelPhase();
	}
}
