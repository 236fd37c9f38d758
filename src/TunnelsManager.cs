using System.Collections.Generic;
using System.IO;
using System.Text;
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
    /// Reads a recording resource: the binary-serialized string record (a zero header byte, 16
    /// header bytes, record type 6, a 4-byte id) holding the frames' JSON.
    /// </summary>
    private static List<TextFrame> LoadRecording(string resourceName)
    {
        TextAsset asset = Resources.Load(resourceName) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Failed to load RecordedText : " + resourceName);
            throw new FileNotFoundException("No recorded text resource", resourceName);
        }

        using (BinaryReader reader = new BinaryReader(new MemoryStream(asset.bytes), Encoding.UTF8))
        {
            if (reader.ReadByte() != 0)
            {
                throw new InvalidDataException("Unexpected serialization header");
            }
            reader.ReadBytes(16);
            if (reader.ReadByte() != 6)
            {
                throw new InvalidDataException("Serialized data is not a string");
            }
            reader.ReadInt32();
            return JsonConvert.DeserializeObject<List<TextFrame>>(reader.ReadString());
        }
    }
}
