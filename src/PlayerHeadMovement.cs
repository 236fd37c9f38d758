using UnityEngine;

public class PlayerHeadMovement : MonoBehaviour {

	private Animator anim;                              // A reference to the animator on the character

	private CharacterController characterController;
	private PlayerController playerController;         // Reference to the PlayerController script

    void Awake(){
      // Cached once; the Animator must be on this same object.
      anim = GetComponent<Animator>();
   }

   // Use this for initialization
   void Start () {
   	
   }
	
	// Update is called once per frame
	void Update () {
      Animate();
	}

	void Animate() {
      // The animator needs a float parameter named "Timescale"; pausing sends zero.
      anim.SetFloat("Timescale", Time.timeScale);
   }

}
