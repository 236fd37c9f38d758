using System;
using UnityEngine;

/// <summary>
/// One word of a mind-control sequence; its setters return the word so a sequence is written as
/// one chain. Display puts the word in the world for its duration, then OnComplete fires.
/// </summary>
public class MindControlWord
{
    public const float BaseDuration = 1f;

    public MindControlSequence sequence;

    public string word;

    public float delay;

    public float durationMultiplier = 1f;

    public float scale = 1f;

    public MindControlWordStyle style = MindControlWordStyle.FullFrontal;

    public string appearAudio;

    public bool appearAudioFromResources;

    public int renderCameraID = -1;

    public Vector3? audioPositionOverride;

    public Vector3 point;

    public Vector3 normal;

    public Action OnComplete;

    public GameObject displayed;

    public float timeLeft;

    public bool cancelled;

    public MindControlWord(MindControlSequence sequence, string word, float delay)
    {
        this.sequence = sequence;
        this.word = word;
        this.delay = delay;
    }

    public MindControlWord AddWord(string word, float delay = 0f)
    {
        return sequence.AddWord(word, delay);
    }

    public MindControlWord SetDurationMultiplier(float multiplier)
    {
        durationMultiplier = multiplier;
        return this;
    }

    public MindControlWord SetScale(float scale)
    {
        this.scale = scale;
        return this;
    }

    public MindControlWord SetStyle(MindControlWordStyle style)
    {
        this.style = style;
        return this;
    }

    public MindControlWord SetAppearAudio(string audio, bool fromResources = false)
    {
        appearAudio = audio;
        appearAudioFromResources = fromResources;
        return this;
    }

    public MindControlWord SetRenderCameraID(int id)
    {
        renderCameraID = id;
        return this;
    }

    public MindControlWord SetAudioPositionOverrride(Vector3 position)
    {
        audioPositionOverride = position;
        return this;
    }

    public MindControlWord SetPointAndNormal(Vector3 point, Vector3 normal)
    {
        this.point = point;
        this.normal = normal;
        style = MindControlWordStyle.World;
        return this;
    }

    public void Display()
    {
        if (cancelled)
        {
            return;
        }
        MonoBehaviourSingleton<MindController>.Instance.Show(this);
        if (!string.IsNullOrEmpty(appearAudio))
        {
            AudioClip clip = appearAudioFromResources ? Resources.Load<AudioClip>(appearAudio) : AudioManager.AudioClips[appearAudio];
            if (clip != null)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(clip, audioPositionOverride ?? point);
            }
        }
    }

    public void CancelDisplayingWord()
    {
        cancelled = true;
        if (displayed != null)
        {
            UnityEngine.Object.Destroy(displayed);
            displayed = null;
        }
    }
}
