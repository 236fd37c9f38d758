/*
 * Renders a 3D model as shaded text by casting one ray per screen cell against every triangle of
 * the model. The constructor flattens the meshes of the "mad" Resources prefab into a triangle
 * list and derives per-cell ray steps from the field of view and the SHGUI resolution. Redraw sets
 * each cell's character and color digit from the distance to the nearest hit found. Between
 * redraws, the keyboard handler moves and turns the camera. IntersectTriangle is a Möller–Trumbore
 * style ray–triangle test that returns -1 on a miss.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Three triangle corners in mesh index order; IntersectTriangle reads them by position.
/// </summary>
internal class VrPolygon
{
    public List<Vector3> Vertices = new List<Vector3>();

    public VrPolygon(Vector3 one, Vector3 two, Vector3 three)
    {
        Vertices.Add(one);
        Vertices.Add(two);
        Vertices.Add(three);
    }
}

public class AppRaycast : SHGUIappbase
{
    /// <summary>
    /// Eighteen characters, from lightest at index 0 to densest at index 17; the index is chosen
    /// from hit distance.
    /// </summary>
    private const string shading = "░░░░░░░░░▒▒▒▓▓▓███";
    private const float renderDistance = 15f;
    /// <summary>
    /// Used both as the intersection tolerance and as the vertical step for Q and E.
    /// </summary>
    private const float EPSILON = 0.1f;

    
    private Vector3 CameraPosition = new Vector3(-0f, -1.5f, 0f);
    private Vector3 CameraDirection = new Vector3(0f, 0f, 1f);
    /// <summary>
    /// A 180-degree yaw, so the camera starts out looking down negative z.
    /// </summary>
    private Quaternion CameraRotation = Quaternion.Euler(0f, 180f, 0f);

    float fovH = 3f;
    float fovV = 3f;
    private float xRayStep;
    private float yRayStep;

    private int halfXRes;
    private int halfYRes;

    private bool drawDebug = false;
    
    private List<VrPolygon> polygons = new List<VrPolygon>();

    public AppRaycast() : base("raycaster", true)
    {
        PreparePolygons();
        // With a field of view of 3, the offsets added to the forward vector span about -1.5 to
        // 1.5, roughly 56 degrees either side of forward.
        xRayStep = fovV / MonoBehaviourSingleton<SHGUI>.Instance.resolutionX;
        yRayStep = fovH / MonoBehaviourSingleton<SHGUI>.Instance.resolutionY;
        
        halfXRes = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2;
        halfYRes = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2;
    }

    private void PreparePolygons()
    {
        // Instantiates a copy to read its meshes and destroys it once the triangles are copied.
        var model = Object.Instantiate(Resources.Load("mad")) as GameObject;

        var meshFilters = model.GetComponentsInChildren<MeshFilter>();
        foreach (var meshFilter in meshFilters)
        {
            Vector3[] vertices = meshFilter.mesh.vertices;
            for (int m = 0; m < meshFilter.mesh.subMeshCount; m++)
            {
                int[] indices = meshFilter.mesh.GetIndices(m);
                // Indices are taken three at a time as triangles.
                for (int i = 0; i < indices.Length; i += 3)
                {
                    polygons.Add(new VrPolygon(vertices[indices[i]], vertices[indices[i + 1]], vertices[indices[i + 2]]));
                }
            }
        }

        Object.Destroy(model);
        Debug.Log("polyCount: " + polygons.Count);

    }

    public override void Update()
    {
        base.Update();
    }

    public override void Redraw(int offx, int offy)
    {
        Ray ray = new Ray();
        float closestPolygonDistance = float.MaxValue;
        ray.origin = CameraPosition;
        char colorDigit;
        for (int x = 0; x < MonoBehaviourSingleton<SHGUI>.Instance.resolutionX; x++)
        {
            for (int y = 0; y < MonoBehaviourSingleton<SHGUI>.Instance.resolutionY; y++)
            {
                closestPolygonDistance = float.MaxValue;
                // Each ray is the forward vector shifted sideways and upward by the cell's offset
                // from the screen center, then turned by the camera rotation.
                ray.direction = CameraRotation *(CameraDirection + new Vector3((x - halfXRes) * xRayStep, (y - halfYRes) * yRayStep, 0));
                // Every triangle is tested for every cell, so cost grows with cells times
                // triangles.
                for (int i = 0; i < polygons.Count; i++)
                {
                    var polygon = polygons[i];
                    float tempDistance = IntersectTriangle(ref polygon, ray, closestPolygonDistance);
                    if (tempDistance >= 0f && tempDistance < closestPolygonDistance)
                    {
                        closestPolygonDistance = tempDistance;
                        // Stops searching once a hit lies closer than 2 units, since the hitShade > 14
                        // test only passes for the nearest shades.
                        int hitShade = shading.Length - 1 - Mathf.Clamp((int)(tempDistance/2f), 0, shading.Length - 1);
                        // hitShade exceeds 14 only when (int)(distance / 2) is at most 2, that is,
                        // for a distance below 6; for example, 5.9 gives 17 - 2 = 15.
                        if (hitShade > 14)
                        {
                            break;
                        }
                    }
                }

                // A cell with no hit keeps float.MaxValue and is left as it was drawn before.
                if (closestPolygonDistance >= 0f && closestPolygonDistance < 1000f)
                {
                    // Squaring makes shading darken faster with range. Distance 3 gives 9, (int)(9
                    // / 2) = 4, shade index 13 ('▓') and color digit '4'; distance 1 gives index
                    // 17 ('█') and digit '8'.
                    closestPolygonDistance *= closestPolygonDistance;
                    int shadeId = shading.Length - 1 - Mathf.Clamp((int)(closestPolygonDistance/2f), 0, shading.Length - 1);
                    char shadeChar = shading[shadeId];
                    shadeId = Mathf.Clamp(shadeId - 9, 1, 9);
                    colorDigit = shadeId.ToString()[0];
                    MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront(shadeChar, x, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - y, colorDigit);
                }

            }
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut)
        {
            return;
        }

        if (key == SHGUIinput.up)
        {
            // Steps a tenth of the rotated forward vector per key event.
            CameraPosition += CameraRotation * CameraDirection / 10f;
        }
        
        if (key == SHGUIinput.down)
        {
            CameraPosition -= CameraRotation * CameraDirection / 10f;
        }
        
        if (key == SHGUIinput.left)
        {
            // Each key event yaws the camera by 2 degrees.
            CameraRotation *= Quaternion.Euler(0f, -2f, 0f);
        }
        
        if (key == SHGUIinput.right)
        {
            CameraRotation *= Quaternion.Euler(0f, 2f, 0f);
        }

        // Q and E are read from Unity input directly rather than through the key argument.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            CameraPosition.y -= EPSILON;
        }
        
        if (Input.GetKeyDown(KeyCode.E))
        {
            CameraPosition.y += EPSILON;
        }



        if (key == SHGUIinput.esc)
        {
            MonoBehaviourSingleton<SHGUI>.Instance.PopView();
        }
        
        if (key == SHGUIinput.enter)
        {
            drawDebug = !drawDebug;
        }
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut)
        {
            return;
        }
    }

    private float IntersectTriangle(ref VrPolygon triangle, Ray direction, float closestDistance = float.MaxValue)
    {
        Vector3 p0 = triangle.Vertices[0];
        Vector3 p1 = triangle.Vertices[1];
        Vector3 p2 = triangle.Vertices[2];
        Vector3 rayOrigin = direction.origin;
        Vector3 rayDir = direction.direction;

        Vector3 e1, e2, t;
        float det, u, v;
        
        e1 = p1 - p0;
        e2 = p2 - p0;
        Vector3 p = Vector3.Cross(rayDir, e2);
        det = Vector3.Dot(e1, p);

        // A determinant within 0.1 of zero treats the ray as parallel to the triangle's plane and
        // reports a miss.
        if (det > -EPSILON && det < EPSILON) return -1f;
        
        float invDet = 1.0f / det;

        t = rayOrigin - p0;
        // u and v are the hit's barycentric coordinates; the hit lies inside the triangle only
        // when both are non-negative and sum to at most 1.
        u = Vector3.Dot(t, p) * invDet;
        
        if (u < 0f || u > 1f) return -1f;

        Vector3 q = Vector3.Cross(t, e1);
        
        v = Vector3.Dot(rayDir, q) * invDet;
        
        if (v < 0.0f || u + v > 1.0f) return -1f;

        float dist = Vector3.Dot(e2, q) * invDet;
        // Hits behind the origin or within 0.1 of it are reported as misses.
        if (dist > EPSILON)
        {
            
            return dist;
        }

        return -1f;

    }
}
