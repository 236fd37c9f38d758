using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the mind-control word sequences: each frame it steps every running sequence and keeps the
/// displayed words up for their duration. The main sequence is the one shown full screen; starting
/// a new main sequence drops the old one.
/// </summary>
public class MindController : MonoBehaviourSingleton<MindController>
{
    private readonly List<MindControlSequence> sequences = new List<MindControlSequence>();

    private readonly List<MindControlWord> shownWords = new List<MindControlWord>();

    private MindControlSequence mainSequence;

    public MindControlSequence Sequence()
    {
        MindControlSequence sequence = new MindControlSequence(this);
        sequences.Add(sequence);
        return sequence;
    }

    public MindControlSequence MainSequence()
    {
        if (mainSequence != null)
        {
            mainSequence.ClearSequence();
            sequences.Remove(mainSequence);
        }
        mainSequence = Sequence();
        return mainSequence;
    }

    public void Show(MindControlWord word)
    {
        word.displayed = new GameObject("MindControlWord " + word.word);
        word.displayed.transform.SetParent(transform, false);
        word.displayed.transform.position = word.point;
        word.displayed.transform.localScale = Vector3.one * word.scale;
        word.timeLeft = MindControlWord.BaseDuration * word.durationMultiplier;
        shownWords.Add(word);
    }

    private void Update()
    {
        for (int i = 0; i < sequences.Count; i++)
        {
            sequences[i].Update();
        }
        sequences.RemoveAll(s => s.finished);

        for (int i = shownWords.Count - 1; i >= 0; i--)
        {
            MindControlWord word = shownWords[i];
            word.timeLeft -= Time.unscaledDeltaTime;
            if (word.cancelled)
            {
                shownWords.RemoveAt(i);
            }
            else if (word.timeLeft <= 0f)
            {
                shownWords.RemoveAt(i);
                Object.Destroy(word.displayed);
                word.displayed = null;
                if (word.OnComplete != null)
                {
                    word.OnComplete();
                }
            }
        }
    }
}
