using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The physical side of an enemy: its limbs, which stay kinematic while it lives and fall as a
/// ragdoll when it is killed, its stun and explosion, and the highlights drawn on its renderers
/// (available to pick, and hotswitch target).
/// </summary>
public class BriraroAiBody : MonoBehaviour
{
    private const float HighlightFadeTime = 0.2f;

    public BriraroAiController controller;

    public Transform head;

    public GameObject stunImpactParticles;

    public Material deadMaterial;

    public List<Collider> LimbColliders = new List<Collider>();

    public List<Rigidbody> LimbRigidbodies = new List<Rigidbody>();

    [HideInInspector]
    public bool beingKilled;

    [HideInInspector]
    public bool stunnedThisFrame;

    private bool killOnNextFixedUpdate;
    private bool killed;
    private bool exploded;
    private float pickupEffectRequestTime = -1f;
    private float pickupEffect;
    private float hotswitchEffect;

    public bool HasEverBeenStunned { get; private set; }

    public bool IsHotswitchOn
    {
        get { return hotswitchEffect > 0f; }
    }

    private void Awake()
    {
        if (LimbColliders.Count == 0)
        {
            Setup();
        }
    }

    /// <summary>
    /// Finds the owning controller, the limbs (the colliders that carry a body part, and every
    /// rigidbody below) and the head, and holds the limbs kinematic while the enemy lives.
    /// </summary>
    public void Setup()
    {
        if (controller == null)
        {
            controller = GetComponentInParent<BriraroAiController>();
        }
        LimbColliders.Clear();
        BriraroAiBodyPart[] parts = GetComponentsInChildren<BriraroAiBodyPart>(true);
        for (int i = 0; i < parts.Length; i++)
        {
            Collider limbCollider = parts[i].GetComponent<Collider>();
            if (limbCollider != null)
            {
                LimbColliders.Add(limbCollider);
            }
            if (head == null && parts[i].isHead)
            {
                head = parts[i].transform;
            }
        }
        LimbRigidbodies.Clear();
        LimbRigidbodies.AddRange(GetComponentsInChildren<Rigidbody>(true));
        if (!beingKilled)
        {
            for (int i = 0; i < LimbRigidbodies.Count; i++)
            {
                LimbRigidbodies[i].isKinematic = true;
            }
        }
        if (head == null)
        {
            head = transform;
        }
    }

    /// <summary>
    /// Kills the enemy and lets the body fall as a ragdoll. Further calls do nothing.
    /// </summary>
    public void Kill(Collider hitCollider = null, Bullet bullet = null)
    {
        if (controller != null && !controller.IsDead)
        {
            controller.Kill();
        }
        if (killed)
        {
            return;
        }
        killed = true;
        beingKilled = true;
        for (int i = 0; i < LimbRigidbodies.Count; i++)
        {
            if (LimbRigidbodies[i] != null)
            {
                LimbRigidbodies[i].isKinematic = false;
            }
        }
        foreach (GlassBreaker glassBreaker in GetComponentsInChildren<GlassBreaker>(true))
        {
            glassBreaker.enabled = true;
        }
        SetMaterialToDead();
    }

    public void KillOnNextFixedUpdate()
    {
        killOnNextFixedUpdate = true;
    }

    public void Stun(Vector3 direction)
    {
        stunnedThisFrame = true;
        HasEverBeenStunned = true;
        if (controller != null)
        {
            controller.Stun(direction);
        }
    }

    /// <summary>
    /// Kills the enemy and blows every limb apart from the body's middle; withSound false leaves
    /// the sound to the caller.
    /// </summary>
    public void Explode(bool withSound = true)
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        Vector3 center = head != null ? (transform.position + head.position) * 0.5f : transform.position;
        Kill();
        BriraroAiBodyPart[] parts = GetComponentsInChildren<BriraroAiBodyPart>();
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].BodyPartMeshCutter != null)
            {
                parts[i].ExploadReaction(parts[i].transform.position - center);
            }
        }
        if (withSound && MonoBehaviourSingleton<AudioManager>.Instance != null)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(AudioManager.AudioClipsGameObjects["Sounds/crystal_crush"], center);
        }
    }

    public void ResetVelocities()
    {
        for (int i = 0; i < LimbRigidbodies.Count; i++)
        {
            if (LimbRigidbodies[i] != null)
            {
                LimbRigidbodies[i].velocity = Vector3.zero;
                LimbRigidbodies[i].angularVelocity = Vector3.zero;
            }
        }
    }

    public void SetMaterialToDead()
    {
        if (deadMaterial == null)
        {
            return;
        }
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                materials[j] = deadMaterial;
            }
            renderers[i].sharedMaterials = materials;
        }
    }

    /// <summary>
    /// Keeps the "can be picked" glow on while it is called every frame; it fades when the calls
    /// stop.
    /// </summary>
    public void AvailablePickupEffectFadeIn()
    {
        pickupEffectRequestTime = Time.unscaledTime;
    }

    /// <summary>
    /// Raises the hotswitch highlight by one frame's share of its fade time.
    /// </summary>
    public void AvailableHotswitchEffectFadeIn()
    {
        SetHotswitchEffect(Mathf.Min(1f, hotswitchEffect + Time.unscaledDeltaTime / HighlightFadeTime));
    }

    /// <summary>
    /// Lowers the hotswitch highlight by one frame's share of its fade time.
    /// </summary>
    public void AvailableHotswitchEffectFadeOut()
    {
        SetHotswitchEffect(Mathf.Max(0f, hotswitchEffect - Time.unscaledDeltaTime / HighlightFadeTime));
    }

    private void SetHotswitchEffect(float value)
    {
        if (value == hotswitchEffect)
        {
            return;
        }
        hotswitchEffect = value;
        SetRendererFloat("_HotswitchHighlight", hotswitchEffect);
    }

    private void SetRendererFloat(string property, float value)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].material;
            if (material != null)
            {
                material.SetFloat(property, value);
            }
        }
    }

    private void Update()
    {
        bool requested = pickupEffectRequestTime >= 0f && Time.unscaledTime - pickupEffectRequestTime < HighlightFadeTime;
        float target = requested ? 1f : 0f;
        if (pickupEffect != target)
        {
            float step = Time.unscaledDeltaTime / HighlightFadeTime;
            pickupEffect = target > pickupEffect ? Mathf.Min(target, pickupEffect + step) : Mathf.Max(target, pickupEffect - step);
            SetRendererFloat("_PickupHighlight", pickupEffect);
        }
    }

    private void FixedUpdate()
    {
        if (killOnNextFixedUpdate)
        {
            killOnNextFixedUpdate = false;
            Kill();
        }
    }

    private void LateUpdate()
    {
        stunnedThisFrame = false;
    }
}
