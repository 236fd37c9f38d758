/*
 * Rendering test that creates a cube primitive rotated by Euler (60, 45, 45) and placed 100 units
 * along z with its renderer on. It swaps the default collider for a MeshCollider, then stores the
 * object in the base field a with its label.
 */
using System;
using UnityEngine;

public class APPcube : SHGUIrenderingtestbase {
    public APPcube() : base("cube-VR-test-by-3.14") {
        a = GameObject.CreatePrimitive(PrimitiveType.Cube);
        a.transform.rotation = Quaternion.Euler(new Vector3(60f, 45f, 45f));
        a.GetComponent<Renderer>().enabled = true;
        a.transform.position = new Vector3(0f, 0f, 100f);
        UnityEngine.Object.Destroy(a.GetComponent<Collider>());
        a.AddComponent<MeshCollider>();
        label = "CUBEVIRTUALREALITY";
    }
}
