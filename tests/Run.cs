using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

// Starts the program as the host does and runs its frames; reads the terminal's screen.
public static class Run
{
    public const float Frame = 0.05f;

    // With replays, a level scene records as in the game (ReplayRig); off otherwise, so no encoder runs.
    public static void Start(string scene, bool newUser = true, bool replays = false)
    {
        ReplayRig.Enabled = replays;
        if (newUser)
        {
            foreach (string file in Directory.GetFiles(Application.persistentDataPath))
                File.Delete(file);
            SaveManager.Instance.Load();
        }
        LevelSetup.CurrentLevelInfo = null;
        LevelSetup.CurrentGameKills = 0;
        Time.timeScale = 1f;
        LevelSetup.eventLog.Clear();
        UnityEngine.Random.seed = 1;
        AppSHConsole.Instance = null;
        EngineLoop.SceneBuilder = Scenes.Build;
        EngineLoop.LoadFirstScene(scene);
    }

    public static void Seconds(float seconds)
    {
        for (float t = 0f; t < seconds; t += Frame)
            EngineLoop.Frame(Frame);
    }

    public static void Press(KeyCode key, char typed = '\0')
    {
        Input.Press(key, typed);
        EngineLoop.Frame(Frame);
    }

    public static SHGUIview Top
    {
        get { return SHGUI.Instance.views.LastOrDefault(); }
    }

    public static string Screen
    {
        get
        {
            var screen = new StringBuilder();
            for (int y = 0; y < SHGUI.Instance.resolutionY; y++)
            {
                for (int x = 0; x < SHGUI.Instance.resolutionX; x++)
                    screen.Append(SHGUI.Instance.GetVisiblePixel(x, y));
                screen.Append('\n');
            }
            return screen.ToString();
        }
    }
}
