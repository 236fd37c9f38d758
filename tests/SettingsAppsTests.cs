using System.Reflection;
using UnityEngine;
using Xunit;

// The settings folder's Controls, Graphics, Physic and resetStory items, opened from the menu.
public class SettingsAppsTests
{
    private static void StartMenu(bool newUser = true)
    {
        Run.Start("PCFirst", newUser);
        SaveManager.Instance.SetValue("WasPlayedBefore", true);
        Run.Seconds(1f);
    }

    private static SHGUIcommanderview Top
    {
        get { return Assert.IsAssignableFrom<SHGUIcommanderview>(Run.Top); }
    }

    private static void Open(params string[] path)
    {
        foreach (string name in path)
        {
            SHGUIcommanderview view = Top;
            int target = view.buttons.FindIndex(b => b.prefix.Trim() == name);
            Assert.True(target >= 0);
            while (view.currentButton != target)
                Run.Press(view.currentButton < target ? KeyCode.DownArrow : KeyCode.UpArrow);
            Run.Press(KeyCode.Return, '\r');
            Run.Seconds(0.5f);
        }
    }

    private static void Press(KeyCode key, char typed = '\0')
    {
        Run.Press(key, typed);
        Run.Seconds(0.5f);
    }

    [Fact]
    public void AnAppliedQualityIsStillSetAfterARestart()
    {
        Settings.QualityType before = Settings.Instance.QualitySettings;
        try
        {
            StartMenu();
            Open("SETTINGS", "Graphics");
            Assert.IsType<APPGraphicsSettings>(Run.Top);
            Run.Press(KeyCode.DownArrow);
            Run.Press(KeyCode.LeftArrow);
            Settings.QualityType changed = Settings.Instance.QualitySettings;
            Assert.NotEqual(before, changed);
            Press(KeyCode.Escape);
            Press(KeyCode.Y, 'y');
            Assert.Equal("C:\\SETTINGS\\", Top.path);

            typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            StartMenu(newUser: false);
            Assert.Equal(changed, Settings.Instance.QualitySettings);
            Open("SETTINGS", "Graphics");
            Assert.Contains(changed.ToString(), Run.Screen);
        }
        finally
        {
            Settings.Instance.QualitySettings = before;
            Settings.Instance.SaveSettigs();
        }
    }

    [Fact]
    public void AnAppliedInvertedLookTurnsTheViewDownOnUpInTheNextLevel()
    {
        try
        {
            StartMenu();
            Open("SETTINGS", "Controls");
            Run.Press(KeyCode.DownArrow);
            Run.Press(KeyCode.RightArrow);
            Press(KeyCode.Escape);
            Press(KeyCode.Y, 'y');
            Assert.Equal("C:\\SETTINGS\\", Top.path);

            Run.Start("OilTank2", newUser: false);
            Run.Seconds(0.5f);
            Run.Press(KeyCode.I);
            Assert.True(CameraLook.CameraLookY.rotationY < 0f);
        }
        finally
        {
            Settings.Instance.InvertMouse = false;
            Settings.Instance.SaveSettigs();
        }
    }

    [Theory]
    [InlineData("Physic", typeof(APPPhysicSettings))]
    public void AGroupWithoutSettingsOpensWithOnlyTheWayBack(string item, System.Type app)
    {
        StartMenu();
        Open("SETTINGS", item);
        Assert.IsType(app, Run.Top);
        Assert.Equal("C:\\SETTINGS\\" + item.ToUpper() + "\\", Top.path);
        Assert.Single(Top.buttons);
        Press(KeyCode.Escape);
        Assert.Equal("C:\\SETTINGS\\", Top.path);
    }

    [Fact]
    public void ResetStoryIsCancelledByEscOrElseForgetsTheStoryAndGoesBackToTheMenu()
    {
        StartMenu();
        SaveManager.Instance.SetValue("highestfinishedLevel", "BeltatixDarkAlley_P");
        Open("SETTINGS", "resetStory");
        Assert.IsType<APPResetStory>(Run.Top);
        Press(KeyCode.Escape);
        Run.Seconds(4f);
        Assert.Equal("C:\\SETTINGS\\", Top.path);
        Assert.Equal("BeltatixDarkAlley_P", SaveManager.Instance.GetValue("highestfinishedLevel"));

        Press(KeyCode.Return, '\r');
        Assert.IsType<APPResetStory>(Run.Top);
        Run.Seconds(5f);
        Assert.Equal("C:\\SETTINGS\\", Top.path);
        Assert.Null(SaveManager.Instance.GetValue("highestfinishedLevel"));
    }
}
