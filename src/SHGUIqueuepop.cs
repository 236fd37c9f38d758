using UnityEngine;

/// <summary>
/// Once its delay has passed, puts the next queued view on top of the view stack, then removes itself.
/// </summary>
public class SHGUIqueuepop : SHGUIview
{
    private float delay;

    public SHGUIqueuepop(float delay = 0f)
    {
        Init();
        this.delay = delay;
    }

    public override void Update()
    {
        base.Update();
        if (remove)
            return;
        delay -= Time.unscaledDeltaTime;
        if (delay > 0f)
            return;
        SHGUI.Instance.PopViewFromQueue();
        KillInstant();
    }
}
