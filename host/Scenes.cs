// The engine's part of a scene: builds the objects a scene of that name would hold, from the game's own classes.
using System;
using System.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;
using Utilities.CameraEffects;

public static class Scenes
{
    private static readonly Type[] _gameTypes = typeof(SHGUI).Assembly.GetTypes();

    public static void Build(string sceneName)
    {
        BuildSystems();
        new GameObject("LevelSetup").AddComponent<LevelSetup>();
        if (sceneName == "PCFirst")
        {
            new GameObject("piOsMenuLauncher").AddComponent<piOsMenuLauncher>();
            return;
        }
        Type script = _gameTypes.FirstOrDefault(t => t.Name == sceneName && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
        if (script != null)
        {
            new GameObject(sceneName).AddComponent(script);
            return;
        }
        Debug.LogWarning("Scene " + sceneName + " holds nothing here.");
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
        systems.AddComponent<TextManager>();
        systems.AddComponent<GameplayModifiers>();
        systems.AddComponent<GlobalShaderValueControl>();
        systems.AddComponent<TutorialManager>();
        systems.AddComponent<SHGUI>();
    }
}
