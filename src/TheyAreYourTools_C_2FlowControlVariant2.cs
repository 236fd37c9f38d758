/*
 * Spawns CorridorEnemies, applies a timeshift, fades in and moves the player to the corridor
 * point. It then prompts a hotswitch and waits until the plain enemy count is below 1. A closing
 * line and a 3.0f realtime pause come before the next level.
 */
using Assets.Scripts.Utilities;
using UnityEngine;

public class TheyAreYourTools_C_2FlowControlVariant2 : LevelTimeline {

    public GameObject TeleportToCorridor;
    public GameObject CorridorEnemies;
    
    void Start() {

        Init();

        WaitForLevelLoad();

        SpawnEnemy(CorridorEnemies);

        // The arguments are 0.5f and 1f, and this runs before the fade-in.
        Timeshift(0.5f, 1f);

        StandardFadeIn(1.0f);

        TeleportPlayer(TeleportToCorridor.gameObject);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant2.01.HOTSWITCH_NOW"), 0.4f);

        // This uses EnemyCountBelow without spawners, so the gate waits for the count to reach
        // zero.
        EnemyCountBelow(1);

        Wait(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant2.02.YOUR_MIND_IS_SOFTWARE"), 0.5f);

        WaitRealtime(3.0f);

        ImplementedAction(() => flow.LoadNextLevel());
    }
}
