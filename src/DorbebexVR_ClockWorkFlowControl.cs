/*
 * Runs a short arena fight as a LevelTimeline sequence built in Start. The player first picks up
 * Item at ZwischenObjects, with the prompt "Pick It Up". Enemy groups then spawn in waves, each
 * held back by an enemy-count check. The ClockWork animation runs from the end of the first wave
 * until the last wave is cleared. The lambdas given to ExecuteFunction run as steps in
 * registration order, so each wait or condition delays every step after it.
 */
using UnityEngine;

public class DorbebexVR_ClockWorkFlowControl : LevelTimeline
{
    public GunPickup Item;

    public GameObject ZwischenObjects;
    public GameObject TeleportTo1;
    public GameObject TeleportTo2;
    public GameObject TeleportTo3;
    public GameObject TeleportTo4;
    public GameObject LookAtTeleport1;
    public GameObject LookAtTeleport2;
    public GameObject LookAtTeleport3;
    public GameObject LookAtTeleport4;
    public GameObject FirstEnemies;
    public GameObject SecondEnemies;
    public GameObject ThirdEnemies;
    public GameObject FourthEnemies;
    public GameObject FifthEnemies;
    public GameObject SixthEnemies;
    public GameObject SeventhEnemies;
    public GameObject EightEnemies;

    public GameObject SuperText1;
    public GameObject SuperText2;
    public GameObject SuperText3;
    public GameObject SuperText4;
    public GameObject SuperText5;
    public GameObject SuperText6;
    public GameObject Floor1;
    public Animator ClockWork;

    private void Start()
    {
        Init();
        PrepareZwischenplatzAndWaitForActivation(ZwischenObjects, Item, "Pick It Up");

        SpawnEnemy(FirstEnemies);

        Wait(0.15f);

        ExecuteFunction(() =>
        {
            MonoBehaviourSingleton<MindController>.Instance.Sequence()
                .AddWord("H>Clock;S>Work")
                .SetDurationMultiplier(1f)
                .SetScale(1f)
                .SetPointAndNormal(SuperText1.transform.position, Vector3.zero);
        });

        EnemyCountBelow(1);
        
        // The same Animator bool is cleared in the last step, so the clock animates only while the
        // second, third and fourth groups are being fought.
        ExecuteFunction(() => ClockWork.SetBool("animate-clock1", true));

        Wait(0.35f);

        SpawnEnemy(SecondEnemies);

        Wait(0.35f);

        SpawnEnemy(ThirdEnemies);

        // The threshold here is 2, not 1, so the fourth group can arrive while one enemy from the
        // earlier groups is still alive.
        EnemyCountBelow(2);
        
        Wait(0.35f);

        SpawnEnemy(FourthEnemies);

        EnemyCountBelow(1);
        
        ExecuteFunction(() => ClockWork.SetBool("animate-clock1", false));
    }
}
