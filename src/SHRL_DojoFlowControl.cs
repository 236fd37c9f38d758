/*
 * Start lists the level's steps in order: Init, wait for the level load, then a 1.0f standard
 * fade-in.
 */
using Assets.Scripts.Utilities;


public class SHRL_DojoFlowControl : LevelTimeline {


    void Start() {

        Init();

        WaitForLevelLoad();

        StandardFadeIn(1.0f);

    }
}
