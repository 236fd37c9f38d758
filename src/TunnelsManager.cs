using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the long tunnel recordings loaded once for every APPplayrecordedtext that plays them, and
/// lets a level set the tunnels' progress itself instead of the clock.
/// </summary>
public class TunnelsManager
{
    private static TunnelsManager instance;

    private static List<TextFrame> recordedTunnelsSlow;

    private static List<TextFrame> recordedTunnelsPyramid;

    public bool OverrideProgress;

    public float OverrideProgressVelue;

    public static TunnelsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TunnelsManager();
            }
            return instance;
        }
    }

    public static List<TextFrame> RecordedTunnelsSlow
    {
        get
        {
            if (recordedTunnelsSlow == null)
            {
                recordedTunnelsSlow = LoadRecording("TunnelsSlow");
            }
            return recordedTunnelsSlow;
        }
    }

    public static List<TextFrame> RecordedTunnelsPyramid
    {
        get
        {
            if (recordedTunnelsPyramid == null)
            {
                recordedTunnelsPyramid = LoadRecording("TunnelsServerV5");
            }
            return recordedTunnelsPyramid;
        }
    }

    /// <summary>
    /// Reads a recording resource in the layout APPplayrecordedtext reads.
    /// </summary>
    private static List<TextFrame> LoadRecording(string resourceName)
    {
        TextAsset asset = Resources.Load(resourceName) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Failed to load RecordedText : " + resourceName);
            throw new FileNotFoundException("No recorded text resource", resourceName);
        }

        return JsonConvert.DeserializeObject<List<TextFrame>>(APPplayrecordedtext.ReadSerializedString(new MemoryStream(asset.bytes)));
    }
}
