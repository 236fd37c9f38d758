using System.Linq;
using UnityEngine;
using Xunit;

public class StoryScenesTests
{
    private static void Type(string text)
    {
        foreach (char c in text)
            Run.Press(KeyCode.None, c);
    }

    // The colour of the first character of the text on the screen.
    private static char ColorOf(string text)
    {
        string[] rows = Run.Screen.Split('\n');
        int y = System.Array.FindIndex(rows, r => r.Contains(text));
        return SHGUI.Instance.GetVisibleColor(rows[y].IndexOf(text), y);
    }

    [Fact]
    public void SpeakLabTakesOnlyThePhraseAndSendsItWithEnter()
    {
        const string phrase = "Approaching4.03.MY_MIND_IS_SOFTWARE";
        Run.Start("Approaching4");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(6f);
        Assert.Contains("Approaching4.02.YMINDISSOFWARE", Run.Screen);
        Assert.Equal('z', ColorOf(phrase));

        Type("xyz\r");
        Run.Seconds(2f);
        Assert.Equal('z', ColorOf(phrase));

        Type(phrase.ToLowerInvariant());
        Assert.Equal('w', ColorOf(phrase));
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(4f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Theory]
    [InlineData(KeyCode.Y, true)]
    [InlineData(KeyCode.N, false)]
    public void SpeakLabChoiceShowsTheSpoilersOnlyOnYes(KeyCode key, bool spoilers)
    {
        Run.Start("Approaching3");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(0.1f);
        SHGUIview timeline = SHGUI.Instance.views[0];
        APPspeaklab lab = timeline.children.OfType<APPspeaklab>().First();
        Run.Seconds(25f);
        Assert.Single(lab.children.OfType<SHGUIchoice>());

        Run.Press(key, (char)key);
        Run.Seconds(0.5f);
        Assert.Equal(spoilers, timeline.children.Any(v => !v.fadingOut && v.children.OfType<APPscrollconsole>().Any()));
        Run.Seconds(8f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void VoicesSpeakTheirLineThenTheNextLevelLoads()
    {
        Run.Start("ApproachingDog3");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(5f);
        Assert.Contains("FORGOTTEN", Run.Screen);
        Run.Seconds(8f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void SegwayShowsEachPhraseUntilAClickAndItsOverrideLoadsTheMenu()
    {
        Run.Start("SEG_THESYSTEMHASYOU");
        Run.Seconds(3f);
        Assert.Contains("CLICK", Run.Screen);

        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(0.5f);
        string[] rows = Run.Screen.Split('\n');
        int y = System.Array.FindIndex(rows, r => r.Contains("I'm cutting"));
        Assert.Contains("you off", rows[y + 1]);
        Assert.DoesNotContain("CLICK", Run.Screen);

        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(0.5f);
        Assert.Equal("MenuNC", Application.loadedLevelName);
    }

    [Fact]
    public void SegwayWithAnEndingGoesOnByItselfAndIgnoresClicksWhileItsBeatsPlay()
    {
        Run.Start("SEG_DOYOUHAVETHEPOWER");
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(0.45f);
        Assert.Contains("you", Run.Screen);
        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(1.75f);
        Assert.Contains("stop", Run.Screen);
        Run.Seconds(1.5f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Theory]
    [InlineData("Talking1", true)]
    [InlineData("Talking3", false)]
    public void TalkingSceneTypesTheDialogueAndIsSkippedOnlyWhenSkippable(string scene, bool skippable)
    {
        Run.Start(scene);
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Run.Seconds(6f);
        Assert.Contains("CLIFF: ", Run.Screen);

        Run.Press(KeyCode.Return, '\r');
        Run.Seconds(1f);
        Assert.Equal(skippable ? next : scene, Application.loadedLevelName);
        Run.Seconds(40f);
        Assert.Equal(next, Application.loadedLevelName);
    }

    [Fact]
    public void OriginsSwitchesOnOnlyItsOwnFlowControl()
    {
        Run.Start("Origins2");
        Transform flowControls = GameObject.Find("LevelFlowControls").transform;
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => flowControls.GetChild(i).gameObject.activeSelf));
    }
}
