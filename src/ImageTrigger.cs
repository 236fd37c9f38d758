/*
 * Full-screen image trigger: after the first Player entry, OnGUI draws texture centered and fitted
 * to the screen by screenMode, and Update destroys the object once lifetime seconds have passed in
 * scaled or unscaled time.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Other/Image Trigger")]
[RequireComponent(typeof(BoxCollider))]
public class ImageTrigger : MonoBehaviour
{
    public Texture2D texture;
    public Material material;
    public ImageScreenMode screenMode;
    public float lifetime = 0.5f;
    public bool unscaledDelta = true;
    private bool activated = false;
    private float timer = 0.0f;

    void Awake()
    {
        // Forcing trigger mode makes the required BoxCollider raise OnTriggerEnter instead of
        // blocking the player.
        GetComponent<Collider>().isTrigger = true;
    }

    void Update()
    {
        if (activated)
        {
            if (unscaledDelta)
                timer += Time.unscaledDeltaTime;
            else
                timer += Time.deltaTime;
            if (timer > lifetime)
                Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (!activated)
            if (col.CompareTag("Player"))
                activated = true;
    }
    void OnGUI()
    {
        if (activated)
            DrawImage();
    }

    void DrawImage()
    {
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        float AspectTex = (float)texture.width / (float)texture.height;
        float AspectScreen = (float)Screen.width / (float)Screen.height;

        // Crop fits the whole texture inside the screen, Fill covers the screen and overflows,
        // Stretch keeps the full screen rect. For a 2:1 texture on 1920x1080 (aspect 1.78), Crop
        // sets height to 960 and Fill sets width to 2160; centering then gives y = 60 or x = -120.
        switch (screenMode)
        {
            case ImageScreenMode.Crop:
                if (AspectScreen < AspectTex)
                    rect.height = Mathf.Round(rect.width / AspectTex);
                else
                    rect.width = Mathf.Round(rect.height * AspectTex);
                break;
            case ImageScreenMode.Fill:
                if (AspectScreen < AspectTex)
                    rect.width = Mathf.Round(Screen.height * AspectTex);
                else
                    rect.height = Mathf.Round(Screen.width / AspectTex);
                break;
            case ImageScreenMode.Stretch:
                break;
        }
        rect.x = Mathf.Round((Screen.width - rect.width) / 2f);
        rect.y = Mathf.Round((Screen.height - rect.height) / 2f);

        Event currentEvent = Event.current;
        // OnGUI runs several times per frame for layout and input events, so drawing only on
        // Repaint draws the image once per frame.
        if (currentEvent == null || currentEvent.type == EventType.Repaint)
            Graphics.DrawTexture(rect, texture, material);
    }
}
