// The engine's part of a scene: builds the objects a scene of that name would hold, from the game's own classes.
using System;
using System.Linq;
using System.Xml.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;
using Utilities.CameraEffects;

public static class Scenes
{
    private static readonly Type[] _gameTypes = typeof(SHGUI).Assembly.GetTypes();

    private static readonly XDocument _gameData = XDocument.Parse(Resources.Load<TextAsset>("GameData").text);

    // The engine's build list (level indices): the scenes GameData names, in its order.
    static Scenes()
    {
        EngineLoop.BuildScenes.AddRange(_gameData.Descendants("Level").Select(l => (string)l.Attribute("scene")).Distinct());
    }

    public static void Build(string sceneName)
    {
        string launched = LevelSetup.CurrentLevelInfo?.SceneFileName;
        BuildSystems();
        bool isLevel = BuildLevel(sceneName);
        new GameObject("LevelSetup").AddComponent<LevelSetup>();
        if (isLevel)
            return;
        if (sceneName == "PCFirst" || sceneName == "SHMenu")
        {
            new GameObject("piOsMenuLauncher").AddComponent<piOsMenuLauncher>();
            return;
        }
        if (sceneName == "MenuNC")
        {
            BuildOldMenu();
            return;
        }
        if (sceneName == "Lua")
        {
            new GameObject("LuaManager").AddComponent<LuaManager>().LuaFileToLoad = "example.lua";
            return;
        }
        // A scene named after a terminal app opens that app, as the menu does.
        if (_gameTypes.Any(t => t.Name == sceneName && typeof(SHGUIview).IsAssignableFrom(t)))
        {
            SHGUI.Instance.LaunchAppByName(sceneName);
            return;
        }
        // The hacker room keeps its flow controls, switched off, under LevelFlowControls; an Origins script switches
        // its own on.
        if (sceneName.StartsWith("Origins"))
        {
            var flowControls = new GameObject("LevelFlowControls");
            for (int i = 1; i <= 3; i++)
            {
                var flowControl = new GameObject("LevelFlowControlOrigins_" + i);
                flowControl.transform.SetParent(flowControls.transform, false);
                flowControl.SetActive(false);
            }
        }
        // A segway stub scene (the story's end launches "_SEGWAYSTUBCredits") holds the script after its prefix.
        string scriptName = sceneName.StartsWith("_SEGWAYSTUB") ? sceneName.Substring("_SEGWAYSTUB".Length) : sceneName;
        Type script = _gameTypes.FirstOrDefault(t => t.Name == scriptName && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
        if (script != null)
        {
            new GameObject(sceneName).AddComponent(script);
            return;
        }
        // A tunnel intermission holds no tunnel recording here: it hands straight on to the level it was launched
        // for (leaving an intermission level, to the next one; from outside the story, to the new game's level; to the
        // menu, to the menu).
        LevelInfo level = LevelSetup.CurrentLevelInfo;
        if (sceneName.StartsWith("INTER") && level != null)
        {
            if (launched == "SHMenu")
                level = LevelSetup.GetLevelInfoBySceneFileName(launched);
            else if (level.ID < 0)
                level = LevelSetup.GetNewLevelInfo();
            else if (level.IsIntermission && UnityEngine.Object.FindObjectOfType<CrossLevelData>()?.PrevoiusLevel == level.SceneFileName)
                level = LevelSetup.GetNextLevelInfo();
            SHGUI.Instance.AddViewOnTop(new APPlaunchlevel(level, "INTERnone"));
            return;
        }
        Debug.LogWarning("Scene " + sceneName + " holds nothing here.");
    }

    // A story or endless level of GameData holds the player and the object tagged "FlowControl" with one child per
    // flow control the data names for that scene ("LevelFlowControl" when it names none), each with LevelFlowControl
    // and the level's timeline: <scene>FlowControl (the scene's name as a class name: "LevelTest#77 HackerRoom" ->
    // LevelTest77_HackerRoom), or <scene>FlowControlVariant<name> for a named flow control
    // ("LevelFlowControlLevel1" -> Variant1 or Variant_1). Named ones are built off; LevelSetup switches one on.
    private static bool BuildLevel(string sceneName)
    {
        string[] flowNames = _gameData.Descendants("Level").Where(l => (string)l.Attribute("scene") == sceneName)
            .Select(l => (string)l.Attribute("flowControl") ?? "LevelFlowControl").Distinct().ToArray();
        // A VR level scene (its name holds "VR"; GameData lists none) runs its own timeline with the VR player.
        bool vr = flowNames.Length == 0 && (sceneName.Contains("VR") || _vrScenesNamedOtherwise.Contains(sceneName));
        if (vr)
            flowNames = new[] { "LevelFlowControl" };
        Type[] timelines = flowNames.Select(flowName => TimelineOf(sceneName, flowName)).ToArray();
        bool arena = EndlessArena.IsArena(_gameData, sceneName);
        if (timelines.All(t => t == null) && !arena)
            return false;
        if (vr)
        {
            VrRig.Build();
        }
        else
        {
            // A cyberspace level's intro waits for an empty terminal: its player has no hotswitch overlay there.
            PlayerRig.Build(default(Vector3), !CyberspaceRig.IsCyberspace(sceneName));
            ReplayRig.Build();
        }
        if (BriraroAiManager.CURRENT == null)
            new GameObject("BriraroAiManager").AddComponent<BriraroAiManager>();
        new GameObject("AIEnvironment").AddComponent<AIEnvironment>();
        new GameObject("Pause").AddComponent<Pause>();
        new GameObject("CommentaryManager").AddComponent<CommentaryManager>();
        if (arena)
            EndlessArena.Build();
        var container = new GameObject("FlowControl");
        container.tag = "FlowControl";
        for (int i = 0; i < flowNames.Length; i++)
        {
            var child = new GameObject(flowNames[i]);
            child.SetActive(false);
            child.transform.SetParent(container.transform, false);
            child.AddComponent<LevelFlowControl>();
            child.AddComponent<NodeCanvas.Framework.Blackboard>();
            if (timelines[i] != null)
                child.AddComponent(timelines[i]);
            if (sceneName == "LevelTest#77 HackerRoom") child.AddComponent<HackerFlowControl>();
            if (flowNames[i] == "LevelFlowControl" && !(arena && LevelSetup.CurrentLevelInfo?.FlowControl != null))
                child.SetActive(true);
        }
        if (CyberspaceRig.IsCyberspace(sceneName))
            CyberspaceRig.Build(container.transform);
        return true;
    }

    // The old menu: the intro screen, and right of it the level screen with a button per story level (intermissions
    // aside), unlocked up to the level a new game starts.
    private static void BuildOldMenu()
    {
        var root = new GameObject("MainMenu");
        root.SetActive(false);
        root.AddComponent<RectTransform>();
        MainMenu menu = root.AddComponent<MainMenu>();
        menu.LeftArrow = new GameObject("LeftArrow");
        menu.RightArrow = new GameObject("RightArrow");
        menu.FadeoutBlack = new GameObject("FadeoutBlack").AddComponent<UnityEngine.UI.Image>();
        menu.NavigationActive = true;
        menu.Screens.Add(new GameObject("Intro").AddComponent<IntroScreen>());
        MenuScreen levels = new GameObject("Levels").AddComponent<MenuScreen>();
        menu.Screens.Add(levels);
        int newLevel = LevelSetup.GetNewLevelInfo().ID;
        foreach (LevelInfo level in LevelSetup.Levels.Where(l => !l.IsIntermission))
        {
            var button = new GameObject(level.SceneFileName);
            button.transform.SetParent(levels.transform);
            button.AddComponent<LevelButtonHandler>().levelFilename = level.SceneFileName;
            levels.ButtonsList.Add(button.AddComponent<UnityEngine.UI.Button>());
            levels.ButtonsList.Last().interactable = level.ID <= newLevel;
        }
        root.SetActive(true);
    }

    // VR level scenes without "VR" in their name: barAlpha (its timeline counts the main VR scene's level loads).
    private static readonly string[] _vrScenesNamedOtherwise = { "barAlpha" };

    // A timeline class may also bear the scene's own name (CageFight_VR); the VR hacker room's is its demo's
    // (HackerRoomVRFlowControlDemoBackup).
    private static Type TimelineOf(string sceneName, string flowName)
    {
        sceneName = sceneName.Replace("#", "").Replace(' ', '_');
        string variant = flowName.Substring("LevelFlowControl".Length);
        string[] names = variant.Length == 0
            ? new[] { sceneName + "FlowControl", sceneName, sceneName + "FlowControlDemoBackup" }
            : new[] { sceneName + "FlowControlVariant" + variant, sceneName + "FlowControlVariant" + variant.Replace("Level", ""),
                sceneName + "FlowControlVariant_" + variant.Replace("Level", "") };
        return _gameTypes.FirstOrDefault(t => names.Contains(t.Name) && typeof(LevelTimeline).IsAssignableFrom(t));
    }

    // The systems every scene holds (the terminal, sound, camera effects, text overlay, modifiers, tutorial), kept across
    // scene loads; each scene also holds its own LevelSetup.
    private static void BuildSystems()
    {
        if (SHGUI.Instance != null)
            return;
        var systems = new GameObject("Systems");
        UnityEngine.Object.DontDestroyOnLoad(systems);
        systems.AddComponent<DelayedInvokeMarshal>();
        systems.AddComponent<AudioManager>();
        systems.AddComponent<CameraEffectsManager>();
        var textOverlay = new GameObject("_TextOverlay");
        textOverlay.transform.SetParent(systems.transform, false);
        textOverlay.AddComponent<TextManager>();
        systems.AddComponent<GameplayModifiers>();
        systems.AddComponent<GlobalShaderValueControl>();
        systems.AddComponent<TutorialManager>();
        systems.AddComponent<SHGUI>();
        systems.AddComponent<SHGame>();
    }
}
