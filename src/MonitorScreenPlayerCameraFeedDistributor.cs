/*
 * Feeds the monitors the global monitor texture held by the GlobalShaderValueControl singleton.
 */
using UnityEngine;

public class MonitorScreenPlayerCameraFeedDistributor : MonitorScreenDistributorDefinition
{
	public override Texture overridableGetTexture()
	{
		return MonoBehaviourSingleton<GlobalShaderValueControl>.Instance.GlobalMonitorTexture;
	}
}
