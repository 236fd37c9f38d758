using UnityEngine;

/// <summary>
/// One crosshair shape of the 2D crosshair: it is set up by Crosshair2D, can be tinted, and punches
/// (jumps to a bigger scale and shrinks back to its original one over the punch time).
/// </summary>
public class Crosshair : MonoBehaviour
{
    public CrosshairType Type;

    public Renderer Renderer;

    public Vector3 OriginalScale { get; private set; }

    private float punchTime = 0.3f;

    private float punchScale = 1.5f;

    private float punchElapsedTime;

    private bool punching;

    public void Setup(float punchTime, float punchScale)
    {
        this.punchTime = punchTime;
        this.punchScale = punchScale;
        OriginalScale = transform.localScale;
        if (Renderer == null)
        {
            Renderer = GetComponentInChildren<Renderer>(true);
        }
    }

    public void Punch()
    {
        punching = true;
        punchElapsedTime = 0f;
        transform.localScale = OriginalScale * punchScale;
    }

    public void SetColor(Color32 color)
    {
        if (Renderer != null)
        {
            Renderer.material.color = color;
        }
    }

    private void Update()
    {
        if (!punching)
        {
            return;
        }

        punchElapsedTime += Time.unscaledDeltaTime;
        if (punchElapsedTime >= punchTime)
        {
            punching = false;
            transform.localScale = OriginalScale;
        }
        else
        {
            transform.localScale = Vector3.Lerp(OriginalScale * punchScale, OriginalScale, punchElapsedTime / punchTime);
        }
    }
}
