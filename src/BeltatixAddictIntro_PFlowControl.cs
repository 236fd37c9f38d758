/*
 * Scripts the intro level as one ordered chain of LevelTimeline steps built in Start. It fades the
 * submaster audio out and holds the view on PlayerLookAt with actions blocked. It then gives
 * WeaponToGivePrefab, releases control with a forced attack and fades in. Move and shoot tutorials
 * are requested around the enemy spawn, and the chain closes with KillemAllEnding and unlocking
 * the level.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class BeltatixAddictIntro_PFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;
    public GameObject WeaponToGivePrefab;
    public Transform PlayerLookAt;

    private void Start()
    {
        this.Init();

        ExecuteFunction(delegate { flow.AudioFadeOutSubmasterChannel(.5f); });

        this.WaitForLevelLoad();

        ExecuteFunction(delegate
        {
            flow.LockPlayerLookAt(this.PlayerLookAt, makePlayerLookAtLookAtFasterInitially: false);
            flow.BlockPlayerActions(true);
        });

        WaitRealtime(0.2f);
        GiveWeaponToPlayer(WeaponToGivePrefab);
        this.WaitForLevelLoad();

        this.Timeshift(0.5f, 1);

        ExecuteFunction(delegate
        {
            flow.AudioFadeInSubmasterChannel(.5f);
        });

        this.Wait(0.5f);

        ExecuteFunction(delegate
        {
            flow.BlockPlayerActions(false);
            flow.PlayerAttack();
            flow.ReleasePlayerLookAt();
        });

        Timeshift(0.25f, 1);
        this.Wait(0.26f);

        this.StandardFadeIn(1.0f);

        ExecuteFunction(delegate
        {
            flow.RequestTutorialMessageLongDelay("MOVE_TUTORIAL_INPUT", "walking", 0);
            // The "walking" key is the same one WaitForPlayerKnowledgeSomeSeconds checks on the
            // next line.
            flow.IncreaseAmmoCountInAllPistols();
            flow.WaitForPlayerKnowledgeSomeSeconds("walking");
        });


        this.Wait(0.96f);

        DisplayText("BeltatixAddictIntro.01.TIME_MOVES_ONLY_WHEN_YOU_MOVE".T(), 2.5f);

        SpawnEnemy(EnemiesToSpawn);

        this.Wait(0.75f);

        ExecuteFunction(delegate
        {
            flow.RequestTutorialMessageLongDelay("SHOOT_TUTORIAL_INPUT", "shooting", 0);
        });

        this.Wait(0.75f);

        KillemAllEnding();

        ExecuteFunction(delegate { LevelSetup.UnlockCurrentLevel(); });
    }
}
