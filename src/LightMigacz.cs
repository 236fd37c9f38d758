/*
 * Makes an attached Light flicker by choosing a new random intensity each frame.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class LightMigacz : MonoBehaviour
{
    private Light target;
    private float startIntensity;

    public void Start()
    {
        target = gameObject.GetComponent<Light>();
        if (target != null)
        {
            startIntensity = target.intensity;
        }
    }

    public void Update()
    {
        if (target != null)
        {
            // Ranges from the starting intensity up to 1.5 times it, so a start of 2 gives values
            // from 2 to 3.
            target.intensity = startIntensity + (0.5f * startIntensity) * Random.value;
        }
    }
}
