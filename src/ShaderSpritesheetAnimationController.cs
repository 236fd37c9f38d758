using UnityEngine;

public static class ShaderSpritesheetAnimationController
{
    public static FrameMaterialID getSpritesheetShaderIDs()
    {
        FrameMaterialID ids = new FrameMaterialID();
        ids.mainTexture = Shader.PropertyToID("_MainTex");
        ids.mainTextureScaleOffset = Shader.PropertyToID("_MainTex_ST");
        ids.framesHorizontally = Shader.PropertyToID("_FramesHorizontally");
        ids.framesVertically = Shader.PropertyToID("_FramesVertically");
        ids.frame = Shader.PropertyToID("_Frame");
        return ids;
    }
}
