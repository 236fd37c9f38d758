// What a cyberspace level scene (piCyberSpace…) holds beside its layout: each flow control's cyberspace part, the
// eraser the player clears a server's blocks with, the local ambient, the camera's depth of field and the ASCII and
// monitor screen captures. The server blocks are the level's layout and are not built.
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class CyberspaceRig
{
    public static bool IsCyberspace(string sceneName)
    {
        return sceneName.StartsWith("piCyberSpace");
    }

    public static void Build(Transform flowControls)
    {
        foreach (Transform flowControl in flowControls)
            flowControl.gameObject.AddComponent<CyberspaceFlowControl>();
        piCyberSpaceEraser eraser = new GameObject("Eraser").AddComponent<piCyberSpaceEraser>();
        eraser.mask = 1;
        eraser.animateHoverMaterial = new Material((Shader)null);
        eraser.particlesPrefab = Prefabs.Asset("Cyberspace", "EraseParticles");
        new GameObject("Ambient").AddComponent<SetLocalAmbient>();
        CameraManager.Instance.StandardCamera.gameObject.AddComponent<DepthOfField>();
        foreach (string name in new[] { "AsciiCapture", "MonitorCapture" })
        {
            var capture = new GameObject(name);
            capture.SetActive(false);
            capture.AddComponent<ScreenCaptureToMonitorTexture>().Name = name;
            capture.SetActive(true);
        }
    }
}
