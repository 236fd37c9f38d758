using UnityEngine;
using Xunit;

public class TerminalStartTests
{
    [Fact]
    public void FirstStartRunsTheFirstLaunchAndASecondStartOpensTheMenu()
    {
        Run.Start("PCFirst");
        Run.Seconds(0.5f);
        Assert.NotNull(Object.FindObjectOfType<FirstLaunch>());
        Assert.IsType<APPbootscreen>(Run.Top);

        Run.Start("PCFirst", newUser: false);
        Run.Seconds(1f);
        Assert.Null(Object.FindObjectOfType<FirstLaunch>());
        var menu = Assert.IsType<SHGUIcommanderview>(Run.Top);
        Assert.Equal("C:\\", menu.path);
        int first = menu.currentButton;
        Run.Press(KeyCode.DownArrow);
        Assert.Equal(first + 1, menu.currentButton);
        Run.Press(KeyCode.UpArrow);
        Assert.Equal(first, menu.currentButton);
    }

    [Theory]
    [InlineData("BootScreen", typeof(APPbootscreen))]
    [InlineData("Splash", typeof(APPsplash))]
    public void ConsoleScriptShowsItsScreenThenHandsOnToTheNextLevel(string scene, System.Type screen)
    {
        Run.Start(scene);
        Run.Seconds(0.5f);
        Assert.IsType(screen, Run.Top);
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;

        Run.Seconds(10f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void FirstLaunchGoesFromMessageThroughChatAndMenuThroughTheTunnelToTheFirstLevel()
    {
        var loaded = new System.Collections.Generic.List<string>();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        Run.Start("PCFirst");
        Run.Seconds(5f);
        Assert.IsType<APPmessage>(Run.Top);

        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(1f);
        Assert.IsType<APPscrollconsole>(Run.Top);
        Assert.DoesNotContain("FirstLaunch.09", Run.Screen);
        Run.Press(KeyCode.Space, ' ');
        Run.Seconds(0.5f);
        Assert.Contains("FirstLaunch.09", Run.Screen);

        Run.Press(KeyCode.Space, ' ');
        Run.Seconds(1f);
        Assert.IsType<SHGUIcommanderview>(Run.Top);
        Assert.Contains("FirstLaunch.10.M_SENDING_YOU_THE_FILES_CHECK", Run.Screen);

        Run.Seconds(9f);
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(6f);
        Assert.Equal(new[] { "PCFirst", "INTERtunnelsInLong", LevelSetup.GetNewLevelInfo().SceneFileName }, loaded);
    }
}
