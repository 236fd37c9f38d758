using UnityEngine;

/// <summary>
/// Holds the values every shader shares (the monitor feed, the cloud map and the scramble
/// "kaszeta" removal) and sends each one to the shaders as a global when it changes, so a value
/// set straight on Shader in between is left alone until this one changes again.
/// </summary>
public class GlobalShaderValueControl : MonoBehaviourSingleton<GlobalShaderValueControl>
{
    public RenderTexture GlobalMonitorTexture;

    public Texture GlobalCloudMap;

    public float GlobalKaszetaX;

    public float GlobalKaszetaY;

    private Texture sentMonitorTexture;
    private Texture sentCloudMap;
    private float sentKaszetaX;
    private float sentKaszetaY;

    public override void Init()
    {
        base.Init();
        if (GlobalMonitorTexture == null)
        {
            GlobalMonitorTexture = new RenderTexture(Screen.width, Screen.height, 24);
            GlobalMonitorTexture.Create();
        }
        publicUpdate();
    }

    /// <summary>
    /// Sends every value now, changed or not.
    /// </summary>
    public void publicUpdate()
    {
        SendMonitorTexture();
        SendCloudMap();
        SendKaszeta();
    }

    private void Update()
    {
        if (sentMonitorTexture != GlobalMonitorTexture)
        {
            SendMonitorTexture();
        }
        if (sentCloudMap != GlobalCloudMap)
        {
            SendCloudMap();
        }
        if (sentKaszetaX != GlobalKaszetaX || sentKaszetaY != GlobalKaszetaY)
        {
            SendKaszeta();
        }
    }

    private void SendMonitorTexture()
    {
        Shader.SetGlobalTexture("_GlobalMonitorTexture", GlobalMonitorTexture);
        sentMonitorTexture = GlobalMonitorTexture;
    }

    private void SendCloudMap()
    {
        Shader.SetGlobalTexture("_GlobalCloudMap", GlobalCloudMap);
        sentCloudMap = GlobalCloudMap;
    }

    private void SendKaszeta()
    {
        Shader.SetGlobalFloat("_KaszetaRemovalX", GlobalKaszetaX);
        Shader.SetGlobalFloat("_KaszetaRemovalY", GlobalKaszetaY);
        sentKaszetaX = GlobalKaszetaX;
        sentKaszetaY = GlobalKaszetaY;
    }
}
