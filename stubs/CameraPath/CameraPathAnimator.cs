// Stand-in for Camera Path Animator (asset): plays its path for pathTime seconds of game time; the path itself is
// scene data that doesn't ship, so the animated object stays where it is.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
    public float pathTime = 10f;

    private float _played = -1f;

    public bool isPlaying
    {
        get { return _played >= 0f; }
    }

    public void Play()
    {
        _played = 0f;
    }

    private void Update()
    {
        if (_played < 0f)
            return;
        _played += Time.deltaTime;
        if (_played >= pathTime)
            _played = -1f;
    }
}
