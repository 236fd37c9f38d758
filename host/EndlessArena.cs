// The engine's part of an endless arena: the objects an endless level scene holds besides the player and its flow
// control, as the arena's scene would.
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public static class EndlessArena
{
    /// <summary>
    /// True when the scene is loaded as an endless arena: the level being launched is an endless level of that scene,
    /// or (started by name) the scene is an endless arena of GameData and no story level.
    /// </summary>
    public static bool IsArena(XDocument data, string sceneName)
    {
        LevelInfo launched = LevelSetup.CurrentLevelInfo;
        if (launched != null && launched.SceneFileName == sceneName)
            return launched.endlessInfo != null;
        bool Holds(string section) =>
            data.Descendants(section).Descendants("Level").Any(l => (string)l.Attribute("scene") == sceneName);
        return Holds("Endless") && !Holds("Story");
    }

    /// <summary>
    /// Builds the object named "EndlessControl" (LevelSetup tells an arena by it), the summary camera, the console
    /// the modifiers are typed on and the spawner of armed enemies (one a second while fewer are
    /// alive than the wave allows) whose waves EndlessWaveManager grows.
    /// </summary>
    public static void Build()
    {
        new GameObject("EndlessControl").AddComponent<EndlessControl>();
        var summaryCamera = new GameObject("SummaryCamera");
        summaryCamera.transform.position = new Vector3(0f, 3f, -4f);
        summaryCamera.AddComponent<Camera>();
        if (Prompter.CURRENT == null)
            new GameObject("Prompter").AddComponent<Prompter>();
        var spawner = new GameObject("EnemySpawner");
        spawner.SetActive(false);
        spawner.transform.position = new Vector3(0f, 0f, 12f);
        spawner.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // The waves are counted before the spawner brings anyone in, so a kill is seen before a newcomer hides it.
        spawner.AddComponent<EndlessWaveManager>();
        BriraroAiSpawner enemySpawner = spawner.AddComponent<BriraroAiSpawner>();
        enemySpawner.enemyPrefab = EnemyRig.Prefab(EnemyRig.Pistol());
        enemySpawner.spawnDelay = 1f;
        spawner.SetActive(true);
    }
}
