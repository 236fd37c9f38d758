/*
 * Teleports the player and fades in, shows a line, then opens the dog door after 2 s. Once the
 * player reaches the door trigger and a further 2.5 s pass, it loads the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Utilities.CameraEffects;

public class TheyAreYourTools_C_2FlowControlVariantDog4 : LevelTimeline
{

    public ObjectTransformer DogDoor;

    public GameObject TeleportTo01;

    public GameObject DoorTrigger;

    void Start()
    {
        Init();
        WaitForLevelLoad();
        TeleportPlayer( TeleportTo01 );
        StandardFadeIn(1f);
        DisplayText("The System|will|set|you|free");
        WaitRealtime(2);

        ExecuteFunction(()=>
        {
            DogDoor.Play();
        });

        WaitUntilPlayerEntersTrigger(DoorTrigger);
        WaitRealtime(2.5f);

        ImplementedAction(()=>flow.LoadNextLevel());

    }
}
