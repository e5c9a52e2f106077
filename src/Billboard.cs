/*
 * Runs in edit mode and defines a helper that builds a width-by-height quad as a child object,
 * with its own mesh, normals, UVs and a MeshRenderer.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Billboard : MonoBehaviour {

    [SerializeField]
    private float width = 1;
    [SerializeField]
    private float height = 1;

    private void CreateBillBoardInChindren()
    {
        GameObject child = new GameObject(gameObject.name);
        child.transform.SetParent(transform);
        MeshFilter meshFilter = child.AddComponent<MeshFilter>();
        Mesh mesh = new Mesh();
        meshFilter.mesh = mesh;

        // Corners in order: 0 bottom-left, 1 bottom-right, 2 top-left, 3 top-right, all at z 0,
        // with the origin at a corner rather than the centre.
        Vector3[] POINTS = new Vector3[4];
        POINTS[0] = new Vector3(0, 0, 0);
        POINTS[1] = new Vector3(width, 0, 0);
        POINTS[2] = new Vector3(0, height, 0);
        POINTS[3] = new Vector3(width, height, 0);
        mesh.vertices = POINTS;

        // Triangles 0-2-1 and 2-3-1 wind clockwise seen from -Z, the side Unity renders, which
        // matches the -forward normals.
        int[] TRIS = new int[6];
        TRIS[0] = 0;
        TRIS[1] = 2;
        TRIS[2] = 1;
        TRIS[3] = 2;
        TRIS[4] = 3;
        TRIS[5] = 1;
        mesh.triangles = TRIS;

        Vector3[] NORMALS = new Vector3[4];
        NORMALS[0] = -Vector3.forward;
        NORMALS[1] = -Vector3.forward;
        NORMALS[2] = -Vector3.forward;
        NORMALS[3] = -Vector3.forward;
        mesh.normals = NORMALS;

        Vector2[] UVs = new Vector2[4];
        UVs[0] = new Vector2(0, 0);
        UVs[1] = new Vector2(1, 0);
        UVs[2] = new Vector2(0, 1);
        UVs[3] = new Vector2(1, 1);
        mesh.uv = UVs;

        child.AddComponent<MeshRenderer>();
    }
}
