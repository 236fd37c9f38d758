/*
 * Adds nothing to the base definition, so it supplies the null texture and single-frame defaults.
 */
using UnityEngine;

public class MonitorScreenSHMenuDistributor : MonitorScreenDistributorDefinition
{
}
