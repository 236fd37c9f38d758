// Stand-in for UnityEngine.Application: the program's own folders, the loaded level and Quit (which the host obeys).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static readonly string dataPath = Folder("Data");
        public static readonly string persistentDataPath = Folder("UserData");
        public static readonly string streamingAssetsPath = Folder(Path.Combine("Data", "StreamingAssets"));
        public static readonly string unityVersion = "stand-in";

        private static string Folder(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string loadedLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public static int loadedLevel
        {
            get { return SceneManager.GetActiveScene().buildIndex; }
        }

        public static void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(EngineLoop.BuildScenes[index]);
        }

        public static void Quit()
        {
            EngineLoop.quitRequested = true;
        }

        // No browser here: the address is only written to the log.
        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
        }

        public static void CancelQuit()
        {
            EngineLoop.quitRequested = false;
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10
    }
}
