using UnityEngine;

/// <summary>
/// Shows a single digit for five seconds of unscaled time, then kills itself.
/// </summary>
public class AppCountdown : SHGUIappbase
{
    private float timer;

    public AppCountdown()
        : base("countdown", true)
    {
        timer = 5f;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
        {
            return;
        }
        base.Redraw(offx, offy);
        // Only the first character of the float text is drawn, so 4.7 shows 4; once below 1 it
        // shows 0.
        MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront(timer.ToString()[0], 5, 5, 'z');
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (!fadingOut)
        {
        }
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
    }

    public override void Update()
    {
        base.Update();

        // Unscaled time keeps the countdown running while the game is paused or slowed.
        timer -= Time.unscaledDeltaTime;
        if (timer < 0)
        {
            Kill();
        }
    }
}
