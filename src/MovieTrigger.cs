/*
 * Plays the attached movie after the first Player entry, ramping the material tint alpha and
 * AudioSource volume up and down by playback fraction, then destroys the object once playback
 * passes its end.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Other/Movie Trigger")]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MoviePlayer))]
[RequireComponent(typeof(AudioSource))]
public class MovieTrigger : MonoBehaviour
{
    public Material material;
    [Range(0f, 1f)]
    public float movieFadeIn = 0.1f;
    [Range(0f, 1f)]
    public float movieFadeOut = 0.9f;
    [Range(0f, 1f)]
    public float movieTransparency = 0.6f;

    private MoviePlayer moviePlayer;
    private AudioSource audioSource;
    private bool activated = false;

    void Awake()
    {
        moviePlayer = GetComponent<MoviePlayer>();
        audioSource = GetComponent<AudioSource>();
        if (material == null)
        {
            // Without an assigned material, a new additive particle material starts fully
            // transparent so nothing shows before playback.
            material = new Material(Shader.Find("Particles/Additive"));
            material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
        }
        else
        {
            // Copying keeps per-instance tint changes off the shared material asset.
            material = new Material(material);
        }
        moviePlayer.material = material;
        GetComponent<Collider>().isTrigger = true;
    }

    void Update()
    {
        if (activated)
        {
            // Fraction of the movie played. With movieFadeIn 0.1 and movieTransparency 0.6, at
            // 0.05 alpha is 0.3 and volume 0.5; between movieFadeIn and movieFadeOut nothing is
            // written, so the last fade-in values remain.
            float position = moviePlayer.videoTime / moviePlayer.lengthSeconds;
            if (position < movieFadeIn)
            {
                material.SetColor("_TintColor", new Color(1f, 1f, 1f, movieTransparency * position / movieFadeIn));
                audioSource.volume = position / movieFadeIn;
            }
            else if (position > movieFadeOut)
            {
                material.SetColor("_TintColor", new Color(1f, 1f, 1f, movieTransparency * (1 - position) / (1 - movieFadeOut)));
                audioSource.volume = (1 - position) / (1 - movieFadeOut);
            }
            // Beyond the end, alpha is zeroed before the object is destroyed.
            if (position > 1f)
            {
                material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (!activated)
            if (col.CompareTag("Player"))
            {
                moviePlayer.play = true;
                activated = true;
            }
    }
}
