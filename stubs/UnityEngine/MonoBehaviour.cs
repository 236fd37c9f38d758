// Stand-in for UnityEngine.MonoBehaviour: engine messages found by name through reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<EngineLoop.Invocation> invocations = new List<EngineLoop.Invocation>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
            }
            _messages[(type, name)] = found;
            return found;
        }

        internal bool HasMessage(string name)
        {
            return FindMessage(GetType(), name) != null;
        }

        internal bool CallMessage(string name, object arg)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m == null)
                return false;
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine)
                StartCoroutine(routine);
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine, this);
            coroutines.Add(c);
            c.Step(EngineLoop.Phase.Update);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)FindMessage(GetType(), methodName).Invoke(this, null));
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)FindMessage(GetType(), methodName).Invoke(this, new[] { value }));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
                c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invocations.Add(new EngineLoop.Invocation { method = methodName, time = Time.time + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new EngineLoop.Invocation { method = methodName, time = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            invocations.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invocations.RemoveAll(i => i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal bool done;
        private object _waitingFor;
        private float _resumeAt;
        private int _yieldFrame = -1;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
        }

        // Runs the routine on until its next wait when that wait is over in this phase of the frame.
        internal void Step(EngineLoop.Phase phase)
        {
            if (done || !Ready(phase))
                return;
            _waitingFor = null;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            _waitingFor = routine.Current;
            _yieldFrame = Time.frameCount;
            if (_waitingFor is WaitForSeconds wait)
                _resumeAt = Time.time + wait.seconds;
            else if (_waitingFor is IEnumerator nested && !(nested is CustomYieldInstruction))
                _waitingFor = owner.StartCoroutine(nested);
        }

        private bool Ready(EngineLoop.Phase phase)
        {
            if (_yieldFrame == Time.frameCount && phase != EngineLoop.Phase.EndOfFrame)
                return false;
            switch (_waitingFor)
            {
                case null:
                    return phase == EngineLoop.Phase.Update;
                case WaitForSeconds _:
                    return phase == EngineLoop.Phase.Update && Time.time >= _resumeAt;
                case WaitForEndOfFrame _:
                    return phase == EngineLoop.Phase.EndOfFrame;
                case Coroutine other:
                    return phase == EngineLoop.Phase.Update && other.done;
                case CustomYieldInstruction custom:
                    return phase == EngineLoop.Phase.Update && !custom.keepWaiting;
                case AsyncOperation op:
                    return phase == EngineLoop.Phase.Update && op.isDone;
                default:
                    return phase == EngineLoop.Phase.Update;
            }
        }
    }
}
