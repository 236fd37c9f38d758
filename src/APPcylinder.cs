/*
 * Rendering test that creates a cylinder primitive at 100 units along z with its renderer
 * disabled. Its rotation comes from a random point inside the unit sphere scaled by 360 and used
 * as Euler angles. It keeps its default collider.
 */
using System;
using UnityEngine;

public class APPcylinder : SHGUIrenderingtestbase {
    public APPcylinder() : base("cylinder-VR-test-by-3.14") {
        a = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        a.transform.rotation = Quaternion.Euler(UnityEngine.Random.insideUnitSphere * 360f);
        a.GetComponent<Renderer>().enabled = false;
        a.transform.position = new Vector3(0f, 0f, 100f);
        label = "CYLINDERVIRTUALREALITY";
    }
}
