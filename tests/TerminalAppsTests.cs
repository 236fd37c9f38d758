using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The terminal apps, each opened as the program opens it: a scene named after the app (the host launches it by
// name, as the menu does) or the script that queues it.
public class TerminalAppsTests
{
    private static T Open<T>(string app = null) where T : SHGUIview
    {
        Run.Start(app ?? typeof(T).Name);
        Run.Seconds(0.5f);
        return Assert.IsAssignableFrom<T>(Run.Top);
    }

    private static void StartMenu()
    {
        Run.Start("PCFirst");
        SaveManager.Instance.SetValue("WasPlayedBefore", true);
        Run.Seconds(1f);
    }

    // Runs the program until a view of the type is on top, for at most the given time.
    private static T WaitFor<T>(float seconds) where T : SHGUIview
    {
        for (float t = 0f; t < seconds && !(Run.Top is T); t += Run.Frame)
            Run.Seconds(Run.Frame);
        return Assert.IsType<T>(Run.Top);
    }

    private static bool OnScreen(SHGUIview view)
    {
        return SHGUI.Instance.views.Contains(view);
    }

    // A restart of the program reads the settings again from what was saved.
    private static void Restart()
    {
        typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Run.Start("PCFirst", newUser: false);
        Run.Seconds(0.5f);
    }

    // Opens the audio settings, lowers the master volume one step and leaves, answering the apply question.
    private static float LowerMasterVolume(bool apply)
    {
        Open<APPSettings>("AppAudioSettings");
        float before = Settings.Instance.MasterVolume;
        Run.Press(KeyCode.DownArrow);
        Run.Press(KeyCode.LeftArrow);
        Assert.Equal(before - 0.1f, Settings.Instance.MasterVolume, 3);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Run.Press(apply ? KeyCode.Y : KeyCode.N, apply ? 'y' : 'n');
        Run.Seconds(0.5f);
        Assert.Null(Run.Top);
        return before;
    }

    [Fact]
    public void AppliedSettingIsStillSetAfterARestart()
    {
        float before = LowerMasterVolume(apply: true);
        Restart();
        Assert.Equal(before - 0.1f, Settings.Instance.MasterVolume, 3);
    }

    [Fact]
    public void RevertedSettingIsBackAndStaysSoAfterARestart()
    {
        float before = LowerMasterVolume(apply: false);
        Assert.Equal(before, Settings.Instance.MasterVolume);
        Restart();
        Assert.Equal(before, Settings.Instance.MasterVolume);
    }

    [Fact]
    public void SystemLogShowsTheRecordedEventsOnce()
    {
        Run.Start("PCFirst");
        LevelSetup.RegisterEvent("door opened");
        SHGUI.Instance.LaunchAppByName("APPSystemLog");
        Run.Seconds(2f);
        Assert.Contains("door opened", Run.Screen);
        Assert.DoesNotContain(LevelSetup.eventLog, e => e.Contains("door opened"));
    }

    [Fact]
    public void DisplayTextSendsTheTypedLineToTheOverlayAndClosesOnEsc()
    {
        APPdisplaytext app = Open<APPdisplaytext>();
        Run.Press(KeyCode.H, 'h');
        Run.Press(KeyCode.I, 'i');
        Assert.Contains("hi", Run.Screen);
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(0.2f);
        Assert.False(TextManager.THIS.IsClean());
        Assert.DoesNotContain("hi", Run.Screen);
        Run.Seconds(1.5f);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.False(OnScreen(app));
    }

    [Fact]
    public void RecordedTextPlaysItsFramesOverItsDuration()
    {
        Run.Start("PCFirst");
        Assert.NotEmpty(((APPplayrecordedtext)SHGUI.Instance.LaunchAppByName("APPplayrecordedtext")).GetRecordedFrames());
        int cells = SHGUI.Instance.resolutionX * SHGUI.Instance.resolutionY;
        var frames = new[] { 'w', 'z' }.Select(c => new TextFrame { color = new string(c, cells) }).ToList();
        APPplayrecordedtext tease = new APPplayrecordedtext(frames) { Duration = 2f };
        SHGUI.Instance.AddViewOnTop(tease);
        Run.Seconds(0.5f);
        Assert.Equal('▓', SHGUI.Instance.GetVisiblePixel(10, 10));
        Assert.Equal('w', SHGUI.Instance.GetVisibleColor(10, 10));
        Run.Seconds(1f);
        Assert.Equal('z', SHGUI.Instance.GetVisibleColor(10, 10));
        Run.Seconds(1f);
        Assert.True(tease.finished);
        Assert.NotEqual('▓', SHGUI.Instance.GetVisiblePixel(10, 10));
    }

    // The music app is made by the script that plays it (Credits), with the clip's name.
    [Fact]
    public void MusicPlaysItsClipUntilTheAppIsClosed()
    {
        Run.Start("PCFirst");
        AppMusic music = new AppMusic("psyPawlowaAudio3");
        SHGUI.Instance.AddViewOnTop(music);
        Run.Seconds(0.5f);
        AudioSource source = SHGUI.Instance.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Equal("psyPawlowaAudio3", source.clip.name);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.Null(SHGUI.Instance.GetComponent<AudioSource>());
        Assert.False(OnScreen(music));
    }

    [Fact]
    public void ClickerShowsAWordPerClickAndClosesOnEsc()
    {
        APPShClicker2 clicker = Open<APPShClicker2>();
        Run.Press(KeyCode.Space, ' ');
        Assert.False(TextManager.THIS.IsClean());
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.False(OnScreen(clicker));
        Assert.True(TextManager.THIS.IsClean());
    }

    [Fact]
    public void ClickingFastEnoughLaunchesTheNextLevel()
    {
        Open<APPShClicker2>();
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        for (int i = 0; i < 4; i++)
            Run.Press(KeyCode.Space, ' ');
        Run.Seconds(2f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    // No ASCII art ships: for this run the first picture of the morph's list is a small test file.
    [Fact]
    public void AsciiMorphGathersTheScreenIntoTheNextPicture()
    {
        string art = Path.Combine(System.AppContext.BaseDirectory, "Resources", "ASCII", "supersmall.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(art));
        File.WriteAllText(art, "SUPER\nHOT");
        try
        {
            StartMenu();
            Assert.Contains("C:\\", Run.Screen);
            AppAsciiMorph morph = (AppAsciiMorph)SHGUI.Instance.LaunchAppByName("AppAsciiMorph");
            int morphs = 0;
            morph.OnMorphFinished = () => morphs++;
            Run.Seconds(0.1f);
            Assert.Contains("C:\\", Run.Screen);
            for (float t = 0f; t < 20f && morphs == 0; t += Run.Frame)
                Run.Seconds(Run.Frame);
            string[] rows = Run.Screen.Split('\n');
            Assert.Equal("SUPER", rows[11].Trim());
            Assert.Equal("HOT", rows[12].Trim());
        }
        finally
        {
            File.Delete(art);
        }
    }

    [Fact]
    public void RenderingTestDrawsTheObjectWithItsLabelAndDestroysItOnEsc()
    {
        APPcube cube = Open<APPcube>();
        string[] rows = Run.Screen.Split('\n');
        Assert.Contains("cube-VR-test-by-3.14", rows[0]);
        Assert.Matches("[CUBEVIRTALY]{20}", rows[12]);
        Assert.NotNull(GameObject.Find("Cube"));
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.False(OnScreen(cube));
        Assert.Null(GameObject.Find("Cube"));
    }

    [Fact]
    public void RaycasterRunsWithoutItsMissingModelAndClosesOnEsc()
    {
        AppRaycast raycast = Open<AppRaycast>();
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.False(OnScreen(raycast));
    }

    [Fact]
    public void TimelineRunsItsPhasesInTurnAndEnterSkipsOne()
    {
        Run.Start("PCFirst");
        string log = string.Empty;
        SHGUIanimationtimeline timeline = new SHGUIanimationtimeline { KillOnFinish = true };
        timeline.SetAllowSkip(true);
        timeline.NewPhase().OnStart(() => log += "a").OnEnd(() => log += "A").EndAfter(10f);
        timeline.NewPhase().OnStart(() => log += "b").OnEnd(() => log += "B").EndAfter(1f);
        SHGUI.Instance.AddViewOnTop(timeline);
        Run.Seconds(0.5f);
        Assert.Equal("a", log);
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(0.2f);
        Assert.EndsWith("Ab", log);
        Run.Seconds(1.5f);
        Assert.EndsWith("AbB", log);
        Assert.True(timeline.finished);
        Assert.False(OnScreen(timeline));
    }

    [Fact]
    public void HotswitchScrambleCoversTheScreenWhileFillingAndDrainsAway()
    {
        StartMenu();
        AppHotswitch hotswitch = (AppHotswitch)SHGUI.Instance.LaunchAppByName("AppHotswitch");
        hotswitch.IsFilling = true;
        Run.Seconds(0.5f);
        Assert.DoesNotContain(' ', Run.Screen.Replace("\n", ""));
        hotswitch.IsFilling = false;
        Run.Seconds(1f);
        Assert.True(hotswitch.hidden);
        Assert.Contains("C:\\", Run.Screen);
    }

    [Fact]
    public void HotswitchBarShowsTheTeleportPowerCharge()
    {
        Run.Start("PCFirst");
        TeleportPower power = new GameObject("TeleportPower").AddComponent<TeleportPower>();
        Run.Seconds(0.5f);
        power.time = power.cooldownTime / 2f;
        Run.Seconds(Run.Frame);
        string bar = Run.Screen.Split('\n')[SHGUI.Instance.resolutionY - 2].Substring(16, 32);
        Assert.Matches("^█{16,17}░{15,16}$", bar);
    }

    [Fact]
    public void LoadingTunnelEndsInAFilledBoxAndGoesWhenKilled()
    {
        AppLoadingTunnel tunnel = Open<AppLoadingTunnel>();
        Run.Seconds(5f);
        Assert.Contains(new string('█', 60), Run.Screen.Split('\n')[12]);
        tunnel.Kill();
        Run.Seconds(0.5f);
        Assert.False(OnScreen(tunnel));
    }

    [Fact]
    public void FrameDrawsItsRingsAndGoesWhenKilled()
    {
        AppFrame frame = Open<AppFrame>();
        Assert.Matches("[.,]", Run.Screen.Split('\n')[12]);
        frame.Kill();
        Run.Seconds(0.5f);
        Assert.False(OnScreen(frame));
    }

    [Fact]
    public void CountdownCountsDownAndClosesItself()
    {
        AppCountdown countdown = Open<AppCountdown>();
        Assert.Equal('4', SHGUI.Instance.GetVisiblePixel(5, 5));
        Run.Seconds(2f);
        Assert.Equal('2', SHGUI.Instance.GetVisiblePixel(5, 5));
        Run.Seconds(3f);
        Assert.False(OnScreen(countdown));
    }

    [Fact]
    public void ErrorMessageIsDismissedByAKeyOnceItBlinked()
    {
        APPErrorMessage error = Open<APPErrorMessage>();
        bool shown = false;
        for (int i = 0; i < 20; i++, Run.Seconds(Run.Frame))
            shown |= Run.Screen.Contains("ERROR");
        Assert.True(shown);
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(0.5f);
        Assert.False(OnScreen(error));
    }

    [Fact]
    public void SoftResetIsCancelledByEscOrElseStartsTheFirstLaunchAgain()
    {
        APPSoftReset reset = Open<APPSoftReset>();
        Run.Press(KeyCode.Escape);
        Run.Seconds(4f);
        Assert.False(OnScreen(reset));
        Assert.Null(Object.FindObjectOfType<FirstLaunch>());

        StartMenu();
        SHGUI.Instance.LaunchAppByName("APPSoftReset");
        Run.Seconds(6f);
        Assert.NotNull(Object.FindObjectOfType<FirstLaunch>());
    }

    [Fact]
    public void UnlockEverythingWritesTheSaveUnlessCancelled()
    {
        Open<APPUnlockEverything>();
        Run.Press(KeyCode.Escape);
        Run.Seconds(4f);
        Assert.False((bool)SaveManager.Instance.GetValue("unlockEverything", false));

        APPUnlockEverything unlock = Open<APPUnlockEverything>();
        Run.Seconds(4f);
        Assert.True((bool)SaveManager.Instance.GetValue("unlockEverything", false));
        Assert.True((bool)SaveManager.Instance.GetValue("storyFinished", false));
        Assert.Contains(1337, SaveManager.Instance.GetTags());
        Assert.False(OnScreen(unlock));
    }

    [Fact]
    public void CreditsRollThenCongratulateAndOpenTheMenu()
    {
        Run.Start("Credits");
        Run.Seconds(1f);
        Assert.IsType<APPcreditconsole>(Run.Top);
        Assert.Equal(0.5f, SHGUI.Instance.GetComponent<AudioSource>().volume);
        WaitFor<APPmindcopyoutflow>(20f);
        WaitFor<APPrecruit2>(10f);
        WaitFor<APPprompterlines>(10f);
        Run.Seconds(2f);
        Assert.Contains("CREDITS_CONGRATULATIONS_INPUT", Run.Screen);
        WaitFor<SHGUIcommanderview>(10f);
        Assert.Contains(1337, SaveManager.Instance.GetTags());
    }

    [Fact]
    public void CreditsRollNamesAfterTheIntroAndCloseOnEsc()
    {
        APPcredits2 credits = Open<APPcredits2>();
        Run.Seconds(18f);
        Assert.Contains("SUPERHOT", Run.Screen);
        Assert.Contains("game director", Run.Screen);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.False(OnScreen(credits));
    }

    [Fact]
    public void MenuCreditsCloseWhenTheirConsoleIsDone()
    {
        APPcreditsfinal credits = Open<APPcreditsfinal>();
        Assert.Contains("CANCEL_INPUT", Run.Screen);
        Run.Seconds(4f);
        Assert.False(OnScreen(credits));
    }
}
