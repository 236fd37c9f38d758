/*
 * Lays out a hotswitch tutorial as steps in order. After the load and a 1.0f fade-in it asks for
 * the HOTSWITCH tutorial message, then moves through localized text lines. Gates on the enemy
 * count with spawners (below 4, 3, 2 and 1) hold back each next line, with Wait or WaitRealtime
 * pauses in between. The last step loads the next level.
 */
using Assets.Scripts.Utilities;



public class TheyAreYourToolsFlowControl : LevelTimeline {


    void Start() {

        Init();

        WaitForLevelLoad();

        StandardFadeIn(1.0f);

        // Passes the input key and tutorial name as strings, followed by 5.0f and 0f.
        RequestTutorialMessage("HOTSWITCH_INPUT", "HOTSWITCH", 5.0f, 0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.01.TAKE_OVER_THE_BODY"), 0.4f);

        // The thresholds go down by one at each gate, 4 then 3, 2 and 1, so each later line waits
        // for a lower count.
        EnemyCountBelowWithSpawners(4);

        // WaitRealtime here and plain Wait below are different calls, so swapping them can change
        // the timing.
        WaitRealtime(2.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.02.WALK_IT_OFF"), 0.4f);

        Wait(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.03.SYNC_TAKES_TIME"), 0.4f);

        Wait(2.1f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.04.DO_IT_AGAIN"), 0.4f);

        EnemyCountBelowWithSpawners(3);

        Wait(2.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.05.THEY_DON_T_SURVIVE_THE_TRANSFER"), 0.4f);
                
        EnemyCountBelowWithSpawners(2);

        WaitRealtime(2.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.06.IT_DISARMS_THEM"), 0.4f);

        EnemyCountBelowWithSpawners(1);

        WaitRealtime(4.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourToolsFlowControl.07.D_GOOD_DDDS_TEST_IT_LIVE"), 0.4f);

        WaitRealtime(5.0f);

        // The lambda puts LoadNextLevel last in the sequence, after the final 5.0f realtime pause.
        ImplementedAction(() => flow.LoadNextLevel());

    }
}
