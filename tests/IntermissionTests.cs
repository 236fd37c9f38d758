using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntermissionTests
{
    // Runs frames until the condition holds; false when it does not within the time.
    private static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds; t += Run.Frame)
        {
            if (condition())
                return true;
            EngineLoop.Frame(Run.Frame);
        }
        return condition();
    }

    private static void Key(char c)
    {
        Run.Press(c == '\r' ? KeyCode.Return : KeyCode.A + (c - 'a'), c);
    }

    [Theory]
    [InlineData("EveryoneGetsSomethingDifferent")]
    [InlineData("AreWeSupposedToGoOn")]
    [InlineData("WhyAmIPlayingThis")]
    [InlineData("JustStop")]
    [InlineData("WeHaveToGoBack")]
    [InlineData("WrongPlace")]
    [InlineData("HotswitchReady")]
    [InlineData("LetsGo")]
    [InlineData("NotEvenMad")]
    [InlineData("OneOfUsStub")]
    [InlineData("BrainCopyingStub")]
    [InlineData("FinalExam")]
    [InlineData("ASCIIMusicVideo")]
    [InlineData("Gold_Teaser_Trailer")]
    public void ChatIntermissionGoesFromTheMessageThroughTheChatAndTheMenuExploitToTheTunnels(string scene)
    {
        Run.Start(scene);
        Assert.True(Until(() => Run.Top is APPmessage, 2f));
        Run.Seconds(1f);
        Key('\r');
        Assert.True(Until(() => Run.Top is APPscrollconsole, 2f));
        Assert.True(Until(() => Run.Top is SHGUIcommanderview, 120f));
        Run.Seconds(4f);
        Key('\r');
        Assert.True(Until(() => Run.Top is APPmorph, 1f));
        Assert.True(Until(() => Application.loadedLevelName == "INTERtunnelsInLong", 10f));
    }

    [Fact]
    public void DismissingTheMessageSkipsTheChatAndSavesTheIntermissionAsTheStoryEntryReached()
    {
        Run.Start("WhyAmIPlayingThis");
        LevelInfo level = LevelSetup.CurrentLevelInfo;
        Assert.True(level.IsIntermission);
        Run.Seconds(1f);
        Run.Press(KeyCode.Escape);
        Run.Seconds(1f);

        Assert.IsType<SHGUIcommanderview>(Run.Top);
        Assert.DoesNotContain(SHGUI.Instance.viewQueue, v => v is APPscrollconsole && ((APPscrollconsole)v).GetPendingMessagesCount() > 0);
        Assert.Same(level, SaveManager.Instance.GetValue("lastPlayedLevel"));
        Assert.Equal("WhyAmIPlayingThis", SaveManager.Instance.GetValue("highestfinishedLevel"));
    }

    [Fact]
    public void IntermissionMenuShowsTheFoldersOfTheSavedTags()
    {
        Run.Start("MenuNC");
        SaveManager.Instance.AddUnlockedFolderTag(1337);
        Run.Start("EveryoneGetsSomethingDifferent", newUser: false);
        Run.Seconds(0.5f);
        var menu = (SHGUIcommanderview)SHGUI.Instance.views[0];
        Assert.Contains(menu.buttons, b => b.ButtonText.StartsWith("EXTRAS"));
    }

    [Theory]
    [InlineData("MenuAfterBallroom", "Beltatix_dog_ballroom_Christmas")]
    [InlineData("MenuAfterCorridor", "CageFight")]
    [InlineData("MenuAfterTraitor", "Beltatix_dog_ballroom_P")]
    public void ErrorIntermissionGoesFromTheMenuExploitThroughTheShortTunnelsToTheLevelAfterIt(string scene, string next)
    {
        Run.Start(scene);
        Assert.True(Until(() => Run.Top is APPErrorMessage, 2f));
        Run.Seconds(1f);
        Key('\r');
        Assert.True(Until(() => Run.Top is SHGUIcommanderview, 2f));
        Key('\r');
        Assert.True(Until(() => Application.loadedLevelName == "INTERtunnelsIn", 10f));
        Assert.True(Until(() => Application.loadedLevelName == next, 10f));
    }

    [Fact]
    public void AWonLevelHandsOnToTheIntermissionAfterItWhichComesOnScreen()
    {
        Run.Start("BeltatixDonutAlley");
        Run.Seconds(1f);
        LevelFlowControl.Instance.LoadNextLevel();
        Assert.True(Until(() => Application.loadedLevelName == "JustStop", 2f));
        Assert.True(Until(() => Run.Top is APPmessage, 2f));
    }

    [Theory]
    [InlineData("HolyGrail")]
    [InlineData("TopFloor")]
    [InlineData("WeAreBack")]
    [InlineData("WhatAreYouDoing")]
    public void ChatOnlyIntermissionEndsWithTheChat(string scene)
    {
        Run.Start(scene);
        Assert.True(Until(() => Run.Top is APPmessage, 2f));
        Run.Seconds(1f);
        Key('\r');
        Assert.True(Until(() => Run.Top is APPscrollconsole, 2f));
        Assert.True(Until(() => SHGUI.Instance.views.Count == 0, 120f));
        Assert.Empty(SHGUI.Instance.viewQueue);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Theory]
    [InlineData("WhatNow", "Incoming Message")]
    [InlineData("ExampleTalking", "example intro text")]
    public void TimedMessageShowsItsTextThenTheChatHandsOnToTheNextLevel(string scene, string text)
    {
        Run.Start(scene);
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Assert.True(Until(() => Run.Screen.Contains(text), 2f));

        Assert.True(Until(() => Run.Top is APPscrollconsole, 10f));
        Assert.True(Until(() =>
        {
            Key('a');
            return Application.loadedLevelName == next;
        }, 200f));
    }

    [Fact]
    public void RestrictedMessageRefusesEscAndTheChatAnswersAKeyWithASkipLine()
    {
        Run.Start("JustStop");
        Run.Seconds(1f);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.IsType<APPmessage>(Run.Top);
        Assert.Matches("WE-SHOULD-TALK|UNACCEPTABLE|REPLY", Run.Screen);

        Run.Seconds(1f);
        Key('\r');
        Assert.True(Until(() => Run.Top is APPscrollconsole, 2f));
        Key('a');
        Run.Seconds(0.5f);
        Assert.Matches("HEAR_ME|IT_S_FOR_YOUR_OWN_GOOD|DON_T_PANIC", Run.Screen);
    }

    [Fact]
    public void NewMessageIsWrittenByTypingThenSentIntoTheChat()
    {
        Run.Start("ReturnThroughCipherSpace");
        Assert.True(Until(() => Run.Top is APPnewmessage, 5f));
        Run.Seconds(0.5f);
        Assert.DoesNotContain("ReturnThrough", Run.Screen);
        for (int i = 0; i < 8; i++)
            Key('a');
        Assert.Contains("ReturnThroughCipherSpace", Run.Screen);
        Assert.DoesNotContain("SOMEHOW", Run.Screen);

        Assert.True(Until(() =>
        {
            Key('a');
            return Run.Top is APPscrollconsole;
        }, 10f));
        Run.Seconds(0.5f);
        Assert.Contains("ReturnThroughCipherSpace.01.SOMEHOW", Run.Screen);
        Assert.True(Until(() => SHGUI.Instance.views.Count == 0, 120f));
    }

    [Fact]
    public void HeadOkChatCannotBeLeftAndEndsInAFloodThatQuitsTheProgram()
    {
        Run.Start("YourHeadOk");
        Run.Seconds(1f);
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.5f);
        Assert.Matches("LET_S_TALK|NO_ESCAPING|STAY_HERE", Run.Screen);

        Assert.True(Until(() => Run.Top is APPrestrict, 120f));
        Assert.True(Until(() => Run.Top is SHGUIcommanderview, 10f));
        Key('\r');
        Assert.True(Until(() => Run.Top is APPpopupflood, 5f));
        Run.Press(KeyCode.Escape);
        Run.Seconds(1f);
        Assert.IsType<APPpopupflood>(Run.Top);
        Assert.Contains("YourHeadOk.11.REMEMBER_WE_ARE_WATCHING", Run.Screen);
        Assert.False(EngineLoop.QuitRequested);
        Assert.True(Until(() => EngineLoop.QuitRequested, 20f));
        Assert.Equal(true, SaveManager.Instance.GetValue("displayBetaEnding"));
    }

    [Theory]
    [InlineData("ChallengePrize", "ChallengePrize.02.CONGRATULATIONS")]
    [InlineData("BetaEnding", "And yet")]
    public void PrompterTextIsFollowedByTheMenu(string scene, string text)
    {
        Run.Start(scene);
        Assert.True(Until(() => Run.Screen.Contains(text), 10f));
        Assert.IsType<APPprompterlines>(Run.Top);
        Assert.True(Until(() => Run.Top is SHGUIcommanderview, 120f));
    }

    [Fact]
    public void SecretAppTesterOpensTheNamedAppThenTheNextLevel()
    {
        Run.Start("MenuNC");
        new GameObject("SecretAppTester").AddComponent<SecretAppTester>().appName = "APPrestrict";
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(0.5f);
        Assert.IsType<APPrestrict>(Run.Top);
        Assert.True(Until(() => Application.loadedLevelName == next, 10f));
    }

    [Fact]
    public void LastStopPopupClosesOnAKey()
    {
        Run.Start("Tower00");
        Run.Seconds(1f);
        Assert.Contains("LAST STOP", Run.Screen);
        Key('a');
        Run.Seconds(1f);
        Assert.Empty(SHGUI.Instance.views);
    }

    [Fact]
    public void ClearingTheServerPlaysTheTunnelsAndClosesThemWhenDone()
    {
        Run.Start("ClearingTheServer");
        Run.Seconds(1f);
        Assert.IsType<APPplayrecordedtext>(Run.Top);
        Assert.True(Until(() => SHGUI.Instance.views.Count == 0, 10f));
    }

    [Theory]
    [InlineData('y', true)]
    [InlineData('n', false)]
    public void SpoilersChoiceTakesItsBranchThenTheNextLevel(char answer, bool spoilers)
    {
        Run.Start("Spoilers");
        Run.Seconds(0.1f);
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Assert.True(Until(() => Run.Screen.Contains("Spoilers.08.DO_YOU_WANT_MORE_MOTIVATION"), 20f));
        Run.Seconds(1f);
        Key(answer);

        var timeline = (SHGUIanimationtimeline)SHGUI.Instance.views[0];
        bool dontCareShown = false;
        Assert.True(Until(() =>
        {
            dontCareShown |= Run.Screen.Contains("Spoilers.18.I_DON_T_THINK_YOU_CARE_TO_KNOW");
            return timeline.GetPhaseByName("finalTest").started;
        }, 30f));
        Assert.Equal(spoilers, dontCareShown);
        Assert.True(Until(() => Application.loadedLevelName == next, 10f));
    }

    [Fact]
    public void GoalScreenShowsTheGoalThenLaunchesTheNextLevel()
    {
        Run.Start("YourGoal");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(2f);
        Assert.Contains("APPthisisyourgoal.01.THIS_IS_YOUR_GOAL", Run.Screen);
        Assert.True(Until(() => Application.loadedLevelName == next, 10f));
    }

    [Fact]
    public void InteractiveChatWindowTakesOneKeyToShowItsTextAndAnotherToClose()
    {
        Run.Start("MenuNC");
        var window = new SHGUIguruchatwindow();
        window.SetInteractive();
        window.SetContent("A LONG LINE THAT TAKES A WHILE TO TYPE OUT");
        var chat = new SHGUIchatpositioner(SHGUIchatposition.Center) { x = 32, y = 12 };
        chat.AddChat(window);
        SHGUI.Instance.AddViewOnTop(chat);
        Run.Seconds(0.3f);

        Key('a');
        Run.Seconds(0.1f);
        Assert.Contains("A LONG LINE THAT TAKES A WHILE TO TYPE OUT", Run.Screen);
        Assert.False(window.finished);
        Key('a');
        Assert.True(window.finished);
    }

    // The old menu as the host builds its scene: the intro screen, and right of it the level screen, where a new
    // user has only the first level unlocked.
    private static MainMenu StartOldMenu()
    {
        Run.Start("MenuNC");
        Run.Seconds(0.1f);
        return MainMenu.Instance;
    }

    [Fact]
    public void OldMenuArrowsMoveBetweenItsScreens()
    {
        MainMenu menu = StartOldMenu();
        Run.Press(KeyCode.RightArrow);
        Assert.Same(menu.Screens[1], menu.ActiveScreen);
        Assert.Equal(-800f, menu.destX);
        Run.Seconds(0.1f);
        Assert.True(menu.LeftArrow.activeSelf);
        Assert.False(menu.RightArrow.activeSelf);

        Run.Press(KeyCode.LeftArrow);
        Assert.Same(menu.Screens[0], menu.ActiveScreen);
        Assert.Equal(0f, menu.destX);
    }

    [Theory]
    [InlineData(KeyCode.Return, "BeltatixAddictIntro_P")]
    [InlineData(KeyCode.Escape, "MenuNC")]
    public void OldMenuIntroEnterLoadsTheLastUnlockedLevelAndEscLeavesToMenuNC(KeyCode key, string scene)
    {
        StartOldMenu();
        Run.Press(key);
        Run.Seconds(0.5f);
        Assert.Equal(scene, Application.loadedLevelName);
        CrossLevelData data = UnityEngine.Object.FindObjectOfType<CrossLevelData>();
        Assert.Equal(key == KeyCode.Escape, data != null && data.ExitedFromIntro && data.PrevoiusLevel == "BeltatixAddictIntro_P");
    }

    [Fact]
    public void OldMenuLevelButtonLoadsItsLevelOnlyFromTheActiveScreen()
    {
        MainMenu menu = StartOldMenu();
        LevelButtonHandler button = menu.Screens[1].ButtonsList[0].GetComponent<LevelButtonHandler>();
        button.OnLevelButtonClicked();
        Run.Seconds(0.5f);
        Assert.Equal("MenuNC", Application.loadedLevelName);

        Run.Press(KeyCode.RightArrow);
        button.OnLevelButtonClicked();
        Run.Seconds(0.5f);
        Assert.Equal("BeltatixAddictIntro_P", Application.loadedLevelName);
    }

    // The engine's level indices follow GameData's scenes: the index after a level's is the next level's scene.
    [Fact]
    public void IntermissionScreenStopsThePlayerAndLoadsTheNextSceneOnAClick()
    {
        Run.Start("BeltatixDarkAlley_P");
        PlayerController controller = UnityEngine.Object.FindObjectOfType<PlayerController>();
        new GameObject("IntermissionScreen").AddComponent<IntermissionScreen>();
        Run.Seconds(0.1f);
        Assert.False(controller.enabled);
        Key('\r');
        Run.Seconds(0.1f);
        int next = LevelSetup.Levels.FindIndex(l => l.SceneFileName == "BeltatixDarkAlley_P") + 1;
        Assert.Equal(LevelSetup.Levels[next].SceneFileName, Application.loadedLevelName);
    }

    [Fact]
    public void FinalScreenPutsItsSubtitleBelowTheMiddle()
    {
        Run.Start("FinalScreen");
        Run.Seconds(0.1f);
        Assert.Equal(new Vector3(0f, -0.41f, 0f), TextManager.THIS.Subtitle1.transform.position);
    }
}
