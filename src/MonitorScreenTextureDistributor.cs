/*
 * Supplies one static texture while frame grid, fps and timing keep the base single-frame
 * defaults.
 */
using UnityEngine;

public class MonitorScreenTextureDistributor : MonitorScreenDistributorDefinition
{
	public Texture screenTexture;

	public override Texture overridableGetTexture()
	{
		return this.screenTexture;
	}
}
