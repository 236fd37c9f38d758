/*
 * Shows a blank 1920×1080 texture on this object's material, flipped vertically, and blinks the
 * material tint between black and green.
 */
using UnityEngine;

public class ManualVideo : MonoBehaviour
{

    public Texture2D tex;
    Renderer renderer;

    int ticks = 5;
    // Use this for initialization
    void Start()
    {
        tex = new Texture2D(1920, 1080, TextureFormat.RGB24, false);
        tex.filterMode = FilterMode.Point;
        tex.Apply();

        renderer = GetComponent<Renderer>();
        renderer.material.color = Color.black;
        renderer.material.mainTexture = tex;
        renderer.material.mainTextureScale = new Vector2(1, -1);

    }

    // Update is called once per frame
    void Update()
    {
        // ticks starts at 5, so the first frame turns black. After that, green holds for five
        // frames (ticks 0, 9, 8, 7, 6) and black holds for five (ticks 5 down to 1).
        if (ticks == 0)
        {
            renderer.material.color = Color.green;
            ticks = 10;
        }

        if (ticks == 5)
        {
            renderer.material.color = Color.black;
        }

        ticks--;
    }
}
