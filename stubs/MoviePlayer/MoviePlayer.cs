// Stand-in for the movie-player asset (MoviePlayer, MoviePlayerBase): plays a movie by its clock; no frames are decoded.
using UnityEngine;

public class MoviePlayerBase : MonoBehaviour
{
    public enum ScreenMode
    {
        KeepAspectRatio
    }

    public Material material;

    public bool play;

    public float videoTime;

    public float lengthSeconds;
}

public class MoviePlayer : MoviePlayerBase
{
    private void Update()
    {
        if (play)
        {
            videoTime += Time.deltaTime;
        }
    }
}
