using UnityEngine;

/// <summary>
/// A view that kills itself once its time is up.
/// </summary>
public class SHGUItempview : SHGUIview
{
    private float time;

    public SHGUItempview(float time)
    {
        Init();
        this.time = time;
    }

    public SHGUItempview SetCursorDraw(bool draw)
    {
        allowCursorDraw = draw;
        return this;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
            return;
        time -= Time.unscaledDeltaTime;
        if (time <= 0f)
            Kill();
    }
}
