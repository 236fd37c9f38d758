/*
 * Camera fade steps for NodeCanvas flows. Hide fades out at once. ShowDelayed is polled: it
 * returns Running until its timer passes, then fades in, returns Success and resets for the next
 * use.
 */
using UnityEngine;

using Assets.Scripts;
using NodeCanvas;

public class FadingFlowControl : MonoBehaviour
{
    bool ShowDelayedStarted = false;
    float ShowDelayedStartedTime = 0;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Hide()
    {
        CameraManager.Instance.FadeOut(0f);
    }

    private void Show()
    {
        CameraManager.Instance.FadeIn(0.1f);
    }

    public Status ShowDelayed(float delay)
    {
        // The wait is measured with realtimeSinceStartup from the first poll. A delay of 1 fades
        // in once more than 1.5 s of real time has passed.
        delay += 0.5f;
        if (!ShowDelayedStarted)
        {
            ShowDelayedStartedTime = Time.realtimeSinceStartup;
            ShowDelayedStarted = true;
        }
        if (Time.realtimeSinceStartup - ShowDelayedStartedTime > delay)
        {
            Show();
            ShowDelayedStarted = false;
            return Status.Success;
        }
        return Status.Running;
    }
}
