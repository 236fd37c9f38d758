// The engine's part of a level's replay capture: the objects a level scene holds for it, as the level prefabs would.
using Assets.Scripts.Utilities.Replays;
using UnityEngine;
using Utilities.Replays;

public static class ReplayRig
{
    /// <summary>
    /// Levels record (as in the game) unless this is off: then the level's ReplaySetup says NoReplays. The tests
    /// switch it on only where they try replays.
    /// </summary>
    public static bool Enabled = true;

    /// <summary>
    /// Puts the recorder on the player's camera ("_Camera", built by PlayerRig) and adds the level's ReplaySetup
    /// (which starts the capture) and the KillstagramController (which ends it once the level is finished and
    /// uploads it).
    /// </summary>
    public static void Build()
    {
        GameObject.Find("_Camera").AddComponent<ReplayRecorder>();
        ReplaySetup setup = new GameObject("ReplaySetup").AddComponent<ReplaySetup>();
        if (!Enabled)
            setup.CaptureType = ReplaySetup.ReplayType.NoReplays;
        new GameObject("KillstagramController").AddComponent<KillstagramController>();
    }
}
