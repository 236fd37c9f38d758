// Stand-in for UnityEngine.SceneManagement: scenes are loaded at the end of the frame and built by the host (EngineLoop.SceneBuilder).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }

        public bool isLoaded
        {
            get { return _name != null && SceneManager.loaded.Contains(_name); }
        }

        public int buildIndex
        {
            get { return EngineLoop.BuildScenes.IndexOf(_name); }
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        internal static readonly HashSet<string> loaded = new HashSet<string>();
        internal static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            active = scene;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(name);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                EngineLoop.pendingScene = sceneName;
            else
                EngineLoop.pendingAdditive.Add(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            EngineLoop.pendingOperation = new AsyncOperation();
            return EngineLoop.pendingOperation;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.scene = scene.name;
        }

        public static bool UnloadScene(string sceneName)
        {
            if (!loaded.Remove(sceneName))
                return false;
            foreach (GameObject go in EngineLoop.Objects.ToArray())
                if (go.transform.parent == null && go.scene == sceneName)
                    go.DestroyNow();
            return true;
        }

        internal static void Loaded(string name, LoadSceneMode mode)
        {
            loaded.Add(name);
            sceneLoaded?.Invoke(new Scene(name), mode);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone;
        public bool allowSceneActivation = true;

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}
