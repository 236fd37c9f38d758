using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PiOsMenuTests
{
    private const string Locked = "MENU_LOCKED8CHARS";

    // Starts the program with a save holding the given values, so the menu opens.
    private static void StartMenu(params (string key, object value)[] save)
    {
        Run.Start("PCFirst");
        SaveManager.Instance.SetValue("WasPlayedBefore", true);
        foreach (var (key, value) in save)
            SaveManager.Instance.SetValue(key, value);
        Run.Seconds(1f);
    }

    private static SHGUIcommanderview Menu
    {
        get { return Assert.IsType<SHGUIcommanderview>(Run.Top); }
    }

    private static SHGUIcommanderbutton Select(Predicate<SHGUIcommanderbutton> which)
    {
        SHGUIcommanderview view = Menu;
        int target = view.buttons.FindIndex(which);
        Assert.True(target >= 0);
        while (view.currentButton != target)
            Run.Press(view.currentButton < target ? KeyCode.DownArrow : KeyCode.UpArrow);
        Run.Seconds(0.2f);
        return view.buttons[target];
    }

    private static SHGUIcommanderbutton Item(string name)
    {
        return Select(b => b.prefix.Trim() == name);
    }

    private static void Enter(float seconds = 0.5f)
    {
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(seconds);
    }

    private static void Open(params string[] path)
    {
        foreach (string name in path)
        {
            Item(name);
            Enter();
        }
    }

    private static SHGUIcommanderbutton Mod(string boolName)
    {
        return Select(b => b.AssignedModifier != null && b.AssignedModifier.Name == boolName);
    }

    private static SHGUIcommanderbutton Level(string name)
    {
        return Menu.buttons.Find(b => b.LevelToBeLoadedName == name);
    }

    // The REPLAYS folder holds a button per recorded replay, named by its file and launching its level.
    [Fact]
    public void TheReplaysFolderListsARecordedReplayThatLaunchesItsLevel()
    {
        ReplayTests.PlayAndWin();
        StartMenu();
        Open("REPLAYS");
        Utilities.Replays.ReplayManager.EncodedReplaySpec spec = Utilities.Replays.ReplayManager.Instance.GetCompleteReplayList().Single();
        SHGUIcommanderbutton replay = Select(b => b.LevelToBeLoaded == spec.LevelName);
        Assert.Equal(System.IO.Path.GetFileName(spec.Path).Substring(0, 12), replay.prefix);

        Enter(2f);
        Assert.Equal(spec.LevelName, Application.loadedLevelName);
    }

    // A new user has no replay folder yet: REPLAYS opens and holds only the way back.
    [Fact]
    public void TheReplaysFolderOpensEmptyBeforeTheFirstReplay()
    {
        string replays = System.IO.Path.Combine(Application.persistentDataPath, "Screenshots", "Replays");
        if (System.IO.Directory.Exists(replays))
            System.IO.Directory.Delete(replays, true);
        StartMenu();
        Open("REPLAYS");

        Assert.Equal("C:\\REPLAYS\\", Menu.path);
        Assert.Single(Menu.buttons);
    }

    [Fact]
    public void FoldersFromTheDataOpenShowDescriptionsAndEscGoesBack()
    {
        StartMenu();
        Assert.Equal("C:\\", Menu.path);
        foreach (string folder in new[] { "LEVELS", "ENDLESS", "CHALLENGES", "MODS", "FILES", "SETTINGS" })
            Assert.Contains(folder, Run.Screen);

        Open("FILES");
        Assert.Equal("C:\\FILES\\", Menu.path);
        Item("readme");
        Assert.Contains("FolderStructure.Data.files.item.", Run.Screen);

        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.Equal("C:\\", Menu.path);
        Open("LEVELS");
        Assert.Equal(2, SHGUI.Instance.views.Count);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.Same(Menu, Assert.Single(SHGUI.Instance.views));
    }

    [Fact]
    public void FolderTagsHideAFolderUntilTheTagIsSaved()
    {
        StartMenu();
        Assert.DoesNotContain("EXTRAS", Run.Screen);

        StartMenu(("unlockedFolderTags", new List<int> { 1337 }));
        Assert.Contains("EXTRAS", Run.Screen);
    }

    [Fact]
    public void AStoryLevelLaunchesItsScene()
    {
        StartMenu();
        Open("LEVELS");
        Select(b => b.LevelToBeLoadedName == "BeltatixAddictIntro_P");
        Enter(2f);
        Assert.Equal("BeltatixAddictIntro_P", Application.loadedLevelName);
    }

    [Fact]
    public void StoryLevelsPastTheOneAfterTheHighestFinishedAreLocked()
    {
        StartMenu();
        Open("LEVELS");
        Assert.NotEqual(Locked, Level("BeltatixAddictIntro_P").suffix);
        Assert.Equal(Locked, Level("BeltatixDarkAlley_P").suffix);
        Select(b => b.LevelToBeLoadedName == "BeltatixDarkAlley_P");
        Enter(2f);
        Assert.Equal("PCFirst", Application.loadedLevelName);

        StartMenu(("highestfinishedLevel", "ApproachingPassword"));
        Open("LEVELS");
        Assert.NotEqual(Locked, Level("BeltatixDesperadosBar_P").suffix);
        Assert.Equal(Locked, Level("BeltatixDonutAlley").suffix);

        StartMenu(("highestfinishedLevel", "BeltatixDarkAlley_P"), ("storyFinished", true));
        Open("LEVELS");
        Assert.DoesNotContain(Menu.buttons, b => b.suffix == Locked);
    }

    [Fact]
    public void ALevelWithAllSecretsFoundShowsItCracked()
    {
        StartMenu(("storyFinished", true));
        Open("LEVELS");
        Select(b => b.LevelToBeLoadedName == "BeltatixDonutAlley");
        Assert.Contains("MENU_SECRETNOTCRACKED", Run.Screen);

        StartMenu(("storyFinished", true), ("BeltatixDonutAlleySecretsFound", 1));
        Open("LEVELS");
        Select(b => b.LevelToBeLoadedName == "BeltatixDonutAlley");
        Assert.Contains("MENU_SECRETCRACKED", Run.Screen);
    }

    [Fact]
    public void AnEndlessArenaShowsItsBestScoreAndLaunches()
    {
        StartMenu(("LevelTest#59 LabEndless2endlessKillCount", 42));
        Open("ENDLESS");
        Assert.Contains("PERSONAL_BEST: 42", Select(b => b.LevelToBeLoadedName == "LabEndless2").data);
        Enter(2f);
        Assert.Equal("LevelTest#59 LabEndless2", Application.loadedLevelName);
    }

    [Theory]
    [InlineData("DesperadosBar_Endless", "totalKills", 50)]
    [InlineData("oldboy_Endless", "totalKills", 50)]
    [InlineData("oldboy_break_in_Endless", "LevelTest#59 LabEndless2endlessKillCount", 30)]
    [InlineData("SuperHotOffice_Endless", "highestfinishedLevel", "BeltatixSuperHotOffice_P")]
    [InlineData("Proxy", "storyFinished", true)]
    [InlineData("Proxy", "unlockEverything", true)]
    public void AnEndlessArenaUnlocksWhenItsRequirementIsMet(string arena, string key, object value)
    {
        StartMenu();
        Open("ENDLESS");
        Assert.Equal(Locked, Level(arena).suffix);

        StartMenu((key, value));
        Open("ENDLESS");
        Assert.NotEqual(Locked, Level(arena).suffix);
    }

    [Fact]
    public void ChoosingAChallengeSetsItAndOpensItsLevelListWithBestTimes()
    {
        var time = new LevelTime();
        time.challengesTime[1] = 15f;
        StartMenu(("BeltatixAddictIntro_PLevelTime", time));
        Open("CHALLENGES");
        Assert.Contains("----0%->", Run.Screen);
        Open("KillingThrow");
        Assert.Equal(1, GameplayModifiers.CurrentChallenge.ID);
        Assert.Equal("C:\\CHALLENGES\\KILLINGTHROWS\\", Menu.path);
        Assert.DoesNotContain(Menu.buttons, b => b.LevelToBeLoadedName == "Beltatix_dog_ballroom_Christmas");
        Select(b => b.LevelToBeLoadedName == "BeltatixAddictIntro_P");
        Assert.Contains("MENU_PERSONALBEST: 15.00s", Run.Screen);
        Assert.Contains("MENU_REDTIMEACHIEVED", Run.Screen);

        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.Null(GameplayModifiers.CurrentChallenge);
    }

    [Fact]
    public void TheIntroChallengeLaunchesItsLevelStraightAway()
    {
        StartMenu();
        Open("CHALLENGES", "noRestarts");
        Run.Seconds(2f);
        int challenge = GameplayModifiers.CurrentChallenge.ID;
        GameplayModifiers.ResetChallenge();
        Assert.Equal(111, challenge);
        Assert.Equal("BeltatixAddictIntro_P", Application.loadedLevelName);
    }

    [Fact]
    public void AChallengeUnlocksOnceEnoughLevelsAreWonInTheOneItRequires()
    {
        StartMenu();
        Open("CHALLENGES");
        Assert.Equal(Locked, Menu.buttons[2].suffix);

        try
        {
            StartMenu(("challengeProgressInfo1", "{\"HighestFinishedLevelName\":\"BeltatixDesperadosBar_P\"}"));
            Open("CHALLENGES");
            Assert.NotEqual(Locked, Menu.buttons[2].suffix);
            Assert.Equal(Locked, Menu.buttons[3].suffix);
        }
        finally
        {
            GameplayModifiers.ChallengeProgressData.Clear();
            GameplayModifiers.AllChallenges.ForEach(c => c.HighestFinishedLevelName = null);
        }
    }

    [Fact]
    public void AModSwitchedOnStaysOnAfterARestartAndDeactivateSwitchesAllOff()
    {
        StartMenu(("storyFinished", true));
        Open("MODS");
        SHGUIcommanderbutton mod = Mod("KillingThrows");
        Enter();
        Assert.True(mod.Active);
        Assert.True(GameplayModifiers.Instance.KillingThrows);

        Run.Start("PCFirst", newUser: false);
        Run.Seconds(1f);
        Assert.True(GameplayModifiers.Instance.KillingThrows);
        Open("MODS");
        Assert.True(Mod("KillingThrows").Active);

        Item("deactivate");
        Enter();
        Assert.False(Mod("KillingThrows").Active);
        Assert.False((bool)SaveManager.Instance.GetValue("KillingThrows"));
    }

    [Theory]
    [InlineData(false, 0, "KillingThrows", false)]
    [InlineData(true, 0, "KillingThrows", true)]
    [InlineData(true, 99, "FasterMovement", false)]
    [InlineData(true, 100, "FasterMovement", true)]
    public void AModUnlocksWithTheFinishedStoryAndItsTotalKills(bool storyFinished, int kills, string boolName, bool switches)
    {
        StartMenu(("storyFinished", storyFinished), ("totalKills", kills));
        Open("MODS");
        SHGUIcommanderbutton mod = Mod(boolName);
        Enter();
        Assert.Equal(switches, mod.Active);
    }

    [Theory]
    [InlineData("SETTINGS", "softReset", "APPSoftReset")]
    [InlineData("SETTINGS", "unlockAll", "APPUnlockEverything")]
    [InlineData("SETTINGS", "Audio", "AppAudioSettings")]
    [InlineData("FILES", "systemlog", "APPSystemLog")]
    [InlineData("FILES", "art", "SHGUIappbase")]
    [InlineData("FILES", "vid", "SHGUIappbase")]
    [InlineData("FILES", "wir", "SHGUIappbase")]
    public void AnItemOpensItsApp(string folder, string item, string app)
    {
        StartMenu();
        Open(folder, item);
        Assert.Equal(app, Run.Top.GetType().Name);
    }

    [Fact]
    public void RebootForgetsTheStoryAndRunsTheFirstLaunch()
    {
        StartMenu(("highestfinishedLevel", "BeltatixDarkAlley_P"));
        Open("SETTINGS", "reboot");
        Run.Seconds(1f);
        Assert.Equal("FirstLaunch", Application.loadedLevelName);
        Assert.Null(SaveManager.Instance.GetValue("highestfinishedLevel"));
    }

    [Fact]
    public void SuperhotExeLaunchesTheLevelAfterTheHighestFinished()
    {
        StartMenu(("highestfinishedLevel", "BeltatixAddictIntro_P"));
        Open("superhot.exe");
        Run.Seconds(2f);
        Assert.Equal("EveryoneGetsSomethingDifferent", Application.loadedLevelName);
    }

    [Fact]
    public void WebLuaAndUserLevelItemsOpenTheirUrlScriptAndScene()
    {
        StartMenu();
        Open("FILES");
        string id = Assets.Scripts.Utilities.Replays.KillstagramIdManager.Instance.GetCachedKillstagramId();
        Assert.Equal("https://example.com/killstagram/" + id, Select(b => b.Url != null).Url);
        Open("example.lua");
        Assert.Equal("example.lua", UnityEngine.Object.FindObjectOfType<LuaManager>().LuaFileToLoad);

        Open("userlevel");
        Run.Seconds(1f);
        Assert.Equal("SHRL_Dojo", Application.loadedLevelName);
    }

    [Fact]
    public void TogglesSwitchTheirSetting()
    {
        StartMenu();
        Open("SETTINGS");
        bool hidden = MainDebug.hideUI;
        Item("hideUI");
        Enter();
        Assert.Equal(!hidden, MainDebug.hideUI);
        Assert.Contains("Hide UI: " + (hidden ? "OFF" : "ON"), Run.Screen);
        Enter();
        Assert.Equal(hidden, MainDebug.hideUI);

        SHGUIcommanderbutton attract = Item("attractMode");
        Enter();
        Assert.True(attract.Active);
        Assert.True((bool)SaveManager.Instance.GetValue("attractBlackBg"));
    }
}
