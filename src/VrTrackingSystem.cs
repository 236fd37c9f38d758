using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives access to the tracked avatar and estimates each hand's velocity from its positions over the
/// last velocityWindow seconds, measured in real time so slowed game time does not inflate it.
/// </summary>
public class VrTrackingSystem : PlayerSystem<VrTrackingSystem>
{
    private struct Sample
    {
        public Vector3 position;
        public float time;
    }

    public float velocityWindow = 0.1f;

    private readonly List<Sample> leftSamples = new List<Sample>();
    private readonly List<Sample> rightSamples = new List<Sample>();

    public static VrPlayerAvatar Avatar
    {
        get
        {
            return Instance != null ? Instance.playerAvatar : null;
        }
    }

    private void Update()
    {
        if (playerAvatar == null)
        {
            return;
        }
        Record(leftSamples, playerAvatar.LeftController);
        Record(rightSamples, playerAvatar.RightController);
    }

    private void Record(List<Sample> samples, VrHandController hand)
    {
        if (hand == null || hand.CurrentController == null)
        {
            samples.Clear();
            return;
        }
        samples.Add(new Sample { position = hand.CurrentController.transform.position, time = Time.unscaledTime });
        while (samples.Count > 2 && samples[samples.Count - 1].time - samples[1].time >= velocityWindow)
        {
            samples.RemoveAt(0);
        }
    }

    /// <summary>
    /// Average velocity of the hand over the kept samples; zero for None, AnyController or before two
    /// samples exist.
    /// </summary>
    public static Vector3 GetAimVelocity(Controller controller)
    {
        if (Instance == null)
        {
            return Vector3.zero;
        }
        List<Sample> samples;
        if (controller == Controller.LeftController)
        {
            samples = Instance.leftSamples;
        }
        else if (controller == Controller.RightController)
        {
            samples = Instance.rightSamples;
        }
        else
        {
            return Vector3.zero;
        }
        if (samples.Count < 2)
        {
            return Vector3.zero;
        }
        Sample first = samples[0];
        Sample last = samples[samples.Count - 1];
        float elapsed = last.time - first.time;
        if (elapsed <= 0f)
        {
            return Vector3.zero;
        }
        return (last.position - first.position) / elapsed;
    }
}
