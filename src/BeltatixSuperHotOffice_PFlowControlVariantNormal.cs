/*
 * Fades the office level in. After EnemyCountBelow(2) and half a realtime second it spawns
 * ThirdWave, then ends with KillemAllEnding after another half second.
 */
using UnityEngine;

public class BeltatixSuperHotOffice_PFlowControlVariantNormal : LevelTimeline
{
    public GameObject ThirdWave;

    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();
        this.StandardFadeIn(1.0f);

        this.DisplayText("BeltatixSuperHotOffice.01.WORK_HARDER".T(), 0.5f);
        
        EnemyCountBelow(2);
        
        WaitRealtime(0.5f);

        SpawnEnemy(ThirdWave);
        this.DisplayText("BeltatixSuperHotOffice.02.YOU_RE_FIRED".T(), 0.4f);
        
        WaitRealtime(0.5f);

        this.KillemAllEnding();
    }
}
