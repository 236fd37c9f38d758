/*
 * Shows Notification after TimeOut unless the player moves first. StartWatching queues the message
 * through DelayedInvokeMarshal and sets a frame countdown. Update cancels the queued call and
 * disables the component once the player moves after that countdown runs out.
 */
using UnityEngine;
using Assets.Scripts.Utilities;

public class EndingWatchdog : MonoBehaviour
{

    public Transform Target;
    public Transform LookTarget;

    public string Notification = string.Empty;

    public float TimeOut = 10f;

    private int actionHandle = -1;
    private int delayCounter = 5;

    void Start()
    {

    }

    void Update()
    {
        delayCounter--;
        // Movement counts only after delayCounter drops below zero, about 120 frames after
        // StartWatching, so motion in those first frames does not cancel the message.
        if (actionHandle != -1 && MonoBehaviourSingleton<PlayerActionsBase>.Instance.GetComponent<PlayerController>().LastFrameMovement.magnitude > 0.01f)
        {
            if (delayCounter < 0)
            {
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Cancel(actionHandle);
                enabled = false;
            }
        }
    }

    public void StartWatching()
    {
        delayCounter = 120;

        actionHandle = MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
            {
                if (Notification != string.Empty)
                {
                    TextManager.DisplayQuick(Notification, 1);
                }
            }, TimeOut);
    }


}
