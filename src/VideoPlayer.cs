/*
 * Shows a movie on a screen material. The Movie and Opacity setters keep a local copy for their
 * getters and push the value to the material properties _MovieTex and _Opacity through
 * GetMaterialProperty. Start only looks up the shader property IDs for those two names.
 */
using UnityEngine;

public class VideoPlayer : CustomMaterialOnScreen
{
    private float opacity;
    private MovieTexture movie;

    private int movieTexID;
    private int opacityID;

    public MovieTexture Movie
    {
        get { return movie; }
        set
        {
            movie = value;
            GetMaterialProperty("_MovieTex").SetValue(movie);
        }
    }

    public float Opacity
    {
        get { return opacity; }
        set
        {
            opacity = value;
            GetMaterialProperty("_Opacity").SetValue(opacity);
        }
    }

    private void Start ()
    {
        movieTexID = Shader.PropertyToID("_MovieTex");
        opacityID = Shader.PropertyToID("_Opacity");
    }

    private void Update ()
    {
    }
}
