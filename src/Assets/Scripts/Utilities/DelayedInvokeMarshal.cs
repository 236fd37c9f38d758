using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Runs queued actions on the main thread once their delay has passed, on game time or, when
    /// unscaled, on real time. Enqueue and Cancel may be called from any thread.
    /// </summary>
    public class DelayedInvokeMarshal : MonoBehaviourSingleton<DelayedInvokeMarshal>
    {
        private class DelayedAction
        {
            public int handle;
            public Action action;
            public float delay;
            public bool unscaled;
            public bool scheduled;
            public float dueTime;
        }

        private readonly object _lock = new object();
        private readonly List<DelayedAction> _actions = new List<DelayedAction>();
        private int _nextHandle = 1;

        /// <summary>
        /// Returns a handle for Cancel. The delay counts from the next Update on the main thread, in real time unless
        /// told otherwise: the hotswitch hands control back after its delay while the world stands still.
        /// </summary>
        public int Enqueue(Action action, float delay = 0f, bool unscaled = true)
        {
            lock (_lock)
            {
                int handle = _nextHandle++;
                _actions.Add(new DelayedAction { handle = handle, action = action, delay = delay, unscaled = unscaled });
                return handle;
            }
        }

        public void Cancel(int handle)
        {
            lock (_lock)
            {
                _actions.RemoveAll(a => a.handle == handle);
            }
        }

        public void CancelAll()
        {
            lock (_lock)
            {
                _actions.Clear();
            }
        }

        private void Update()
        {
            List<DelayedAction> due = new List<DelayedAction>();
            lock (_lock)
            {
                foreach (DelayedAction a in _actions)
                {
                    float now = a.unscaled ? Time.unscaledTime : Time.time;
                    if (!a.scheduled)
                    {
                        a.scheduled = true;
                        a.dueTime = now + a.delay;
                    }
                    if (now >= a.dueTime)
                        due.Add(a);
                }
            }
            foreach (DelayedAction a in due)
            {
                // An action run before this one may have cancelled it.
                lock (_lock)
                {
                    if (!_actions.Remove(a))
                        continue;
                }
                try
                {
                    a.action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
