using System;
using UnityEngine;

/// <summary>
/// One shattering queued on the ShatterableScheduler: a Shatterable falling apart without a push,
/// or a glass pane broken with its shards flying away from a point.
/// </summary>
public class ShatterOrder
{
    private Action shatter;

    public ShatterOrder ShatterNoForce(Shatterable shatterable)
    {
        shatter = () =>
        {
            if (shatterable != null)
            {
                shatterable.ShatterNoForce();
            }
        };
        return this;
    }

    public ShatterOrder ShatterGlass(BreakGlass glass, Vector3 origin)
    {
        shatter = () =>
        {
            if (glass != null)
            {
                glass.Break();
                glass.InitRadialScattering(origin, Vector3.zero);
            }
        };
        return this;
    }

    public void Execute()
    {
        if (shatter != null)
        {
            shatter();
        }
    }
}
