// Stand-in for the engine standard assets image effects: the components hold their switch and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Antialiasing : MonoBehaviour
    {
    }

    public class DepthOfField : MonoBehaviour
    {
    }
}
