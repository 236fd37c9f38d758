using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the game's sounds. Every clip played gets its own object, named "audio: " and the clip's
/// name, whose AudioSource goes out through one of the mixer groups; a finished one-shot removes
/// its object. Clips and sound prefabs are looked up by their Resources path.
/// </summary>
public class AudioManager : MonoBehaviourSingleton<AudioManager>
{
    /// <summary>
    /// Assets by Resources path, each loaded once; a missing one is a blank placeholder.
    /// </summary>
    public class AssetTable<T> where T : Object
    {
        private readonly Dictionary<string, T> assets = new Dictionary<string, T>();
        private readonly Func<string, T> load;

        public AssetTable(Func<string, T> load)
        {
            this.load = load;
        }

        public T this[string path]
        {
            get
            {
                T asset;
                if (!assets.TryGetValue(path, out asset) || asset == null)
                {
                    asset = load(path);
                    assets[path] = asset;
                }
                return asset;
            }
        }
    }

    public static readonly AssetTable<AudioClip> AudioClips = new AssetTable<AudioClip>(path => Resources.Load<AudioClip>(path));

    public static readonly AssetTable<GameObject> AudioClipsGameObjects = new AssetTable<GameObject>(LoadSoundPrefab);

    public static float LoadingSoundVolume = 0.2f;

    public AudioMixerGroup mixerMaster;
    public AudioMixerGroup mixerMusic;
    public AudioMixerGroup mixerAmbience;
    public AudioMixerGroup mixerSfxEnvironment;
    public AudioMixerGroup mixerSfxUnscaledEnvironment;
    public AudioMixerGroup mixerGunshots;
    public AudioMixerGroup mixerInterfaceSFX;
    public AudioMixerGroup mixerInterfaceLoading;
    public AudioMixerGroup mixerInterfaceVoice;
    public AudioMixerGroup mixerInterfaceAmbience;

    /// <summary>
    /// Sets one of the mixer's exposed volumes ("Master", "Music", "SFX") from a 0 to 1 level; the
    /// mixer takes decibels, -80 being silence.
    /// </summary>
    public void ChangeMixerVolume(string volumeName, float volume)
    {
        if (mixerMaster == null || mixerMaster.audioMixer == null)
        {
            return;
        }
        float decibels = volume > 0.0001f ? 20f * (float)Math.Log10(volume) : -80f;
        mixerMaster.audioMixer.SetFloat(volumeName, decibels);
    }

    /// <summary>
    /// Fades the mixer's "Submaster" channel, which the game's sounds go through, down to silence
    /// over the time (real time).
    /// </summary>
    public void AudioFadeOutSubmasterChannel(float time = 1f)
    {
        if (mixerMaster == null || mixerMaster.audioMixer == null)
        {
            return;
        }
        StartCoroutine(FadeMixerFloat(mixerMaster.audioMixer, "Submaster", -80f, time));
    }

    public void AudioFadeInSubmasterChannel(float time = 1f)
    {
        if (mixerMaster == null || mixerMaster.audioMixer == null)
        {
            return;
        }
        StartCoroutine(FadeMixerFloat(mixerMaster.audioMixer, "Submaster", 0f, time));
    }

    /// <summary>
    /// Fades the mixer's "BGFader" channel, which the level's background music goes through, down to silence
    /// over the time (real time).
    /// </summary>
    public void AudioFadeOutBGFader(float time = 1f)
    {
        if (mixerMaster == null || mixerMaster.audioMixer == null)
        {
            return;
        }
        StartCoroutine(FadeMixerFloat(mixerMaster.audioMixer, "BGFader", -80f, time));
    }

    /// <summary>
    /// Fades the "BGFader" channel back up to full volume over the time (real time).
    /// </summary>
    public void AudioFadeIntBGFader(float time = 1f)
    {
        if (mixerMaster == null || mixerMaster.audioMixer == null)
        {
            return;
        }
        StartCoroutine(FadeMixerFloat(mixerMaster.audioMixer, "BGFader", 0f, time));
    }

    /// <summary>
    /// Fades the mixer's "InterfaceBG" channel, which the terminal's background sound goes through, up to full
    /// volume over the time (real time).
    /// </summary>
    public void AudioFadeInInterfaceBG(float time = 1f)
    {
        if (mixerMaster == null || mixerMaster.audioMixer == null)
        {
            return;
        }
        StartCoroutine(FadeMixerFloat(mixerMaster.audioMixer, "InterfaceBG", 0f, time));
    }

    private static IEnumerator FadeMixerFloat(AudioMixer mixer, string name, float target, float time)
    {
        float start;
        if (!mixer.GetFloat(name, out start))
        {
            start = 0f;
        }
        for (float t = 0f; t < time; t += Time.unscaledDeltaTime)
        {
            mixer.SetFloat(name, Mathf.Lerp(start, target, t / time));
            yield return null;
        }
        mixer.SetFloat(name, target);
    }

    // A sound prefab: an inactive object with an AudioSource playing the clip of the same path.
    private static GameObject LoadSoundPrefab(string path)
    {
        GameObject prefab = new GameObject(Path.GetFileName(path));
        prefab.SetActive(false);
        DontDestroyOnLoad(prefab);
        AudioSource source = prefab.AddComponent<AudioSource>();
        source.clip = AudioClips[path];
        source.playOnAwake = false;
        return prefab;
    }

