using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The word overlay. A text given to DisplayQuick is cut at '|' into pieces that are shown one
/// after another, each for the given beat of real time, after the pieces already queued. It also
/// holds the subtitle line at the bottom and the queue of uptitle lines at the top, shown in turn as the subtitles are.
/// </summary>
public class TextManager : MonoBehaviour
{
    public static TextManager THIS;

    public bool LoopUptitles;
    public bool LoopSubtitles;

    /// <summary>
    /// An inactive overlay stops moving through its queued text.
    /// </summary>
    public bool Active = true;

    /// <summary>
    /// While false, new text is turned away (clearing still works). A newly loaded scene allows
    /// text again and starts with none: no text outlives its level.
    /// </summary>
    public bool AllowTextDisplay = true;

    private readonly Queue<KeyValuePair<string, float>> queue = new Queue<KeyValuePair<string, float>>();
    private readonly List<string> uptitles = new List<string>();
    private readonly List<string> subtitleQueue = new List<string>();
    private const float SubtitleTime = 2f;
    private const float WordBeat = 0.4f;
    private float nextSubtitleTime;
    private float nextUptitleTime;
    private string shownText;
    private float shownUntil;
    private string subtitle = string.Empty;
    private string subtitle2 = string.Empty;
    private float mainTextAlpha = 1f;
    private float mainTextTarget = 1f;
    private float mainTextFadeSpeed;
    private bool clearWhenFadedOut;

    /// <summary>
    /// The object the subtitle line is shown on.
    /// </summary>
    public GameObject Subtitle1;
    private string uptitle = string.Empty;
    private Color uptitleColor = Color.white;
    private string staticText = string.Empty;
    private bool staticVisible;
    private bool staticBlinking;

    private void Awake()
    {
        THIS = this;
        Subtitle1 = new GameObject("Subtitle1");
        Subtitle1.transform.SetParent(transform, false);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Active = true;
        AllowTextDisplay = true;
        Clear();
        ClearStatic();
    }

    /// <summary>
    /// Queues the text's '|'-separated pieces, each shown for the duration; an empty text clears the main text.
    /// </summary>
    public static void DisplayQuick(string text, float duration)
    {
        if (THIS == null || !THIS.AllowTextDisplay)
        {
            return;
        }
        if (text.Length == 0)
        {
            THIS.ClearOnlyMainText();
            return;
        }
        foreach (string piece in text.Split('|'))
        {
            THIS.queue.Enqueue(new KeyValuePair<string, float>(piece, duration));
        }
    }

    /// <summary>
    /// Shows the pieces one after another, each for 0.4 s.
    /// </summary>
    public static void DisplayQuick(string[] pieces)
    {
        DisplayQuick(string.Join("|", pieces), 0.4f);
    }

    /// <summary>
    /// A forced subtitle is set even while text display is not allowed; an empty one always is.
    /// </summary>
    public static void SetSubtitle(string text, bool force = false, bool immediately = false)
    {
        if (THIS == null)
        {
            return;
        }
        if (!THIS.AllowTextDisplay && !force && !string.IsNullOrEmpty(text))
        {
            return;
        }
        THIS.subtitle = text;
    }

    /// <summary>
    /// The subtitle on the terminal, where every line of the text manager is drawn.
    /// </summary>
    public static void SetSHGUISubtitle(string text, bool force)
    {
        SetSubtitle(text, force);
    }

