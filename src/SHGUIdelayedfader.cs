using UnityEngine;

/// <summary>
/// Holds its sub views back, neither drawn nor updated, until its delay has passed; then they fade in.
/// </summary>
public class SHGUIdelayedfader : SHGUIview
{
    private float delay;

    public SHGUIdelayedfader(float delay)
    {
        Init();
        this.delay = delay;
    }

    public override void Update()
    {
        if (delay > 0f && !fadingOut)
        {
            delay -= Time.unscaledDeltaTime;
            if (delay > 0f)
                return;
            PunchIn(0f);
        }
        base.Update();
    }

    public override void Redraw(int offx, int offy)
    {
        if (delay > 0f)
            return;
        base.Redraw(offx, offy);
    }
}