    /// <summary>
    /// A sound with no position plays where the AudioManager is. A looping sound, or one played
    /// with autodestroy off, stays until it is destroyed.
    /// </summary>
    public AudioSource PlayClip(AudioClip clip, Vector3? position = null, float volume = 1f, AudioMixerGroup mixer = null, int priority = 128, bool ignoreListenerPause = false, bool looppingFlag = false, bool spatial = true, bool autodestroy = true)
    {
        GameObject sound = new GameObject("audio: " + (clip != null ? clip.name : "none"));
        sound.transform.position = position ?? transform.position;
        AudioSource source = sound.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.outputAudioMixerGroup = mixer;
        source.priority = priority;
        source.ignoreListenerPause = ignoreListenerPause;
        source.loop = looppingFlag;
        source.spatialBlend = spatial ? 1f : 0f;
        source.Play();
        if (autodestroy && !looppingFlag)
        {
            Destroy(sound, clip != null ? clip.length : 0f);
        }
        return source;
    }

    /// <summary>
    /// A terminal sound: not placed in the world, heard through a paused listener, by default on the
    /// interface mixer.
    /// </summary>
    public AudioSource PlayTerminalClip(AudioClip clip, float volume = 1f, AudioMixerGroup mixer = null, int priority = 128, bool ignoreListenerPause = true, bool looppingFlag = false, float pitch = 1f)
    {
        AudioSource source = PlayClip(clip, null, volume, mixer ?? mixerInterfaceSFX, priority, ignoreListenerPause, looppingFlag, false, true);
        source.pitch = pitch;
        return source;
    }

    /// <summary>
    /// A looping sound not placed in the world (music, ambience); it stays until it is faded out or destroyed.
    /// </summary>
    public AudioSource PlayLoopedClip(AudioClip clip, float volume = 1f, AudioMixerGroup mixer = null)
    {
        return PlayClip(clip, null, volume, mixer, 128, true, true, false, false);
    }

    public AudioSource PlayClip(string clipName, Vector3? position = null, float volume = 1f, AudioMixerGroup mixer = null, int priority = 128, bool ignoreListenerPause = false, bool looppingFlag = false, bool spatial = true, bool autodestroy = true)
    {
        return PlayClip(AudioClips[clipName], position, volume, mixer, priority, ignoreListenerPause, looppingFlag, spatial, autodestroy);
    }

    /// <summary>
    /// Plays a copy of a sound prefab at the position, after the delay; a one-shot copy removes
    /// itself when done.
    /// </summary>
    public void PlaySound(GameObject soundPrefab, Vector3 position, float delay = 0f, int priority = 128, bool loop = false)
    {
        if (soundPrefab == null)
        {
            return;
        }
        GameObject sound = Instantiate(soundPrefab, position, Quaternion.identity);
        sound.SetActive(true);
        AudioSource source = sound.GetComponent<AudioSource>();
        if (source == null)
        {
            return;
        }
        source.priority = priority;
        source.loop = loop;
        StartCoroutine(PlayAfter(source, delay));
        if (!loop)
        {
            Destroy(sound, delay + (source.clip != null ? source.clip.length : 0f));
        }
    }

    private IEnumerator PlayAfter(AudioSource source, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (source != null)
        {
            source.Play();
        }
    }

    /// <summary>
    /// Fades every sound on the object to silence over the time (real time), then destroys it.
    /// </summary>
    public void FadeoutAndDestroy(GameObject sound, float time)
    {
        if (sound == null)
        {
            return;
        }
        FadeTo(sound, 0f, time, true);
    }

    /// <summary>
    /// Fades the object's sounds in from silence to the volume over the time (real time).
    /// </summary>
    public void FadeInAudio(GameObject sound, float time, float volume)
    {
        if (sound == null)
        {
            return;
        }
        foreach (AudioSource source in sound.GetComponentsInChildren<AudioSource>())
        {
            source.volume = 0f;
        }
        FadeTo(sound, volume, time, false);
    }

    /// <summary>
    /// Fades the sounds on every active object of the name (or, with partialName, whose name holds
    /// it) to the volume over the time, destroying them afterwards if asked. Returns the objects.
    /// </summary>
    public GameObject[] FindObjectAndFade(string objectName, float time, float volume = 0f, bool partialName = false, bool destroyAfterFade = true)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (AudioSource source in FindObjectsOfType<AudioSource>())
        {
            GameObject go = source.gameObject;
            bool matches = partialName ? go.name.Contains(objectName) : go.name == objectName;
            if (matches && !found.Contains(go))
            {
                found.Add(go);
            }
        }
        foreach (GameObject go in found)
        {
            FadeTo(go, volume, time, destroyAfterFade);
        }
        return found.ToArray();
    }

    private static void FadeTo(GameObject sound, float volume, float time, bool destroyAfterFade)
    {
        AudioSource[] sources = sound.GetComponentsInChildren<AudioSource>();
        if (sources.Length == 0)
        {
            if (destroyAfterFade)
            {
                Destroy(sound);
            }
            return;
        }
        for (int i = 0; i < sources.Length; i++)
        {
            Tweener fade = sources[i].DOFade(volume, time).SetUpdate(true);
            if (i == 0 && destroyAfterFade)
            {
                fade.OnComplete(() => Destroy(sound));
            }
        }
    }
}
