/*
 * Sets the "startGarbageCrasher" trigger on animatorButton on any collision, when activateButton
 * is called, or in any frame where K is pressed.
 */
using UnityEngine;

public class garbageButton : MonoBehaviour
{
    public Animator animatorButton;

	void OnCollisionEnter(Collision collision)
	{
	
			animatorButton.SetTrigger("startGarbageCrasher");
		
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.K)) { animatorButton.SetTrigger ("startGarbageCrasher"); }
	}

    public void activateButton()
    {
        animatorButton.SetTrigger("startGarbageCrasher");
    }
}
