/*
 * Runs the cage fight, starting with a melee tutorial. Once EnemyCountBelow(6) passes and a
 * one-second wait ends, both MMADoor transformers play, NavMeshObstacle is switched off and
 * Trigger is switched on. A throw tutorial follows before KillemAllEnding.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class CageFightFlowControl : LevelTimeline
{
    public ObjectTransformer MMADoor;
    public ObjectTransformer MMADoor2;
    public GameObject NavMeshObstacle;
    public GameObject Trigger;

    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();
        this.StandardFadeIn(1.0f);

        DisplayText("CageFightFlowControl.01.YOU_RE_NEW_YOU_FIGHT".T(), 0.4f);
        ExecuteFunction(delegate { flow.RequestTutorialMessage("TUTORIAL_MELEE_INPUT", "MELEE", 5.0f); });

        EnemyCountBelow(6);

        Wait(1.0f);
        ExecuteFunction(delegate { MMADoor.Play(); MMADoor2.Play(); });
        Deactivate(NavMeshObstacle);
        Activate(Trigger);
        DisplayText("CageFightFlowControl.02.JUST_A_WARM_UP".T(), 1.0f);
        ExecuteFunction(delegate { flow.RequestTutorialMessage("THROW_TUTORIAL_INPUT", "THROW", 5.0f); });

        KillemAllEnding();
    }
}
