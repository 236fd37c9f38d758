/*
 * Waits for level load, fades in and starts endless mode; no ending step follows.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class BeltatixSuperHotOffice_PFlowControlVariantEndless : LevelTimeline
{
    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();
        this.StandardFadeIn(1.0f);

        this.InitEndless();
    }
}
