/*
 * On Player entry, sets the ending flag on the first LevelFlowControl found and removes this
 * trigger; with none found the trigger stays and can fire again.
 */
using UnityEngine;

public class LevelEnderTrigger : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
	
	}
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
		    var Flow = FindObjectOfType<LevelFlowControl>();
			if (Flow)
		    {
		        Flow.ENDINGTRIGGER = true;
                Destroy(gameObject);
            }
		}
	}
    

}
