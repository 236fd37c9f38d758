// Stand-in for the engine's animation (Animator, Animation, AnimationState, AnimationCurve): components hold their parameters and
// play nothing; a curve evaluates its keys (Hermite between keys, clamped outside).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public abstract class StateMachineBehaviour : Object
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return _parameters.TryGetValue(name, out object v) ? (float)v : 0f;
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return _parameters.TryGetValue(name, out object v) && (bool)v;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }

        // Without a controller there are no layers; with one, the base layer plus every layer given a weight.
        public int layerCount
        {
            get
            {
                if (runtimeAnimatorController == null)
                    return 0;
                int count = 1;
                foreach (int layerIndex in _layerWeights.Keys)
                    count = System.Math.Max(count, layerIndex + 1);
                return count;
            }
        }

        // The stand-in controller has no states, so it has no state machine behaviours.
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            return new T[0];
        }

        public void Play(string stateName)
        {
        }

        // Nothing plays, so every layer stays at the start of its state.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        // Back to the controller's start: the parameters set so far are dropped.
        public void Rebind()
        {
            _parameters.Clear();
        }
    }

    public enum WrapMode
    {
        Once = 1,
        ClampForever = 8
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public float normalizedTime;
        public WrapMode wrapMode;
        public float normalizedSpeed = 1f;
        public int layer;
        public bool enabled;
        public AnimationBlendMode blendMode;
        public float weight;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private string _playing;
        public AnimationClip clip;

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out AnimationState state))
                    _states[name] = state = new AnimationState();
                return state;
            }
        }

        public bool isPlaying
        {
            get { return _playing != null; }
        }

        public bool Play(string animation)
        {
            _playing = animation;
            return true;
        }

        public void Stop()
        {
            _playing = null;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public int length
        {
            get { return keys.Length; }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time)
                    continue;
                float dt = b.time - a.time;
                float t = (time - a.time) / dt;
                float t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                    + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
