// Stand-in for Ultimate Fracturing (FracturedObject): the fractured object's settings; it fractures nothing here.
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public Material SplitMaterial;
}
