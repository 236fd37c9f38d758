// Stand-in for UnityEngine.Resources and TextAsset: text files under src/Resources (copied to the output) load as TextAsset;
// missing art loads as a blank placeholder of the asked type (a missing prefab: an empty object outside the scene).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string _root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(_root, path);
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir).Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).ToArray()
                : new T[0];
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(_root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (file != null && typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                asset.name = Path.GetFileName(path);
                return asset;
            }
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
                return GameObject.Asset(Path.GetFileName(path));
            if (systemTypeInstance.IsAbstract)
                return null;
            var placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
    }

    public class TextAsset : Object
    {
        public readonly byte[] bytes;

        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
