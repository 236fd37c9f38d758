/*
 * At start, builds a scripted timeline with these steps in order. First comes a two-line voice
 * exchange that asks for a password, then a machine reply, then the same exchange again. After a
 * 1.5 second wait comes an access-granted reply and a next-level phase. A final phase stores the
 * current level as the last played one and saves it through SaveIfHighest.
 */
using UnityEngine;


public class ApproachingPassword : ApproachingBase
{
    private void Start()
    {
        InitTimeline();

        StartVoicesSequence();
        ResetVoicesSimplePositioning();
        AddChatToVoicesSimplePositioning("ApproachingPassword.01.PASSWORD_REQUIRED".T(), false);
        AddChatToVoicesSimplePositioning("ApproachingPassword.02.".T(), true);
        EndVoicesSequence();

        AddTalkingToMachinePhaseInstant("ApproachingPassword.03.WRONG".T());

        StartVoicesSequence();
        ResetVoicesSimplePositioning();
        AddChatToVoicesSimplePositioning("ApproachingPassword.01.PASSWORD_REQUIRED".T(), false);
        AddChatToVoicesSimplePositioning("ApproachingPassword.02.".T(), true);
        EndVoicesSequence();

        AddWait(1.5f);

        AddTalkingToMachinePhaseInstant("ApproachingPassword.09.ACCESS_GRANTED".T());
        AddNextLevelPhase();

        timeline.NewPhase().OnStart(() => 
        {
            SaveManager.Instance.SetValue("lastPlayedLevel", LevelSetup.CurrentLevelInfo);
            LevelSetup.SaveIfHighest(LevelSetup.CurrentLevelInfo);
        });
    }
}
