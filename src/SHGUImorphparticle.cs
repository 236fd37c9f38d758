using UnityEngine;

/// <summary>
/// One character of a morph: it waits at its start cell while elapsedTime is below zero, travels to its goal cell
/// in travelTime (as a glitch character when GlitchOnTransition), shows its target character in white for
/// AfterGlowTime, and then settles in finalColor; from then on it is finished.
/// </summary>
public class SHGUImorphparticle : SHGUIview
{
    private const char GlowColor = 'w';

    public float elapsedTime;
    public float travelTime = 1f;
    public float AfterGlowTime = 0.3f;
    public bool GlitchOnTransition = true;
    public bool IsAlreadyAssigned;
    public bool finished;
    public char finalColor;
    public char targetChar;

    private readonly char startChar;
    private readonly int startX;
    private readonly int startY;
    private int goalX;
    private int goalY;

    public SHGUImorphparticle(char c, int x, int y, char color)
    {
        Init();
        startChar = c;
        targetChar = c;
        this.x = startX = goalX = x;
        this.y = startY = goalY = y;
        this.color = color;
        finalColor = color;
        allowCursorDraw = false;
    }

    public SHGUImorphparticle(SHGUImorphparticle original)
        : this(original.startChar, original.startX, original.startY, original.color)
    {
        elapsedTime = original.elapsedTime;
        travelTime = original.travelTime;
        AfterGlowTime = original.AfterGlowTime;
        GlitchOnTransition = original.GlitchOnTransition;
        finalColor = original.finalColor;
    }

    public void SetGoal(int x, int y)
    {
        goalX = x;
        goalY = y;
    }

    public override void Update()
    {
        elapsedTime += Time.unscaledDeltaTime;
        if (elapsedTime > 0f)
        {
            float t = travelTime > 0f ? Mathf.Clamp01(elapsedTime / travelTime) : 1f;
            float eased = t * t * (3f - 2f * t);
            x = Mathf.RoundToInt(Mathf.Lerp(startX, goalX, eased));
            y = Mathf.RoundToInt(Mathf.Lerp(startY, goalY, eased));
        }
        finished = elapsedTime >= travelTime + AfterGlowTime;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        char c = targetChar;
        char drawColor = finalColor;
        if (elapsedTime <= 0f)
        {
            c = startChar;
            drawColor = color;
        }
        else if (elapsedTime < travelTime)
        {
            c = GlitchOnTransition ? StringScrambler.GetGlitchChar() : startChar;
            drawColor = color;
        }
        else if (elapsedTime < travelTime + AfterGlowTime)
        {
            drawColor = GlowColor;
        }
        if (c != ' ')
            SHGUI.Instance.SetPixelFront(c, offx + x, offy + y, drawColor);
    }
}
