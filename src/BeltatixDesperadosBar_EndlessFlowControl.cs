/*
 * Waits for level load, fades in, starts endless mode, then runs KillemAllEnding.
 */
using UnityEngine;

public class BeltatixDesperadosBar_EndlessFlowControl : LevelTimeline
{
    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();
        this.StandardFadeIn(1.0f);
        this.InitEndless();

        this.KillemAllEnding();
    }
}
