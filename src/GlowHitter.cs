using UnityEngine;

/// <summary>
/// Screen glow flash: a hit raises the glow level, which then fades back to zero in unscaled time
/// and is handed to the shaders as the global _GlowHit value.
/// </summary>
public class GlowHitter : MonoBehaviour
{
    private static GlowHitter instance;

    public float HardHitGlow = 1f;

    public float FadeSpeed = 2f;

    public float DieHardGlow = 2f;

    private float glow;

    private void Awake()
    {
        instance = this;
    }

    public static void HitHard()
    {
        if (instance != null)
        {
            instance.glow = Mathf.Max(instance.glow, instance.HardHitGlow);
        }
    }

    public static void Hit(float power)
    {
        if (instance != null)
        {
            instance.glow = Mathf.Max(instance.glow, power);
        }
    }

    /// <summary>
    /// The player's death: the strongest glow, taking longest to fade.
    /// </summary>
    public static void HitDieHard()
    {
        if (instance != null)
        {
            instance.glow = Mathf.Max(instance.glow, instance.DieHardGlow);
        }
    }

    private void Update()
    {
        glow = Mathf.Max(0f, glow - FadeSpeed * Time.unscaledDeltaTime);
        Shader.SetGlobalFloat("_GlowHit", glow);
    }
}
