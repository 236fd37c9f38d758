/*
 * Sets up the replay recorder on the standard camera when the level starts, and can be run again
 * through ApplyReplaySetup. NoReplays only disables the recorder. MainCameraReplays enables it,
 * copies the capture height and frame rate to the recorder and to ReplayManager, and can start a
 * new capture. On quit, any capture is abandoned without upload and the manager is disposed.
 */
using Assets.Scripts;
using Assets.Scripts.Utilities.Replays;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Replays;

public class ReplaySetup : MonoBehaviour
{
    public enum ReplayType
    {
        NoReplays,
        MainCameraReplays
    }

    public ReplayType CaptureType = ReplayType.MainCameraReplays;
    public int CaptureHeight = 420;
    public int CaptureFPS = 60;
    public bool AutostartReplayCaptureOnLevelLoad = true;

    private void Start()
    {
        ApplyReplaySetup();
    }
	
    public void ApplyReplaySetup()
    {
        bool wasAlreadyCapturing = ReplayManager.Instance.IsCapturing;
        var replayRecorder = CameraManager.Instance.StandardCamera.GetComponent<ReplayRecorder>();
        if (CaptureType == ReplayType.NoReplays)
        {
            replayRecorder.enabled = false;
            return;
        }
        else if (CaptureType == ReplayType.MainCameraReplays)
        {
            replayRecorder.enabled = true;
            // The height has to be set before StartNewCapture, because StartRecording sizes the
            // frame ring from the recorder's FrameHeight.
            replayRecorder.FrameHeight = CaptureHeight;
            replayRecorder.CaptureFPS = CaptureFPS;
            ReplayManager.Instance.CaptureFPS = CaptureFPS;
            if (AutostartReplayCaptureOnLevelLoad)
            {
                ReplayManager.Instance.StartNewCapture();
            }
        }
    }


    private void OnApplicationQuit()
    {
        // Passing null abandons the capture at once, so nothing is uploaded.
        ReplayManager.Instance.EndCapture(null);
        ReplayManager.Instance.Dispose();
    }
}
