using UnityEngine;

/// <summary>
/// The piOS boot screen: the piOS banner lines, then a loading bar that fills; it closes by itself when the bar
/// is full, or at once on a key. A fast boot fills the bar quicker.
/// </summary>
public class APPbootscreen : SHGUIview
{
    private const float LineDelay = 0.1f;
    private const float Hold = 0.5f;

    private readonly SHGUIview[] bannerLines;
    private readonly SHGUIprogressbar bar;
    private readonly float loadTime;
    private float elapsed;

    public APPbootscreen(bool fast = false)
    {
        Init();
        allowCursorDraw = false;
        loadTime = fast ? 0.8f : 2.5f;
        bannerLines = new SHGUIview[]
        {
            AddSubView(new SHGUItext("FarScope(R) piOS v2.1.01p", 1, 1, 'z', false)),
            AddSubView(new SHGUItext("   (C)Copyright FarScope Corp 1974-1985", 1, 2, 'z', false))
        };
        foreach (SHGUIview line in bannerLines)
            line.hidden = true;
        bar = AddSubView(new SHGUIprogressbar(1, 4, 30, string.Empty, string.Empty)) as SHGUIprogressbar;
        bar.hidden = true;
        AddSubView(new SHGUIplaysound(SHGUIsound.piOSLaunch));
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
            return;
        elapsed += Time.unscaledDeltaTime;
        for (int i = 0; i < bannerLines.Length; i++)
        {
            if (bannerLines[i].hidden && elapsed >= LineDelay * (i + 1))
            {
                bannerLines[i].hidden = false;
                bannerLines[i].PunchIn(0f);
            }
        }
        float barStart = LineDelay * (bannerLines.Length + 1);
        if (elapsed < barStart)
            return;
        if (bar.hidden)
        {
            bar.hidden = false;
            bar.PunchIn(0f);
        }
        bar.currentProgress = Mathf.Clamp01((elapsed - barStart) / loadTime);
        if (elapsed >= barStart + loadTime + Hold)
            Kill();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (!fadingOut && key != SHGUIinput.none)
            Kill();
    }
}
