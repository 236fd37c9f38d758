/*
 * Places the player at TeleportTo03 facing LookAt, fades in and shows the opening line. It then
 * spawns four enemy groups one after another, each held back by a plain EnemyCountBelow gate.
 * After the last group drops below 1, a short line and a 2.5f realtime pause lead to the next
 * level.
 */
using Assets.Scripts.Utilities;
using UnityEngine;



public class TheyAreYourTools_C_2FlowControlVariant3 : LevelTimeline {

    public GameObject FirstEnemies;
    public GameObject SecondEnemies;
    public GameObject SecondEnemiesB;
    public GameObject ThirdEnemies;
    public GameObject TeleportTo03;
    /// <summary>
    /// KillerTrigger is a serialized reference that Start does not touch.
    /// </summary>
    public GameObject KillerTrigger;
    public GameObject LookAt;
    void Start() {

        Init();

        WaitForLevelLoad();

        // The player is moved and turned before the fade-in, so the first visible frame shows the
        // final pose.
        TeleportPlayer(TeleportTo03.gameObject);

        MakePlayerLookAt(LookAt);
        
        StandardFadeIn(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant3.01.D_ALL_YOU_NEED_IS_KILL"), 0.4f);

        SpawnEnemy(FirstEnemies);

        // Below 1 means the first group must be cleared before SecondEnemies spawns.
        EnemyCountBelow(1);

        SpawnEnemy(SecondEnemies);
        // Below 2 lets one enemy remain; for example, with 3 alive the next spawn waits for two
        // kills.
        EnemyCountBelow(2);
        SpawnEnemy(SecondEnemiesB);
        EnemyCountBelow(2);
        // ThirdEnemies comes only after the count after SecondEnemiesB falls below 2, and the last
        // gate waits for zero.
        SpawnEnemy(ThirdEnemies);
        EnemyCountBelow(1);

        Wait(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant3.02.BODIES_ARE_DISPOSABLE"), 0.5f);

        WaitRealtime(2.5f);

        ImplementedAction(() => flow.LoadNextLevel());
    }
}
