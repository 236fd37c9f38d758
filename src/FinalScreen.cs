/*
 * On Start, moves the Subtitle1 child of the _TextOverlay TextManager to its local origin, sets
 * two fixed subtitle lines, and places the first one at world height -0.41.
 */
using UnityEngine;
using Assets.Scripts;

public class FinalScreen : MonoBehaviour {

    public FinalScreen()
    {
       
    }
	// Use this for initialization
	void Start () {

        TextManager tm = GameObject.Find("_TextOverlay").GetComponent<TextManager>();
        GameObject subtitleGO = tm.transform.Find("Subtitle1").gameObject;
        subtitleGO.transform.localPosition = Vector3.zero;

        TextManager.SetSubtitle("GALLARIX Kickstarter - coming in April!");
        TextManager.THIS.Subtitle1.transform.position = new Vector3(0, -0.41f, 0);
        TextManager.SetSubtitle2("Visit game.example / @ExampleGame on Twitter / ExampleGame on Facebook");
	}
 
	// Update is called once per frame
	void Update () {
	
	}


}
