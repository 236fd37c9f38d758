/*
 * Start stops and disables the PlayerController on the object tagged Player. Update loads the next
 * scene by build index while the right bumper is held or on an Action1 press. ActivateSubtitle
 * shows a start prompt when it is called.
 */
using UnityEngine;
using Assets.Scripts;

public class IntermissionScreen : MonoBehaviour {

    public IntermissionScreen()
    {
       
    }
	// Use this for initialization
	void Start () {

        GameObject playerGO = GameObject.FindWithTag("Player").gameObject;
        playerGO.GetComponent<PlayerController>().Stop();
        playerGO.GetComponent<PlayerController>().enabled=false;
	}

    public void ActivateSubtitle(){
        TextManager.SetSubtitle("click to start");
    }
    // Update is called once per frame
    void Update()
    {

        if (InControl.InputManager.ActiveDevice.RightBumper.IsPressed || InControl.InputManager.ActiveDevice.Action1.WasPressed)
        {
            Application.LoadLevel(Application.loadedLevel + 1);
            
        }
    }


}
