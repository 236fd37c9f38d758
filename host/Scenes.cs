// The engine's part of a scene: builds the objects a scene of that name would hold, from the game's own classes.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    private static readonly Type[] _gameTypes = System.Reflection.Assembly.Load("Game").GetTypes();

    public static void Build(string sceneName)
    {
        Type script = _gameTypes.FirstOrDefault(t => t.Name == sceneName && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
        if (script != null)
        {
            new GameObject(sceneName).AddComponent(script);
            return;
        }
        Debug.LogWarning("Scene " + sceneName + " holds nothing here.");
    }
}
