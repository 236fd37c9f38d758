using UnityEngine;
using Xunit;

public class ConsoleTests
{
    private const string Level = "BeltatixAddictIntro_P";

    private static void Type(string text)
    {
        foreach (char c in text)
            Run.Press(KeyCode.None, c);
    }

    private static void Enter(string command)
    {
        Type(command);
        Run.Press(KeyCode.Return, '\r');
    }

    private static string InputLine
    {
        get { return Run.Screen.Split('\n')[SHGUI.Instance.resolutionY - 6]; }
    }

    private static void OpenConsole()
    {
        Run.Press(KeyCode.BackQuote, '`');
        Run.Seconds(0.5f);
    }

    [Fact]
    public void BacktickOpensTheConsoleEnterRunsACommandAndBacktickClosesIt()
    {
        Run.Start(Level);
        new GameObject("TimeControl").AddComponent<TimeControl>();
        Run.Seconds(0.5f);
        OpenConsole();
        Assert.IsType<AppSHConsole>(Run.Top);
        Assert.Equal(0f, Time.timeScale);

        Enter("print hello");
        Assert.Contains("> print hello", Run.Screen);
        Assert.Contains("> hello", Run.Screen);

        Run.Press(KeyCode.BackQuote, '`');
        Run.Seconds(1f);
        Assert.Null(AppSHConsole.Instance);
        Assert.IsType<AppHotswitch>(Assert.Single(SHGUI.Instance.views));
        Assert.NotEqual(0f, Time.timeScale);
    }

    [Fact]
    public void EscClosesTheConsole()
    {
        Run.Start(Level);
        OpenConsole();
        Run.Press(KeyCode.Escape);
        Run.Seconds(1f);
        Assert.Null(AppSHConsole.Instance);
        Assert.IsType<AppHotswitch>(Assert.Single(SHGUI.Instance.views));
    }

    [Fact]
    public void EnterCompletesAWordArrowsPickCompletionsAndWalkTheHistory()
    {
        Run.Start(Level);
        OpenConsole();
        Enter("listV");
        Run.Seconds(0.1f);
        Assert.Contains("listValues", InputLine);
        Assert.DoesNotContain("> listValues", Run.Screen);
        Run.Press(KeyCode.Return, '\r');
        Assert.Contains("> listValues", Run.Screen);

        Type("list");
        Run.Press(KeyCode.RightArrow);
        Run.Press(KeyCode.Return, '\r');
        Run.Press(KeyCode.Return, '\r');
        Assert.Contains("> listCommands", Run.Screen);

        Run.Press(KeyCode.UpArrow);
        Run.Press(KeyCode.UpArrow);
        Run.Seconds(0.1f);
        Assert.Contains("listValues", InputLine);
        Run.Press(KeyCode.DownArrow);
        Run.Seconds(0.1f);
        Assert.Contains("listCommands", InputLine);
    }

    [Fact]
    public void StandardCommandsAnswerAndBadLinesGetTheConsolesErrorLine()
    {
        Run.Start(Level);
        OpenConsole();
        Enter("listCommands");
        foreach (string command in new[] { "cls", "print", "set", "get", "listValues", "nextLevel", "restart", "hotswitch", "exit", "god", "drunk", "ultra", "sudoku" })
            Assert.Contains(command + " ", Run.Screen);
        Enter("foo");
        Assert.Contains("> Command not found", Run.Screen);
        Enter("set x");
        Assert.Contains("> Invalid arguments", Run.Screen);
        Enter("get x");
        Assert.Contains("> Value not found", Run.Screen);
        Enter("god yes");
        Assert.Contains("> Syntax Error", Run.Screen);

        Enter("cls");
        Assert.DoesNotContain("Command not found", Run.Screen);
    }

    [Fact]
    public void ExitGoesBackToTheMenuScene()
    {
        Run.Start(Level);
        OpenConsole();
        Enter("exit");
        Run.Seconds(3f);
        Assert.Equal("SHMenu", Application.loadedLevelName);
        Assert.IsType<SHGUIcommanderview>(Run.Top);
    }

    [Fact]
    public void NextLevelLoadsTheLevelAfterTheCurrentOne()
    {
        Run.Start(Level);
        Run.Seconds(0.5f);
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        OpenConsole();
        Enter("nextLevel");
        Run.Seconds(5f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void GodOneInALevelMakesThePlayerImmortal()
    {
        Run.Start(Level);
        var player = Object.FindObjectOfType<PlayerActions>();
        Run.Seconds(0.5f);
        OpenConsole();
        Enter("god 1");
        Assert.True(player.LaughsInTheFaceOfDeath);

        player.Kill(Vector3.zero);
        Assert.False(player.IsDead());
    }

    [Fact]
    public void UltraBlocksSudokuWhichOtherwiseKillsThePlayerAndDrunkSwaysTheView()
    {
        Run.Start(Level);
        var player = Object.FindObjectOfType<PlayerActions>();
        Run.Seconds(0.5f);
        OpenConsole();
        Enter("drunk 1");
        Assert.True(PlayerControllerBase.Instance.DrunkMode && CameraLook.CameraLookX.DrunkMode && CameraLook.CameraLookY.DrunkMode);
        Enter("ultra 1");
        Enter("sudoku");
        Assert.False(player.IsDead());
        Run.Seconds(1f);
        OpenConsole();
        Enter("ultra 0");
        Enter("sudoku");
        Assert.True(player.IsDead());
    }

    [Fact]
    public void RestartReloadsTheLevelAndHotswitchGivesAReadyPower()
    {
        Run.Start(Level);
        Run.Seconds(0.5f);
        OpenConsole();
        Enter("hotswitch");
        Run.Seconds(0.1f);
        Assert.Equal(TeleportPower.Instance.cooldownTime, TeleportPower.Instance.time);
        int plays = LevelSetup.CurrentLevelPlayCount;
        Enter("restart");
        Run.Seconds(1f);
        Assert.Equal(plays + 1, LevelSetup.CurrentLevelPlayCount);
    }
}
