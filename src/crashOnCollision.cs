/*
 * Makes a moving object lethal on contact. Glass it hits is broken and scattered; otherwise,
 * depending on CrashPlayer and CrashEnemies, it can kill the player or explode enemy bodies while
 * it has velocity or while its parent Animation plays. Start caches the Rigidbody, a parent
 * Animation, and an Animator from this object or a parent. Trigger entries use animation progress
 * to decide whether the object still counts as moving. Awake turns off the mesh colliders under
 * animatedPrefab.
 */
using UnityEngine;

public class crashOnCollision : MonoBehaviour
{
	public bool CrashPlayer;
	public bool hasAnimation;
	public bool CrashEnemies;
	public GameObject animatedPrefab;

	Animator animator;
	Animation animation;
	private Rigidbody rB;
	/// <summary>
	/// Result of the last trigger check; it is set and read only in OnTriggerEnter.
	/// </summary>
	bool isMoving;

	void Update ()
	{
		
	}
	/// <summary>
	/// Disables each MeshCollider that GetComponentsInChildren returns under animatedPrefab, which
	/// by default covers active ones only; nothing is done when animatedPrefab is null.
	/// </summary>
	void Awake()
	{
		if (animatedPrefab != null) 
		{
			foreach (Collider meshCollider in animatedPrefab.GetComponentsInChildren<MeshCollider>()) 
			{
				meshCollider.enabled = false;
			}
		}

	}


	// Use this for initialization
	void Start ()
	{
		


		// animation is searched on this object and its parents. It stays null when none is found,
		// which skips the animation check in OnCollisionEnter.
		if (gameObject.GetComponentInParent<Animation> () != null) {
			animation = gameObject.GetComponentInParent<Animation> ();
		}
		//RECIEVE THE RIGIDBODY ---------------------------------------------------------------------------
		if (gameObject.GetComponent<Rigidbody> () != null) {
			rB = gameObject.GetComponent<Rigidbody> ();
		} else {
			Debug.Log ("Attach RigidBody");
		}
		// animator prefers a component on this object and falls back to the nearest parent. When
		// both are null, OnTriggerEnter checks the Animation on this object instead.
		if (gameObject.GetComponent<Animator> () != null) {
			animator = gameObject.GetComponent<Animator> ();
		} else {
			animator = gameObject.GetComponentInParent<Animator>();
		}

	}

	void OnCollisionEnter(Collision collision)//USE THIS METHOD BECAUSE PLAYER IS NOT A TRIGGER
	{
		// Glass takes priority: when the hit object has BreakGlass, only the break and scatter
		// run, and none of the kill checks below.
		BreakGlass potenialGlass = collision.gameObject.GetComponent<BreakGlass> ();
		if (potenialGlass != null) {
			potenialGlass.Break ();
			// Scattering starts at the first contact point and pushes against this object's
			// direction of travel with length 50; a velocity of (0,0,4) gives (0,0,-50).
			potenialGlass.InitRadialScattering (collision.contacts [0].point, rB.velocity.normalized * -50f);
		} else {
			// Any nonzero speed counts as moving, and the player is recognised only by the exact
			// name "_Player".
			if (rB.velocity.magnitude > 0) {
				if (CrashPlayer && (collision.gameObject.name == "_Player")) {
					MonoBehaviourSingleton<PlayerActionsBase>.Instance.Kill (transform.position, true, true, false);
				}


			}
			if ((rB.velocity.magnitude > 0) && (CrashEnemies)) {
				//ENEMY DESTROY
				GameObject hitObject = collision.gameObject;
				// Enemies are found through a BriraroAiBodyPart on the hit object or one of its
				// parents, and ExplodeParent is called on it.
				if ((hitObject.GetComponentInParent<BriraroAiBodyPart> () != null))        {
					hitObject.GetComponentInParent<BriraroAiBodyPart> ().ExplodeParent ();
				}

			}
		
			// A playing parent Animation also kills the player, with the third Kill argument false
			// rather than true. In one collision both this kill and the velocity kill can be
			// attempted.
			if ((animation != null) && (animation.isPlaying)) {
				if (CrashPlayer && (collision.gameObject.name == "_Player")) {
					MonoBehaviourSingleton<PlayerActionsBase>.Instance.Kill (transform.position, true, false, false);
				}
			}
		
			// With hasAnimation set, every collision that is not with glass freezes all Rigidbody
			// position and rotation.
			if (hasAnimation) {
				rB.constraints = RigidbodyConstraints.FreezeAll;
			}
		}
	}





	void OnCollisionExit(Collision collision)
	{

	}


	void OnTriggerEnter(Collider other)
	{
		if (animator != null) {
			// normalizedTime below 1 means the first pass of the layer 0 state is unfinished; a
			// looping state goes past 1 after its first loop.
			isMoving = animator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1;
		} else if (GetComponent<Animation> () != null) {
			//if the normalized time is smaller then 1 then the animation is playing
			isMoving = GetComponent<Animation> () [GetComponent<Animation> ().clip.name].normalizedTime < 1;
		}
		// When neither animator nor an Animation exists, isMoving keeps its earlier value, which
		// starts as false.
		if (isMoving) {
			// Here the player is matched by a collider named "MeleeHitbox" rather than "_Player".
			if (CrashPlayer && (other.gameObject.name == "MeleeHitbox")) {
				MonoBehaviourSingleton<PlayerActionsBase>.Instance.Kill (transform.position, true, false, false);
			}
		} else {
			//if sphereCollider is attached then disable after animation
			if (gameObject.GetComponent<SphereCollider> ()) {
				// Once motion has finished, a SphereCollider on this object is switched off, so
				// later entries through it no longer fire.
				gameObject.GetComponent<SphereCollider> ().enabled = false;
			}
		}
	}



}
