/*
 * Start queues Init, a wait for the level load, then a 1.0f standard fade-in.
 */
using Assets.Scripts.Utilities;



public class VR_Dorbebex_KitchenFlowControl : LevelTimeline {


    void Start() {

        Init();

        WaitForLevelLoad();

        StandardFadeIn(1.0f);

    }
}
