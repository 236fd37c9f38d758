using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One row of a folder view: a 12-column name and an 8-column label, split by '│'. Activating it
/// runs its action, or else switches its gameplay modifier, or else opens its link. A row can be
/// locked, switched on (drawn red), blinking as new, downloading (a progress bar in the label
/// column, and locked until done) or show a notification in its label column. Its data, or its
/// own right panel view, fills the right panel while it is highlighted.
/// </summary>
public class SHGUIcommanderbutton : SHGUIview
{
    public const int Width = 21;
    private const int NameWidth = 12;
    private const int LabelWidth = 8;
    private const float ScrollStep = 0.15f;
    private const float LabelShowTime = 3f;

    public string ButtonText;
    public string prefix;
    public string suffix;
    public string data = string.Empty;
    public string Url;
    public string LevelToBeLoaded = string.Empty;
    public string LevelToBeLoadedName;
    public string AdditionalComponent;
    public SHAlign ContentAlign = SHAlign.Left;
    public bool IsQuitButton;
    public bool highlighted;
    public bool Active;
    public float GTime;
    public float BTime;
    public FieldInfo AssignedModifier;
    public Action OnHighlight;

    private Action<SHGUIcommanderbutton> onActivate;
    private Action onDeHighlight;
    private SHGUIcommanderview listLink;
    private SHGUIview rightPanelView;
    private string shownText;
    private bool locked;
    private bool blinkingNew;
    private string notification;
    private bool notificationInterleaved;
    private bool downloading;
    private float downloadDelay;
    private float downloadDuration;
    private float downloadTimer;
    private float timer;

    public SHGUIcommanderbutton(string text, char color, Action<SHGUIcommanderbutton> onActivate = null)
    {
        this.color = color;
        this.onActivate = onActivate;
        ButtonText = text;
        RefreshText();
    }

    internal SHGUIview RightPanelView
    {
        get { return rightPanelView; }
    }

    public SHGUIcommanderbutton SetListLink(SHGUIcommanderview view)
    {
        listLink = view;
        return this;
    }

    public SHGUIcommanderbutton SetData(string text)
    {
        data = text;
        RefreshRightPanel();
        return this;
    }

    public SHGUIcommanderbutton SetRightPanelView(SHGUIview view)
    {
        rightPanelView = view;
        return this;
    }

    public SHGUIcommanderbutton SetOnActivate(Action<SHGUIcommanderbutton> action)
    {
        onActivate = action;
        return this;
    }

    public SHGUIcommanderbutton SetOnHighlight(Action action)
    {
        OnHighlight = action;
        return this;
    }

    public SHGUIcommanderbutton SetOnDeHighlight(Action action)
    {
        onDeHighlight = action;
        return this;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public void SetActive(bool value)
    {
        Active = value;
    }

    /// <summary>
    /// Shows ButtonText as it is now, and takes the name and label back from it.
    /// </summary>
    public void RefreshText()
    {
        shownText = ButtonText;
        int split = ButtonText.IndexOf('│');
        prefix = split < 0 ? ButtonText : ButtonText.Substring(0, split);
        suffix = split < 0 ? string.Empty : ButtonText.Substring(split + 1);
    }

    /// <summary>
    /// Types the right panel out again if this row is the highlighted one.
    /// </summary>
    public void RefreshRightPanel()
    {
        if (listLink != null && highlighted)
            listLink.RefreshRightPanel();
    }

    public void AddDescriptionLikeUpdatedOrNew()
    {
        blinkingNew = true;
    }

    public void RemoveBlinkingNewView()
    {
        blinkingNew = false;
    }

    /// <summary>
    /// Shows the text in the label column, scrolling when it is longer than the column; when
    /// interleaved it takes turns with the label.
    /// </summary>
    public void AddScrollingNotification(string text, bool interleaved)
    {
        notification = text;
        notificationInterleaved = interleaved;
    }

    /// <summary>
    /// The row downloads after the delay for the duration (seconds of the view being shown); it
    /// cannot be activated until then.
    /// </summary>
    public void MarkAsDownloadable(float delay, float duration)
    {
        downloading = true;
        downloadDelay = delay;
        downloadDuration = duration;
        downloadTimer = 0f;
    }

    public virtual void Activate()
    {
        if (locked || downloading)
            return;
        if (onActivate != null)
        {
            onActivate(this);
        }
        else if (AssignedModifier != null)
        {
            SetActive(!Active);
            SaveManager.Instance.SaveData[AssignedModifier.Name] = Active;
            SaveManager.Instance.Save();
            if (MonoBehaviourSingleton<GameplayModifiers>.Instance != null)
                AssignedModifier.SetValue(MonoBehaviourSingleton<GameplayModifiers>.Instance, Active);
        }
        else if (!string.IsNullOrEmpty(Url))
        {
            Application.OpenURL(Url);
        }
    }

    public virtual void Deactiavate()
    {
    }

    public virtual void OnChange()
    {
    }

    public virtual void Increment()
    {
    }

    public virtual void Decrement()
    {
    }

    internal void DeHighlight()
    {
        highlighted = false;
        if (onDeHighlight != null)
            onDeHighlight();
    }

    public override void Update()
    {
        base.Update();
        timer += Time.unscaledDeltaTime;
        if (downloading)
        {
            downloadTimer += Time.unscaledDeltaTime;
            if (downloadTimer >= downloadDelay + downloadDuration)
                downloading = false;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        string row = RowText();
        int left = offx + x;
        int top = offy + y;
        int shown = Mathf.FloorToInt(VisibleFade * Width);
        char textColor = locked || downloading ? 'z' : Active ? 'r' : color;
        for (int i = 0; i < Width && i < shown; i++)
        {
            if (highlighted)
                SHGUI.Instance.SetPixelBack('█', left + i, top, 'z');
            SHGUI.Instance.SetPixelFront(row[i], left + i, top, textColor);
        }
        base.Redraw(offx, offy);
    }

    private string RowText()
    {
        int split = shownText.IndexOf('│');
        if (split < 0 && !downloading && notification == null)
            return Fit(shownText, Width);
        string name = split < 0 ? shownText : shownText.Substring(0, split);
        string label = split < 0 ? string.Empty : shownText.Substring(split + 1);
        return Fit(name, NameWidth) + "│" + LabelColumn(label);
    }

    private string LabelColumn(string label)
    {
        if (downloading)
        {
            float progress = downloadDuration > 0f ? Mathf.Clamp01((downloadTimer - downloadDelay) / downloadDuration) : 0f;
            int filled = Mathf.FloorToInt(progress * LabelWidth);
            return new string('█', filled) + new string('░', LabelWidth - filled);
        }
        if (notification != null)
        {
            string loop = notification.Length > LabelWidth ? notification + "   " : notification;
            float notificationTime = Mathf.Max(LabelShowTime, loop.Length * ScrollStep);
            if (!notificationInterleaved || timer % (notificationTime + LabelShowTime) < notificationTime)
            {
                if (notification.Length <= LabelWidth)
                    return Fit(notification, LabelWidth);
                int start = (int)(timer / ScrollStep) % loop.Length;
                return (loop + loop).Substring(start, LabelWidth);
            }
        }
        if (blinkingNew && (int)(timer * 2f) % 2 == 1)
            return new string(' ', LabelWidth);
        return Fit(label, LabelWidth);
    }

    private static string Fit(string text, int width)
    {
        return text.Length > width ? text.Substring(0, width) : text.PadRight(width);
    }
}
