/*
 * Puts an interactable, centred LAST STOP popup on top of SHGUI with no display wait, then sets up
 * a loading tunnel with a 15-second timeout and the largest possible fade-in speed.
 */
using UnityEngine;

public class Tower00:ConsoleScriptBase
{
	
	void Start () 
	{
		APPingamepopup popup;

		APPingamepopup pp = new APPingamepopup("LAST STOP",SHAlign.Center,false);
		pp.moveToTop = true;
		pp.waitBeforeDisplay = 0;
		popup = pp;
		popup.SetInteractable(true);

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(popup);

		AppLoadingTunnel tunnel = new AppLoadingTunnel();
		tunnel.direction=true;
		tunnel.timeout=15f;
		tunnel.overrideFadeInSpeed = float.MaxValue;
	}
	
	void Update () 
	{
	
	}
}
