/*
 * Runs the same hotswitch tutorial shape as the non-C timeline, using its own localization keys.
 * After load, fade-in and the HOTSWITCH tutorial request, text lines alternate with enemy-count
 * gates stepping 4, 3, 2, 1, and the end loads the next level. The first line gets 1.0f, and the
 * count-below-2 gate has a 2.0f realtime pause on each side.
 */
using Assets.Scripts.Utilities;



public class TheyAreYourTools_CFlowControl : LevelTimeline {

    public HotswitchableObject ServerExit;
    
    void Start() {

        Init();

        WaitForLevelLoad();

        StandardFadeIn(1.0f);

        RequestTutorialMessage("HOTSWITCH_INPUT", "HOTSWITCH", 5.0f, 0f);

        // This first line uses 1.0f, where the later lines mostly use 0.4f.
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.01.TAKE_OVER_THE_BODY"), 1.0f);

        EnemyCountBelowWithSpawners(4);

        WaitRealtime(2.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.02.WALK_IT_OFF"), 0.4f);

        Wait(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.03.SYNC_TAKES_TIME"), 0.4f);

        Wait(2.1f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.04.DO_IT_AGAIN"), 0.4f);

        EnemyCountBelowWithSpawners(3);

        Wait(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.05.THEY_DON_T_SURVIVE_THE_TRANSFER"), 0.5f);

        // The pause comes before the gate, so the player gets 2.0f after the text before the count
        // is checked.
        WaitRealtime(2.0f);
        // Like every gate in this file, this counts with spawners.
        EnemyCountBelowWithSpawners(2);
        WaitRealtime(2.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.06.GET_USED_TO_IT"), 0.4f);

        EnemyCountBelowWithSpawners(1);

        WaitRealtime(4.0f);

        // The final text gets 1f, then a 4.0f realtime pause comes before the level change.
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_CFlowControl.07.GOOD_YOUR_BRAIN_FITS_THE_PURPOSE"), 1f);
        WaitRealtime(4.0f);

        // LoadNextLevel is held in a lambda so it runs as the last step.
        ImplementedAction(() => flow.LoadNextLevel());

    }
}
