using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A segway between levels: big words on the overlay. Each phrase is shown beat by beat ('|' parts, one beat
/// each, the last part staying) and a click (or Enter, Space) goes on to the next phrase, after the last to the
/// next level. A segway that marks its ending goes on by itself once all its text has been shown.
/// </summary>
public class SegwayBase : MonoBehaviour
{
    private const float Beat = 0.6f;

    protected bool nexted;

    private readonly Queue<string> phrases = new Queue<string>();
    private bool ending;

    private void Start()
    {
        Init();
        ShowNextPhrase();
    }

    protected virtual void Init()
    {
    }

    protected void AddPhrase(string phrase)
    {
        phrases.Enqueue(phrase);
    }

    protected void MarkEnding()
    {
        ending = true;
    }

    private void Update()
    {
        if (nexted)
            return;
        if (ending)
        {
            if (TextManager.THIS.IsClean())
                Next();
            return;
        }
        bool click = Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space);
        if (!click || !TextManager.THIS.IsQueueEmpty())
            return;
        TextManager.THIS.ClearOnlyMainText();
        if (phrases.Count > 0)
            ShowNextPhrase();
        else
            Next();
    }

    private void ShowNextPhrase()
    {
        if (phrases.Count == 0)
            return;
        string phrase = phrases.Dequeue();
        int last = phrase.LastIndexOf('|');
        if (last >= 0)
            TextManager.DisplayQuick(phrase.Substring(0, last), Beat);
        TextManager.DisplayQuick(phrase.Substring(last + 1), float.MaxValue);
    }

    protected virtual void Next()
    {
        if (nexted)
            return;
        nexted = true;
        TextManager.THIS.ShowSubtitle(string.Empty);
        LevelSetup.UnlockNextLevel();
        LevelSetup.LoadNextLevel();
    }
}
