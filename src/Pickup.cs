using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something a hand can pick up. Enabled pickups are listed in CurrentlyActivePickups, where the
/// hands look for the nearest one; a pickup glows while AvailablePickupEffectFadeIn keeps being
/// called and fades back when it stops.
/// </summary>
public class Pickup : MonoBehaviour
{
    public static readonly List<Pickup> CurrentlyActivePickups = new List<Pickup>();

    private const float AvailableEffectFadeTime = 0.2f;

    public Vector3 pickupCenter;

    public bool specialThrow;

    public bool Undroppable;

    private float availableEffectRequestTime = -1f;

    private float availableEffect;

    public bool IsPickedUp { get; set; }

    protected virtual void OnEnable()
    {
        if (!CurrentlyActivePickups.Contains(this))
        {
            CurrentlyActivePickups.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        CurrentlyActivePickups.Remove(this);
    }

    public void AvailablePickupEffectFadeIn()
    {
        availableEffectRequestTime = Time.unscaledTime;
    }

    /// <summary>
    /// Drops the glow at once, as when the pickup is handed over with no fade.
    /// </summary>
    public void AvailablePickupEffectReset()
    {
        availableEffectRequestTime = -1f;
        availableEffect = 0f;
        foreach (Renderer pickupRenderer in GetComponentsInChildren<Renderer>())
        {
            pickupRenderer.material.SetFloat("_PickupHighlight", 0f);
        }
    }

    protected virtual void Update()
    {
        bool requested = availableEffectRequestTime >= 0f && Time.unscaledTime - availableEffectRequestTime < AvailableEffectFadeTime;
        float target = requested ? 1f : 0f;
        if (availableEffect == target)
        {
            return;
        }

        float step = Time.unscaledDeltaTime / AvailableEffectFadeTime;
        availableEffect = target > availableEffect ? Mathf.Min(target, availableEffect + step) : Mathf.Max(target, availableEffect - step);
        foreach (Renderer pickupRenderer in GetComponentsInChildren<Renderer>())
        {
            pickupRenderer.material.SetFloat("_PickupHighlight", availableEffect);
        }
    }
}
