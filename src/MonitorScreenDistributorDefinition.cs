/*
 * Base class whose virtual hooks a MonitorScreenDistributorSwitcher calls to fetch a screen's
 * texture and animation specs and to play, pause or stop it; the defaults describe a single frame
 * with no texture at 1 fps in unscaled time.
 */
using System;
using UnityEngine;

public class MonitorScreenDistributorDefinition : MonoBehaviour
{
	public string distributorName;

	public Action OnFinish;

	public Vector3 TargetPosition;

	public virtual void overridableUpdateOutput()
	{
	}

	public virtual void overridableAwake()
	{
	}
	
	public virtual void overridableOnPlay()
	{
	}
	
	public virtual void overridableOnStop()
	{
	}
	
	public virtual void overridableOnPause()
	{
	}
	
	public virtual Texture overridableGetTexture()
	{
		return null;
	}
	
	public virtual float overridableGetFPS()
	{
		return 1f;
	}

	public virtual int overridableGetFramesVertically()
	{
		return 1;
	}

	public virtual int overridableGetFramesHorizontally()
	{
		return 1;
	}

	public virtual bool overridableGetIsUnscaledTime()
	{
		return true;
	}

	public virtual float overridableGetPositionOffsetScale()
	{
		return 0f;
	}
}
