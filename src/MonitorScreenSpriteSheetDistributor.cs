/*
 * Exposes inspector-set spritesheet settings through the base getters, so a switcher passes them
 * unchanged to its monitor controllers.
 */
using UnityEngine;

public class MonitorScreenSpriteSheetDistributor : MonitorScreenDistributorDefinition
{
	public Texture textureOnScreen;

	/// <summary>
	/// Columns of the sheet; controllers take columns times rows as the frame count, so neither
	/// should be zero.
	/// </summary>
	public int framesHorizontally = 1;

	public int framesVertically = 1;

	public float framesPerSecond = 24f;

	public bool unscaledTime;

	/// <summary>
	/// Scaled by each monitor's position in MonitorScreenController to shift its starting frame.
	/// </summary>
	public float positionOffset;

	public override Texture overridableGetTexture()
	{
		return this.textureOnScreen;
	}

	public override float overridableGetFPS()
	{
		return this.framesPerSecond;
	}

	public override int overridableGetFramesVertically()
	{
		return this.framesVertically;
	}

	public override int overridableGetFramesHorizontally()
	{
		return this.framesHorizontally;
	}

	public override bool overridableGetIsUnscaledTime()
	{
		return this.unscaledTime;
	}

	public override float overridableGetPositionOffsetScale()
	{
		return this.positionOffset;
	}
}
