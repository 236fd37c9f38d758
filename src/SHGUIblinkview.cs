using UnityEngine;

/// <summary>
/// Shows and hides its sub views in turn, every blinkTime seconds; BlinkCounter counts the switches. A flipped
/// blink view starts hidden.
/// </summary>
public class SHGUIblinkview : SHGUIview
{
    public float blinkTime;
    public int BlinkCounter;

    private bool shown = true;
    private float timer;

    public SHGUIblinkview(float blinkTime)
    {
        Init();
        this.blinkTime = blinkTime;
    }

    public SHGUIblinkview SetFlipped()
    {
        shown = !shown;
        return this;
    }

    public override void Update()
    {
        base.Update();
        timer += Time.unscaledDeltaTime;
        if (blinkTime > 0f && timer >= blinkTime)
        {
            timer -= blinkTime;
            shown = !shown;
            BlinkCounter++;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (!shown)
            return;
        base.Redraw(offx, offy);
    }
}
