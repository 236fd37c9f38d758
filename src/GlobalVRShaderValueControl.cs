using UnityEngine;

/// <summary>
/// Holds the VR shaders' shared values: how far the level has appeared around the player (the loading progress, 0
/// hidden to 1 shown) and the point it appears from (the epicentrum). Each is sent to the shaders as a global when it
/// changes, so a value set straight on Shader in between is left alone until this one changes again.
/// </summary>
public class GlobalVRShaderValueControl : MonoBehaviourSingleton<GlobalVRShaderValueControl>
{
    public float GlobalVRLoadingProgress;

    public float LoadingProgressUpdatedExternally;

    public Vector3 GlobalVRLoadingEpicentrum;

    private float sentLoadingProgress = -1f;

    private Vector3 sentEpicentrum;

    private void Update()
    {
        if (sentLoadingProgress != GlobalVRLoadingProgress)
        {
            Shader.SetGlobalFloat("_GlobalVRLoadingProgress", GlobalVRLoadingProgress);
            sentLoadingProgress = GlobalVRLoadingProgress;
        }
        if (sentEpicentrum != GlobalVRLoadingEpicentrum)
        {
            Shader.SetGlobalVector("_GlobalVRLoadingEpicentrum", GlobalVRLoadingEpicentrum);
            sentEpicentrum = GlobalVRLoadingEpicentrum;
        }
    }
}
