/*
 * Opens with a forced throw. The view locks on lookat with actions blocked and giveWeapon is
 * handed over. After a timeshift, actions unblock, PlayerAttack fires and the view is released.
 * Two waves follow: police after EnemyCountBelow(1) and carpack after EnemyCountBelow(2), before
 * KillemAllEnding.
 */
using Utilities.CameraEffects;
using UnityEngine;

public class BeltatixSurrenderOrDie_Van_PFlowControl : LevelTimeline
{
    public Transform lookat;
    public GameObject giveWeapon;
    public GameObject police;
    public GameObject carpack;

    private void Start()
    {
        Init();

        this.WaitForLevelLoad();

        ExecuteFunction(delegate { flow.RequestTutorialMessage("THROW_TUTORIAL_INPUT", "THROWING", 5.0f); });

        ExecuteFunction(delegate { flow.LockPlayerLookAt(lookat, makePlayerLookAtLookAtFasterInitially: false); });
        BlockPlayerActions(true);
        WaitRealtime(0.1f);
        GiveWeaponToPlayer(giveWeapon);
        this.WaitForLevelLoad();
        Timeshift(.4f, 1);
        WaitRealtime(0.51f);
        // Unblocking comes before PlayerAttack in the chain, so the forced attack runs with
        // actions enabled.
        BlockPlayerActions(false);
        ExecuteFunction(flow.PlayerAttack);
        WaitRealtime(0.65f);
        ExecuteFunction(flow.ReleasePlayerLookAt);
        Timeshift(.1f, 1);
        WaitRealtime(0.1f);
        StandardFadeIn(1.0f);
        DisplayText("BeltatixSurrenderOrDie_Van.01.YOU_MISSED_THROW_YOUR_GUN".T(), 0.8f);
        EnemyCountBelow(1);
        SpawnEnemy(police);
        EnemyCountBelow(2);
        SpawnEnemy(carpack);
        KillemAllEnding();
    }
}
