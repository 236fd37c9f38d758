// Stand-in for the engine's audio (AudioSource, AudioClip, UnityEngine.Audio mixers): they hold their values and play nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time;
        public int priority = 128;
        public bool ignoreListenerPause;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = clip != null;
            time = 0f;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> _floats = new System.Collections.Generic.Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
