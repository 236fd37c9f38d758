// Stand-in for UnityEngine.GameObject: components, tags, layers, activation (Awake/OnEnable/OnDisable in the engine's order),
// messages and the scene queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal string scene = EngineLoop.buildingScene ?? SceneManager.GetActiveScene().name;
        private bool _activeSelf = true;
        private Transform _transform;

        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            EngineLoop.Objects.Add(this);
            foreach (Type t in componentTypes)
                AddComponent(t);
        }

        // An object that is an asset (a prefab), not part of any scene: only copies of it are.
        internal static GameObject Asset(string name)
        {
            var asset = new GameObject(name);
            EngineLoop.Objects.Remove(asset);
            return asset;
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
            internal set { _activeSelf = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf)
                        return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive && !activeInHierarchy)
                Deactivate();
            else if (!wasActive && activeInHierarchy)
                Activate();
        }

        internal void Activate()
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToArray())
                (c as Behaviour)?.Wake();
            foreach (Transform child in _transform.children.ToArray())
                child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Component c in components.ToArray())
            {
                (c as Behaviour)?.Disabled();
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (Transform child in _transform.children.ToArray())
                if (child.gameObject._activeSelf)
                    child.gameObject.Deactivate();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return ReplaceTransform(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                (c as Behaviour)?.Wake();
            return c;
        }

        // A UI object's RectTransform takes the place of its Transform, with its position and place in the hierarchy.
        private Component ReplaceTransform(Type transformType)
        {
            var replacement = (Transform)Activator.CreateInstance(transformType, true);
            replacement.gameObject = this;
            replacement.localPosition = _transform.localPosition;
            replacement.localRotation = _transform.localRotation;
            replacement.localScale = _transform.localScale;
            Transform parent = _transform.parent;
            foreach (Transform child in _transform.children.ToArray())
                child.SetParent(replacement, false);
            _transform.SetParent(null, false);
            components[components.IndexOf(_transform)] = replacement;
            _transform = replacement;
            replacement.SetParent(parent, false);
            return replacement;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren<Component>().FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            CollectInChildren(result, includeInactive);
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in _transform.children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    received |= mb.CallMessage(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                GameObject root = EngineLoop.Objects.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy);
                Transform found = root?.transform.Find(parts[1]);
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return EngineLoop.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere)
                go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule)
                go.AddComponent<CapsuleCollider>();
            else
                go.AddComponent<BoxCollider>();
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (Transform child in _transform.children.ToArray())
                child.gameObject.DestroyNow();
            if (activeInHierarchy)
                Deactivate();
            foreach (Component c in components.ToArray())
                if (!ReferenceEquals(c, _transform))
                    c.DestroyNow();
            _transform.SetParent(null, false);
            _transform.destroyed = true;
            base.DestroyNow();
            EngineLoop.Objects.Remove(this);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }
}
