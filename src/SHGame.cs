using Assets.Scripts;
using UnityEngine;

/// <summary>
/// The game's own system: it holds the console commands, gathered once, and opens the typed console
/// on the backtick key. It looks at the key after the terminal's views have had this frame's keys, so
/// the backtick that closes the console does not open it again.
/// </summary>
public class SHGame : MonoBehaviour
{
    public static SHGame Instance;

    public SHConsoleCommands ConsoleCommands;

    public Assets.Scripts.SHQualitySettings.SHQualityLevel QualityLevel
    {
        get { return new Assets.Scripts.SHQualitySettings.SHQualityLevel(QualitySettings.GetQualityLevel()); }
    }

    private void Awake()
    {
        Instance = this;
        ConsoleCommands = new SHConsoleCommands();
        ConsoleCommands.Init();
    }

    private void LateUpdate()
    {
        if (AppSHConsole.Instance == null && Input.GetKeyDown(KeyCode.BackQuote))
        {
            SHGUI.Instance.AddViewOnTop(new AppSHConsole());
        }
    }
}
