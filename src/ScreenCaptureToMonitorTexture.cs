/*
 * Copies a camera's image into the shared GlobalMonitorTexture every frame and keeps a static
 * registry of instances by Name. With CaptureWithPostProcesses set, the copy is taken in
 * OnRenderImage from the source image. Otherwise it is taken in OnPostRender from
 * RenderTexture.active. The camera's own output is passed through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenCaptureToMonitorTexture : MonoBehaviour
{
    private static readonly Dictionary<string, ScreenCaptureToMonitorTexture> instances = new Dictionary<string, ScreenCaptureToMonitorTexture>();
    public bool CaptureWithPostProcesses;
    public string Name = string.Empty;

    /// <summary>
    /// Returns null when nothing is registered under that name. The default argument finds only an
    /// instance whose Name is MonitorCapture.
    /// </summary>
    public static ScreenCaptureToMonitorTexture GetInstance(string instanceName = "MonitorCapture")
    {
        if (instances.ContainsKey(instanceName))
        {
            return instances[instanceName];
        }

        return null;
    }

    public void Awake()
    {
        // A later Awake with the same Name replaces the earlier entry, so GetInstance returns the
        // last instance to wake.
        if (!instances.ContainsKey(Name))
        {
            instances.Add(Name, this);
        }
        else
        {
            instances[Name] = this;
        }
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (CaptureWithPostProcesses)
        {
            Graphics.Blit(source, MonoBehaviourSingleton<GlobalShaderValueControl>.Instance.GlobalMonitorTexture);
        }

        Graphics.Blit(source, destination);
    }

    public void OnPostRender()
    {
        if (!CaptureWithPostProcesses)
        {
            Graphics.Blit(RenderTexture.active, MonoBehaviourSingleton<GlobalShaderValueControl>.Instance.GlobalMonitorTexture);
        }
    }
}
