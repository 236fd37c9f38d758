/*
 * Assigns the Red or Black material to every Renderer that GetComponentsInChildren finds on this
 * object and its active children.
 */
using UnityEngine;


public class MaterialSwitcher : MonoBehaviour
{
    public Material Black;
    public Material Red;

    public void MaterialSwitch(bool red)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; i++)
        {
            if (red == true)
            {
                renderers[i].material = Red;
            }
            else
            {
                renderers[i].material = Black;
            }
        }
    }

}
