/*
 * Runs an explosive as a per-frame state machine. Once armed, either on Start when
 * armOnInstantiate is set or through Arm, it counts timer up past countdown and then explodes.
 * Explode freezes the body, spawns the blastwave and optional particles, plays the sound and
 * shakes the player's view. While Exploding, currentRadius grows at radiusSpeed; while it is below
 * effectiveRadius, throttled passes push and shatter colliders within targetRadius and may kill
 * the player. When currentRadius reaches targetRadius, the object and its blastwave are destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class Explosive : MonoBehaviour
{
    public ExplosiveState state;

    [SerializeField] protected bool armOnInstantiate;

    /// <summary>
    /// This is the radius the blast has grown to. It starts at 0 and only increases during the
    /// Exploding state.
    /// </summary>
    private float currentRadius;

    /// <summary>
    /// Holds the radius growth accumulated since the last interaction pass, measured against
    /// processingDelay.
    /// </summary>
    private float processingLimiter;

    /// <summary>
    /// Counts seconds while Armed. Countdown explodes once this exceeds countdown.
    /// </summary>
    public float timer;

    public AudioClip explosionSound;

    public GameObject particlesPrefab;

    public GameObject blastwavePrefab;

    private GameObject blastwaveInstance;

    public GameObject player;

    GameObject debugSphere;

    [SerializeField] protected float explosionPower = 200;

    /// <summary>
    /// targetRadius is both the radius of the overlap query and the radius at which the explosion
    /// ends.
    /// </summary>
    [SerializeField] protected float targetRadius = 12;

    /// <summary>
    /// Pushing, shattering and player kills only happen while currentRadius is below this value.
    /// </summary>
    [SerializeField] protected float effectiveRadius = 8;

    [SerializeField] protected float radiusSpeed = 20;

    /// <summary>
    /// This is compared with radius growth, not time. With radiusSpeed 20 at 60 fps, each frame
    /// adds about 0.33, which already exceeds 0.03, so an interaction pass runs every frame.
    /// </summary>
    private float processingDelay = 0.03f;

    [SerializeField]
    public float countdown = 1f;

    protected virtual void Start()
    {
        if (armOnInstantiate)
        {
            state = ExplosiveState.Armed;
        }

        player = GameObject.FindWithTag("Player");

        // The clip is read from AudioManager's table on Start, replacing any clip assigned
        // beforehand.
        explosionSound = AudioManager.AudioClips["Sounds/Source/explosionAudio"];
    }

    protected virtual void Update()
    {
        // The Ended state, and any state other than Armed or Exploding, does nothing per frame.
        switch (state)
        {
            case ExplosiveState.Armed:
                Countdown();
                break;
            case ExplosiveState.Exploding:
                ProcessExplosion();
                break;
            case ExplosiveState.Ended:
                break;
            default:
                break;
        }
    }

    public virtual void Arm()
    {
        state = ExplosiveState.Armed;
    }

    public virtual void Explode()
    {
        // The guard makes repeated calls during an explosion do nothing.
        if (state != ExplosiveState.Exploding)
        {
            if (this.gameObject.GetComponent<GunPickup>() != null)
            {
                this.gameObject.GetComponent<GunPickup>().MakeUnpickable();
            }

            // An object carrying a HandGrenade is thrown armed instead of exploding here.
            // Returning early leaves state unchanged and spawns no blastwave.
            if (this.gameObject.GetComponent<HandGrenade>() != null)
            {
                this.gameObject.GetComponent<HandGrenade>().ThrowArmed();

                return;
            }

            state = ExplosiveState.Exploding;

            blastwaveInstance = GameObject.Instantiate(blastwavePrefab, transform.position, transform.rotation);

            // Freezing position and rotation keeps the blast centre fixed while the radius grows.
            // This line requires a Rigidbody on the object.
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;

            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(explosionSound, null, 1, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment);

            GameObject.FindWithTag("Player").GetComponent<PlayerActions>().ShakeGlowReaction(transform.position, 100, 0, 1);

            if (particlesPrefab != null)
            {
                GameObject particles = GameObject.Instantiate(particlesPrefab, transform.position, transform.rotation);

                if (particles != null)
                {
                    // The particles live under the shared particles folder and are destroyed after
                    // 5 seconds, independent of this object.
                    particles.transform.parent = Folders.Particles;

                    Destroy(particles, 5);
                }
            }
        }
    }

    /// <summary>
    /// Casts a ray of length radius from pos along dir. If the first entry in the hit array is a
    /// static object, a concrete decal is placed there, oriented from the explosion centre towards
    /// the hit point.
    /// </summary>
    private void SpawnDecalInDirection(Vector3 pos, Vector3 dir, float radius)
    {
        RaycastHit[] impacts = Physics.RaycastAll(pos - dir * 0, dir, radius);

        if (impacts.Length > 0)
        {
            RaycastHit impact = impacts[0];
            if (impact.transform.gameObject.isStatic && impact.distance < radius)
            {
                StaticDecals.SpawnRemoteDecal("Concrete", 
                    impact.point, 
                    impact.normal, 
                    impact.point - transform.position, 
                    new Vector3(1.6f, 16f, 1.6f), 
                    0.5f);
            }
        }
    }

    /// <summary>
    /// Spreads points over a unit sphere with a golden-angle spiral. For numberOfPoints = 4, offset
    /// is 0.5 and y runs -0.75, -0.25, 0.25, 0.75, with each point turned about 2.4 radians
    /// further. Because the count is a float, 4.5 yields 5 points.
    /// </summary>
    public Vector3[] UniformPointsOnSphere(float numberOfPoints)
    {
        List<Vector3> points = new List<Vector3>();

        float increment = Mathf.PI * (3.0f - Mathf.Sqrt(5.0f));

        float offset = 2.0f / numberOfPoints;


        for (int i = 0; i < numberOfPoints; i++)
        {
            float y = ((i * offset) - 1) + (offset / 2);
            // r is the ring radius at height y, which keeps x² + y² + z² = 1.
            float r = Mathf.Sqrt(1 - y * y);

            float phi = i * increment;

            float x = Mathf.Cos(phi) * r;

            float z = Mathf.Sin(phi) * r;

            var point = new Vector3(x, y, z);

            // Exact duplicate points are skipped.
            if (!points.Contains(point))
                points.Add(point);
        }

        return points.ToArray();
    }

    protected virtual void Countdown()
    {
        // The frame on which timer first passes countdown only adds deltaTime, so the explosion
        // fires on the next frame.
        if (timer > countdown)
        {
            Explode();

            // Setting Exploding here also applies when Explode returned early on the hand-grenade
            // path.
            state = ExplosiveState.Exploding;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    protected virtual void ProcessExplosion()
    {
        // With the defaults (radiusSpeed 20, targetRadius 12), the explosion lasts about 0.6
        // seconds.
        if (currentRadius < targetRadius)
        {
            float delta = radiusSpeed * Time.deltaTime;

            currentRadius += delta;
            processingLimiter += delta;

            if (blastwaveInstance != null)
            {
                blastwaveInstance.transform.localScale = new Vector3(targetRadius, targetRadius, targetRadius);
                blastwaveInstance.GetComponent<Renderer>().material.SetFloat("_Alpha", targetRadius);
            }
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the effectiveRadius check below
            // still runs on this frame.
            Destroy(this.gameObject);

            if (blastwaveInstance != null)
            {
                Destroy(blastwaveInstance);
            }
        }

        // With the defaults (effectiveRadius 8, radiusSpeed 20), interaction passes only run
        // during roughly the first 0.4 seconds.
        if (currentRadius < effectiveRadius)
        {
            if (processingLimiter >= processingDelay)
            {
                processingLimiter = 0;

                EnvironmentInteraction();
                PlayerInteraction();
            }
        }
    }

    /// <summary>
    /// Pushes rigidbodies and queues shattering. With explosionPower 200, objects outside the
    /// DeadEnemies layer get a force of 60, dead enemies get 400 with a lower upward lift, and
    /// Glass-tagged bodies get 200/2500 = 0.08. Special-tagged bodies get no force.
    /// </summary>
    private void Shred(Collider col)
    {
        float shatterOdds = 1;

        if (col.gameObject.GetComponent<Rigidbody>() != null)
        {
            if (Random.value <= shatterOdds)
            {
                if (col.gameObject.tag != "Glass" && col.gameObject.tag != "Special")
                {
                    if (col.gameObject.layer != LayerMask.NameToLayer("DeadEnemies"))
                    {
                        col.gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionPower * 0.3f / shatterOdds, transform.position, targetRadius, 1.05f, ForceMode.Force);
                    }
                    else
                    {
                        col.gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionPower * 2f / shatterOdds, transform.position, targetRadius, 0.55f, ForceMode.Force);
                    }
                }
                else
                    if (col.gameObject.tag == "Glass")
                {
                    col.gameObject.GetComponent<Rigidbody>().AddExplosionForce(explosionPower / 2500 / shatterOdds, transform.position, targetRadius, 0.75f, ForceMode.Force);
                }
            }
        }

        GameObject hitObject = col.gameObject;

        if (UnityEngine.Random.value > 0)
            if (currentRadius < effectiveRadius)
            {
                Shatterable shatterable = hitObject.GetComponent<Shatterable>();

                if (shatterable != null)
                {
                    // Shatter requests are queued through ShatterableScheduler instead of being
                    // run immediately.
                    ShatterableScheduler.Add(new ShatterOrder().ShatterNoForce(shatterable));
                }

                BreakGlass breakGlass = hitObject.GetComponent<BreakGlass>();

                if (breakGlass != null)
                {
                    ShatterableScheduler.Add(new ShatterOrder().ShatterGlass(breakGlass, transform.position));
                }

                // An enemy's body part reached by the growing blast explodes with the enemy.
                BriraroAiBodyPart bodyPart = hitObject.GetComponent<BriraroAiBodyPart>();
                if (bodyPart != null && (hitObject.transform.position - transform.position).magnitude < currentRadius)
                {
                    bodyPart.ExploadReaction(hitObject.transform.position - transform.position);
                }
            }
    }

    private void PlayerInteraction()
    {
        if (player == null)
        {
            return;
        }

        var distance = (player.transform.position - transform.position).magnitude;

        // Anything at or beyond targetRadius is ignored. A kill needs distance below
        // effectiveRadius and the growing blast (currentRadius) to have reached the player.
        if (!(distance < targetRadius)) return;

        if (distance < effectiveRadius)
        {
            if (distance < currentRadius)
            {
                // A player who is already Dying is not killed again.
                if (MonoBehaviourSingleton<PlayerActionsBase>.Instance.state != PlayerState.Dying)
                {
                    player.GetComponent<PlayerActions>().Kill(transform.position);
                }
            }
        }
    }

    protected virtual void EnvironmentInteraction()
    {
        // The query uses targetRadius, so colliders beyond effectiveRadius still receive forces
        // from Shred on every pass.
        Collider[] cols = Physics.OverlapSphere(transform.position, targetRadius);

        foreach (Collider col in cols)
        {
            Shred(col);
        }
    }
}
