/*
 * Sets up the intermediate area with ZwischenObjects and Item, waits 999 seconds, then loads the
 * "BeltatixVR_SHMUP" VR level with null as the second argument.
 */
using UnityEngine;

public class BeltatixVR_KitchenFlowControl : LevelTimeline
{
	public GunPickup Item;
	public GameObject ZwischenObjects;
	public GameObject LookAtTeleport1;
	public GameObject TeleportTo1;
	void Start ()
	{
		Init ();	
		PrepareZwischenplatzAndWaitForActivation(ZwischenObjects,Item,"dodge\nthis");

		Wait(999);
		LoadLevelVR("BeltatixVR_SHMUP", null);
	}
    
}
