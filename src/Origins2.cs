/*
 * In Awake, searches all descendants of LevelFlowControls, including inactive ones, and activates
 * the first one named LevelFlowControlOrigins_2, if one is found.
 */
using System.Linq;
using UnityEngine;

public class Origins2 : HackerControlBase
{
    void Awake()
    {
        var parentObject = GameObject.Find("LevelFlowControls");
	    var children = parentObject.GetComponentsInChildren<Transform>(true);
	    Transform target = children.FirstOrDefault(x => x.gameObject.name.Equals("LevelFlowControlOrigins_2"));
	    if (target != null)
	    {
		    target.gameObject.SetActive(true);
	    }
    }

    void Update()
    {
    }
}
