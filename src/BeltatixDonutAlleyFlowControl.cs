/*
 * Applies Timeshift(0.65, 1) after load, plays a chat intro and fades the submaster audio in. Once
 * EnemyCountBelow(1) passes, it activates the Spawner object instead of calling SpawnEnemy, then
 * ends with KillemAllEnding.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class BeltatixDonutAlleyFlowControl : LevelTimeline
{
    public GameObject Spawner;

    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();

        Timeshift(0.65f, 1);
        WaitRealtime(1.0f);

        ChatIntro("BeltatixDonutAlleyFlowControl.01.WE_KNOW_ABOUT_YOU".T());

        ExecuteFunction(delegate
        {
            flow.AudioFadeInSubmasterChannel(.5f);
        });

        DisplayText("BeltatixDonutAlleyFlowControl.01.BACKDOOR_OPERATION".T(), 0.8f);

        EnemyCountBelow(1);
        Activate(Spawner);

        DisplayText("BeltatixDonutAlleyFlowControl.02.THEY_NEVER_SAW_IT_COMING".T(), 0.2f);

        KillemAllEnding();
    }
}
