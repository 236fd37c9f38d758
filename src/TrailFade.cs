/*
 * Fades the TrailRenderer's material tint alpha linearly from 1 to 0 over fadeTime seconds from
 * Awake, then destroys the trail renderer and disables this component.
 */
using UnityEngine;

public class TrailFade : MonoBehaviour
{

    private TrailRenderer trailRenderer;
    public float fadeTime = 0.2f;

    void Awake()
    {
        trailRenderer = gameObject.GetComponent<TrailRenderer>();
        if (!trailRenderer)
        {
            Debug.Log("Nothing to do here");
            // Destroy(this) removes only this component; the GameObject stays.
            Destroy(this);
        }
        else
        {
            // Only the rgb of this color is reused; its alpha is replaced by the fade.
            initialColor = trailRenderer.material.GetColor("_TintColor");
            
        }

        spawnTime = Time.time;

    }
    private float spawnTime;
    private Color initialColor;
    void Update()
    {
        if (trailRenderer)
        {
            // With fadeTime 0.2, alpha is 0.75 at 0.05 seconds after spawn; it can dip below zero
            // on the last frame before removal.
            trailRenderer.material.SetColor("_TintColor", new Color(initialColor.r, initialColor.g,
                initialColor.b, 1 - (Time.time - spawnTime ) / fadeTime));
            if (Time.time - spawnTime > fadeTime)
            {
                Destroy(trailRenderer);

                enabled = false;
            }
        }
    }
}
