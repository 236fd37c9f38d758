using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Play analytics kept on this machine only: each pushed probe is appended as one JSON line to
/// AnalProbe.log in the persistent data folder; nothing is sent anywhere.
/// </summary>
public static class AnalProbe
{
    public class Playthrough
    {
        public string LevelName;
        public int AttemptNumber;
        public float X;
        public float Y;
        public float Z;
        public float FacingRotation;
        public float KillerX;
        public float KillerY;
        public float KillerZ;
        public float AttemptGametime;
        public float AttemptRealtime;
        public bool AttemptSuccessful;
        public bool FinishedBefore;
        public string Actions;
    }

    private class EnvironmentSurvey
    {
        public string OperatingSystem;
        public string Processor;
        public string GraphicsDevice;
        public int SystemMemory;
        public int ScreenWidth;
        public int ScreenHeight;
        public int QualityLevel;
    }

    private static readonly object fileLock = new object();

    /// <summary>
    /// One character per player action (attack, throw ...) during the current attempt.
    /// </summary>
    public static StringBuilder ActionListBuilder = new StringBuilder();

    public static Playthrough CurrentPlaythrough = new Playthrough();

    /// <summary>
    /// Stores the attempt together with the actions gathered for it, then starts a fresh attempt
    /// record for the same level.
    /// </summary>
    public static void PushProbeAsync(Playthrough playthrough)
    {
        playthrough.Actions = ActionListBuilder.ToString();
        ActionListBuilder.Length = 0;
        string line = JsonConvert.SerializeObject(playthrough);
        CurrentPlaythrough = new Playthrough
        {
            LevelName = playthrough.LevelName,
            AttemptNumber = playthrough.AttemptNumber
        };
        AppendLineAsync(line);
    }

    public static void PushEnvironmentSurvey()
    {
        EnvironmentSurvey survey = new EnvironmentSurvey
        {
            OperatingSystem = SystemInfo.operatingSystem,
            Processor = SystemInfo.processorType,
            GraphicsDevice = SystemInfo.graphicsDeviceName,
            SystemMemory = SystemInfo.systemMemorySize,
            ScreenWidth = Screen.width,
            ScreenHeight = Screen.height,
            QualityLevel = QualitySettings.GetQualityLevel()
        };
        AppendLineAsync(JsonConvert.SerializeObject(survey));
    }

    private static void AppendLineAsync(string line)
    {
        string path = Path.Combine(Application.persistentDataPath, "AnalProbe.log");
        Task.Run(() =>
        {
            lock (fileLock)
            {
                File.AppendAllText(path, line + "\n");
            }
        });
    }
}
