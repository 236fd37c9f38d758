/*
 * Scripts a prison-escape tutorial. It sets up the room, lets the player try the door, and then
 * sends them back and steers their movement toward GoToPoint. A test subject appears to take over,
 * and once the count is below 2 the movement lock is released and the dog door reverses. One more
 * drop below 1 leads to the closing text and the next level. TeleportPower is deactivated at the
 * start and turned back on only after the take-over prompt.
 */
using Assets.Scripts.Utilities;
using UnityEngine;



public class TheyAreYourTools_C_2FlowControlVariant1 : LevelTimeline {

    /// <summary>
    /// This enemy spawns only after the "flesh is your cell" line.
    /// </summary>
    public GameObject TestSubject01;
    /// <summary>
    /// The same point is used both for the first placement and for the return after the door
    /// trigger.
    /// </summary>
    public GameObject TeleportTo01;
    public GameObject StopDog;
    public GameObject ToolsEnemies;
    public ObjectTransformer DogDoor;
    public UnityEngine.Transform GoToPoint;
    public GameObject DoorTrigger;
    public GameObject TeleportPower;

    void Start() {

        Init();

        WaitForLevelLoad();

        // This stays inactive until the Activate step after the take-over prompt.
        Deactivate(TeleportPower);

        // The door is played forward here and PlayReversed later, so the two calls must stay
        // paired.
        ExecuteFunction(() => DogDoor.Play());

        SpawnEnemy(ToolsEnemies);

        TeleportPlayer(TeleportTo01.gameObject);

        StandardFadeIn(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.01.LEAVE_YOUR_PRISON"), 0.4f);

        // The teleport below runs only after the player reaches DoorTrigger, which sends them back
        // to the start point.
        WaitUntilPlayerEntersTrigger(DoorTrigger);

        TeleportPlayer(TeleportTo01.gameObject);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.02.NOT_LIKE_THAT"), 0.4f);
        
        // This lock stays in force until ReleasePlayerMovementTowardsPoint after the count drops
        // below 2.
        ExecuteFunction(() => flow.LockPlayerMovementTowardPoint(GoToPoint));

        // A 3.0f realtime pause is followed by a 0.5f plain Wait.
        WaitRealtime(3.0f);

        Wait(0.5f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.03.YOUR_FLESH_IS_YOUR_CELL"), 0.3f);

        Wait(0.5f);

        SpawnEnemy(TestSubject01);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.04.TAKE_OVER_THIS_BODY"), 0.4f);

        WaitRealtime(2.0f);

        // Power comes back only after the take-over prompt and a 2.0f pause.
        Activate(TeleportPower);

        // This counts with spawners, so the spawned TestSubject01 is included.
        EnemyCountBelowWithSpawners(2);

        ExecuteFunction(() => flow.ReleasePlayerMovementTowardsPoint());

        // Reversing the door comes after the movement release.
        ExecuteFunction(() => DogDoor.PlayReversed());


        WaitRealtime(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.05.GET_USED_TO_IT"), 0.4f);

        Wait(4.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.06.DO_IT_AGAIN"), 0.4f);

        EnemyCountBelowWithSpawners(1);

        WaitRealtime(1.0f);

        // The final line gets 1f, then a 3.5f realtime pause comes before LoadNextLevel.
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariant1.07.YOUR_BRAIN_FITS_THE_PURPOSE"), 1f);
        
        WaitRealtime(3.5f);

        ImplementedAction(() => flow.LoadNextLevel());

    }
}
