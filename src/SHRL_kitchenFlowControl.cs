/*
 * Waits for the level to load and fades it in; no further steps follow.
 */
using UnityEngine;

public class SHRL_kitchenFlowControl : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		StandardFadeIn(1);

	}
    
}
