// Stand-in for the engine's player loop and scene loading: the host calls Frame once a frame; scenes are built by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal enum Phase
        {
            Update,
            EndOfFrame
        }

        internal class Invocation
        {
            public string method;
            public float time;
            public float repeat;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(Object obj, float time)> _destroyQueue = new List<(Object, float)>();
        private static float _fixedTime;
        internal static string pendingScene;
        internal static readonly List<string> pendingAdditive = new List<string>();
        internal static AsyncOperation pendingOperation;
        internal static bool quitRequested;
        internal static string buildingScene;

        // Builds the objects a scene of the given name holds; set by the host.
        public static Action<string> SceneBuilder;

        // Scene names in build order, for the engine's level indices; set by the host.
        public static readonly List<string> BuildScenes = new List<string>();

        public static bool QuitRequested
        {
            get { return quitRequested; }
        }

        // The program's start: everything left from a former start is dropped, then the scene loads.
        public static void LoadFirstScene(string name)
        {
            foreach (GameObject go in Objects.ToArray())
                go.keptOnLoad = false;
            quitRequested = false;
            pendingScene = name;
            LoadPendingScene();
        }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            float fixedStep = Time.fixedDeltaTime;
            float frameDelta = Time.deltaTime;
            _fixedTime += frameDelta;
            while (_fixedTime >= fixedStep)
            {
                _fixedTime -= fixedStep;
                Time.deltaTime = fixedStep;
                Physics.Step(fixedStep);
                Send("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started)
                {
                    b.started = true;
                    b.CallMessage("Start", null);
                }
            }
            Send("Update");
            foreach (MonoBehaviour b in Behaviours())
            {
                RunInvocations(b);
                RunCoroutines(b, Phase.Update);
            }
            Send("LateUpdate");
            Render();
            foreach (MonoBehaviour b in Behaviours())
                RunCoroutines(b, Phase.EndOfFrame);
            DestroyDue();
            Input.EndFrame();
            if (quitRequested)
            {
                Send("OnApplicationQuit");
                if (quitRequested)
                    return;
            }
            if (pendingScene != null)
                LoadPendingScene();
            foreach (string name in pendingAdditive.ToArray())
            {
                pendingAdditive.Remove(name);
                BuildScene(name, LoadSceneMode.Additive);
            }
        }

        // The render step: each enabled camera renders (nothing is drawn here) into its target texture or the screen,
        // and the scripts on its object get OnPostRender while that target is active.
        private static void Render()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                Camera camera = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                if (camera == null || !camera.enabled)
                    continue;
                RenderTexture.active = camera.targetTexture;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.enabled && !b.destroyed && b.started)
                        b.CallMessage("OnPostRender", null);
                RenderTexture.active = null;
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.enabled && !b.destroyed && b.awoken)
                        yield return b;
            }
        }

        internal static void Send(string message, object arg = null)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started || message == "OnApplicationQuit")
                    b.CallMessage(message, arg);
        }

        private static void RunInvocations(MonoBehaviour b)
        {
            foreach (Invocation i in b.invocations.ToArray())
            {
                if (Time.time < i.time)
                    continue;
                if (i.repeat < 0f)
                    b.invocations.Remove(i);
                else
                    i.time += Math.Max(i.repeat, 0.0001f);
                b.CallMessage(i.method, null);
            }
        }

        private static void RunCoroutines(MonoBehaviour b, Phase phase)
        {
            foreach (Coroutine c in b.coroutines.ToArray())
                c.Step(phase);
            b.coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroyQueue.Add((obj, Time.time + delay));
        }

        private static void DestroyDue()
        {
            foreach (var entry in _destroyQueue.ToArray())
            {
                if (entry.time > Time.time)
                    continue;
                _destroyQueue.Remove(entry);
                entry.obj.DestroyNow();
            }
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in Objects.ToArray())
                if (go.transform.parent == null && !go.keptOnLoad)
                    go.DestroyNow();
            _destroyQueue.RemoveAll(e => e.obj == null);
            SceneManager.loaded.Clear();
            SceneManager.active = new Scene(name);
            BuildScene(name, LoadSceneMode.Single);
            if (pendingOperation != null)
            {
                pendingOperation.isDone = true;
                pendingOperation = null;
            }
        }

        private static void BuildScene(string name, LoadSceneMode mode)
        {
            buildingScene = name;
            SceneBuilder?.Invoke(name);
            buildingScene = null;
            SceneManager.Loaded(name, mode);
        }

        internal static void Quit()
        {
            quitRequested = true;
        }
    }
}
