using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The word overlay. A text given to DisplayQuick is cut at '|' into pieces that are shown one
/// after another, each for the given beat of real time, after the pieces already queued. It also
/// holds the subtitle line at the bottom and the queue of uptitle lines at the top.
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
    /// text again.
    /// </summary>
    public bool AllowTextDisplay = true;

    private readonly Queue<KeyValuePair<string, float>> queue = new Queue<KeyValuePair<string, float>>();
    private readonly List<string> uptitles = new List<string>();
    private string shownText;
    private float shownUntil;
    private string subtitle = string.Empty;
    private string uptitle = string.Empty;
    private Color uptitleColor = Color.white;
    private string staticText = string.Empty;
    private bool staticVisible;
    private bool staticBlinking;

    private void Awake()
    {
        THIS = this;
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
    }

    public static void DisplayQuick(string text, float duration)
    {
        if (THIS == null || !THIS.AllowTextDisplay)
        {
            return;
        }
        foreach (string piece in text.Split('|'))
        {
            THIS.queue.Enqueue(new KeyValuePair<string, float>(piece, duration));
        }
    }

    /// <summary>
    /// A forced subtitle is set even while text display is not allowed; an empty one always is.
    /// </summary>
    public static void SetSubtitle(string text, bool force = false)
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

    private void Update()
    {
        if (!Active)
        {
            return;
        }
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
