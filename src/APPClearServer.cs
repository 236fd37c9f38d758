using UnityEngine;

/// <summary>
/// Shows one server of the round being cleared: a bar of the servers cleared so far (server + 1 of the required
/// count) fills up to the new total, holds a moment and the app closes itself. It lies over the level's picture and
/// takes no keys.
/// </summary>
public class APPClearServer : SHGUIview
{
    private const float FillTime = 1f;

    private const float HoldTime = 1f;

    private const int BarWidth = 32;

    private readonly SHGUIprogressbar bar;

    private readonly float startProgress;

    private readonly float endProgress;

    private float time;

    public APPClearServer(int server, int requiredServersFinished)
    {
        Init();
        interactable = false;
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
        int required = Mathf.Max(1, requiredServersFinished);
        startProgress = Mathf.Clamp01((float)server / required);
        endProgress = Mathf.Clamp01((float)(server + 1) / required);
        string count = (server + 1) + "/" + required;
        bar = new SHGUIprogressbar((SHGUI.Instance.resolutionX - BarWidth) / 2, SHGUI.Instance.GetCenterY() - 1, BarWidth, count, null);
        bar.labelView.x = (BarWidth - count.Length) / 2;
        bar.currentProgress = startProgress;
        AddSubView(new SHGUIrect(bar.x - 1, bar.y - 1, bar.x + BarWidth, bar.y + 2, '0', ' ', 2));
        AddSubView(bar);
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
        {
            return;
        }
        time += Time.unscaledDeltaTime;
        bar.currentProgress = Mathf.Lerp(startProgress, endProgress, time / FillTime);
        if (time >= FillTime + HoldTime)
        {
            Kill();
        }
    }
}
