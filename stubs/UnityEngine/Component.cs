// Stand-in for UnityEngine.Component and Behaviour: the owner object and its shortcuts, enabled with OnEnable/OnDisable.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, System.Collections.Generic.List<T> result)
        {
            _gameObject.GetComponentsInChildren(includeInactive, result);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _gameObject.SendMessage(methodName, value, options);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (this is Transform)
            {
                _gameObject.DestroyNow();
                return;
            }
            (this as Behaviour)?.Disabled();
            (this as MonoBehaviour)?.StopAllCoroutines();
            if (this is Behaviour b && b.awoken)
                (this as MonoBehaviour)?.CallMessage("OnDestroy", null);
            _gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (value && gameObject.activeInHierarchy)
                    Wake();
                else if (!value)
                    Disabled();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        internal void Wake()
        {
            if (destroyed)
                return;
            if (!awoken)
            {
                awoken = true;
                (this as MonoBehaviour)?.CallMessage("Awake", null);
            }
            if (_enabled && !onEnableCalled && !destroyed)
            {
                onEnableCalled = true;
                (this as MonoBehaviour)?.CallMessage("OnEnable", null);
            }
        }

        internal void Disabled()
        {
            if (!onEnableCalled)
                return;
            onEnableCalled = false;
            (this as MonoBehaviour)?.CallMessage("OnDisable", null);
        }
    }
}
