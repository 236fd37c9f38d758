// Stand-in for UnityEngine.ScriptableObject: a data asset; Resources.Load fills one from its JSON file under src/Resources.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