    /// <summary>
    /// Queued subtitles take turns, one every two seconds; with LoopSubtitles each goes back to the end of the
    /// queue after it was shown.
    /// </summary>
    public static void AddSubtitleToQueue(string text)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.subtitleQueue.Add(text);
    }

    public static void ClearSubtitleQueue()
    {
        if (THIS == null)
        {
            return;
        }
        THIS.subtitleQueue.Clear();
    }

    /// <summary>
    /// Clears the queued subtitles and the subtitle shown.
    /// </summary>
    public static void ClearSubtitleSHGUIQueue()
    {
        ClearSubtitleQueue();
        SetSubtitle(string.Empty, true);
    }

    /// <summary>
    /// Queues the words after the text already queued, each for its scale of the 0.4 s beat, and plays their sounds;
    /// onFinished is called when the last of them has been shown.
    /// </summary>
    public static void Display(OverlayWord[] words, System.Action onFinished = null)
    {
        if (THIS == null || !THIS.AllowTextDisplay)
        {
            return;
        }
        float total = THIS.shownText != null ? Mathf.Max(0f, THIS.shownUntil - Time.unscaledTime) : 0f;
        foreach (KeyValuePair<string, float> piece in THIS.queue)
        {
            total += piece.Value;
        }
        foreach (OverlayWord word in words)
        {
            float duration = WordBeat * word.durationScale;
            THIS.queue.Enqueue(new KeyValuePair<string, float>(word.text, duration));
            total += duration;
            if (word.audio != null && AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayClip(word.audio, null, 1f, AudioManager.Instance.mixerInterfaceSFX);
            }
        }
        if (onFinished != null)
        {
            Assets.Scripts.Utilities.DelayedInvokeMarshal.Instance.Enqueue(onFinished, total, true);
        }
    }

    /// <summary>
    /// The second subtitle line, under the first.
    /// </summary>
    public static void SetSubtitle2(string text)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.subtitle2 = text;
    }

    public static void SetUptitle(string text)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.uptitle = text;
    }

    public static void SetUptitleColor(Color color)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.uptitleColor = color;
    }

    /// <summary>
    /// The static line (e.g. a countdown) stays put beside the flowing text until it is replaced
    /// or cleared.
    /// </summary>
    public static void SetStaticTimer(string text, bool visible)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.staticText = text;
        THIS.staticVisible = visible;
    }

    /// <summary>
    /// Shows a status message (e.g. an error) on the static line until it is replaced or cleared.
    /// </summary>
    public static void DisplayStatic(string text, bool blinking)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.staticText = text;
        THIS.staticVisible = true;
        THIS.staticBlinking = blinking;
    }

    public static void ClearStatic()
    {
        if (THIS == null)
        {
            return;
        }
        THIS.staticText = string.Empty;
        THIS.staticVisible = false;
    }

    /// <summary>
    /// Removes the main text (shown and queued), the subtitle and the uptitles; the static line
    /// stays.
    /// </summary>
    public void Clear()
    {
        queue.Clear();
        shownText = null;
        subtitle = string.Empty;
        uptitle = string.Empty;
        uptitles.Clear();
    }

    /// <summary>
    /// Removes only the main text (shown and queued); subtitle, uptitles and the static line stay.
    /// </summary>
    public void ClearOnlyMainText()
    {
        queue.Clear();
        shownText = null;
    }

    /// <summary>
    /// Shows the subtitle of the key (its translation; a key without an entry shows as itself).
    /// An empty text clears the subtitle.
    /// </summary>
    public void ShowSubtitle(string key)
    {
        SetSubtitle(string.IsNullOrEmpty(key) ? string.Empty : key.T());
    }

    /// <summary>
    /// Fades the main text in over the given seconds.
    /// </summary>
    public void FadeInMainText(float time)
    {
        mainTextTarget = 1f;
        mainTextFadeSpeed = time > 0f ? 1f / time : float.MaxValue;
        clearWhenFadedOut = false;
    }

    /// <summary>
    /// Fades the main text out over the given seconds; with clear, the main text is removed once it is faded out.
    /// </summary>
    public void FadeOutMainText(float time, bool clear)
    {
        mainTextTarget = 0f;
        mainTextFadeSpeed = time > 0f ? 1f / time : float.MaxValue;
        clearWhenFadedOut = clear;
    }

    /// <summary>
    /// True when no main text is shown or waiting.
    /// </summary>
    public bool IsClean()
    {
        return shownText == null && queue.Count == 0;
    }

    public static void AddUptitleToQueue(string text)
    {
        if (THIS == null)
        {
            return;
        }
        THIS.uptitles.Add(text);
    }

    public bool IsQueueEmpty()
    {
        return queue.Count == 0;
    }

    /// <summary>
    /// While true, the subtitle and uptitle lines show whenever they hold text; while false, only
    /// HideStaticSubUptitles and UnhideStaticSubUptitles change whether they show.
    /// </summary>
    public bool UpdateSubUpTitlesVisibility = true;

    private bool subUptitlesVisible = true;

    public void HideStaticSubUptitles()
    {
        subUptitlesVisible = false;
    }

    public void UnhideStaticSubUptitles()
    {
        subUptitlesVisible = true;
    }

    /// <summary>
    /// The overlay draws its text over the terminal's views every frame, so fresh terminal views need no text view of
    /// their own: this sets the overlay going again.
    /// </summary>
    public void CreateSHGUITextView()
    {
        Active = true;
    }

    // The overlay is drawn over the terminal: the static line at the top and the shown text in the middle, their ';'
    // parts on lines of their own.
    private void LateUpdate()
    {
        if (SHGUI.Instance == null)
        {
            return;
        }
        if (staticVisible && (!staticBlinking || Time.unscaledTime % 1f < 0.5f))
        {
            string[] staticLines = staticText.Split(';', '|');
            for (int i = 0; i < staticLines.Length; i++)
            {
                DrawCentred(staticLines[i], 1 + i, 1f);
            }
        }
        if (UpdateSubUpTitlesVisibility)
        {
            subUptitlesVisible = true;
        }
        if (subUptitlesVisible)
        {
            DrawCentred(uptitle, 0, 1f);
            DrawCentred(subtitle, SHGUI.Instance.resolutionY - 2, 1f);
            DrawCentred(subtitle2, SHGUI.Instance.resolutionY - 1, 1f);
        }
        if (shownText == null)
        {
            return;
        }
        string[] lines = shownText.Split(';');
        int top = SHGUI.Instance.GetCenterY() - lines.Length / 2;
        for (int i = 0; i < lines.Length; i++)
        {
            DrawCentred(lines[i], top + i, mainTextAlpha);
        }
    }

    // The queue's first line once its turn has come (null before), the next turn two seconds later; with loop the line
    // goes back to the end of the queue.
    private static string NextInTurn(List<string> titles, bool loop, ref float nextTime)
    {
        if (titles.Count == 0 || Time.unscaledTime < nextTime)
        {
            return null;
        }
        string title = titles[0];
        titles.RemoveAt(0);
        if (loop)
        {
            titles.Add(title);
        }
        nextTime = Time.unscaledTime + SubtitleTime;
        return title;
    }

    private static void DrawCentred(string text, int y, float fade)
    {
        SHGUI.Instance.DrawText(text, SHGUI.Instance.GetCenterX(text), y, 'w', fade, ' ', false, false);
    }

    private void Update()
    {
        float step = mainTextFadeSpeed * Time.unscaledDeltaTime;
        mainTextAlpha = Mathf.Clamp(mainTextTarget, mainTextAlpha - step, mainTextAlpha + step);
        if (clearWhenFadedOut && mainTextAlpha <= 0f)
        {
            clearWhenFadedOut = false;
            ClearOnlyMainText();
        }
        if (!Active)
        {
            return;
        }
        string title = NextInTurn(subtitleQueue, LoopSubtitles, ref nextSubtitleTime);
        if (title != null)
        {
            SetSubtitle(title);
        }
        uptitle = NextInTurn(uptitles, LoopUptitles, ref nextUptitleTime) ?? uptitle;
        if (shownText != null && Time.unscaledTime < shownUntil)
        {
            return;
        }
        shownText = null;
        if (queue.Count > 0)
        {
            KeyValuePair<string, float> next = queue.Dequeue();
            shownText = next.Key;
            shownUntil = Time.unscaledTime + next.Value;
        }
    }
}
