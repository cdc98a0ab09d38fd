/*
 * Builds a flat grid mesh of xSize by ySize unit cells on the attached MeshFilter, at startup or
 * from the component's context menu. Vertices are laid out row by row, two triangles index each
 * cell, and UVs run from 0 to 1 across the grid.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]

public class SimpleWater : MonoBehaviour
{
    public int xSize;
    public int ySize;
    private Vector3[] vertices;
    private Mesh mesh;

    private void Start()
    {
        Generate();
    }

    [ContextMenu("Make Water")]
    private void Generate()
    {
        GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        mesh.name = "Procedural Grid";

        // There is one more vertex than cells on each axis: xSize 2 and ySize 1 give 3 × 2 = 6
        // vertices, at index y * (xSize + 1) + x.
        vertices = new Vector3[(xSize + 1) * (ySize + 1)];
        for (int i = 0, y = 0; y <= ySize; y++)
        {
            for (int x = 0; x <= xSize; x++)
            {
                vertices[i] = new Vector3(x, 0, y);
                i++;
            }
        }
        mesh.vertices = vertices;

        int[] triangles = new int[xSize * ySize * 6];
        // vi skips one extra vertex at the end of each row, because a row has xSize + 1 vertices
        // but only xSize cells.
        for (int ti = 0, vi = 0, y = 0; y < ySize; y++, vi++)
        {
            for (int x = 0; x < xSize; x++, ti += 6, vi++)
            {
                triangles[ti] = vi;
                triangles[ti + 3] = triangles[ti + 2] = vi + 1;
                // vi + xSize + 1 is the vertex one row above vi, and vi + xSize + 2 is the vertex
                // above and to its right.
                triangles[ti + 4] = triangles[ti + 1] = vi + xSize + 1;
                triangles[ti + 5] = vi + xSize + 2;
            }
        }
        mesh.triangles = triangles;

        Vector2[] uv = new Vector2[vertices.Length];
        Vector4[] tangents = new Vector4[vertices.Length];
        Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);
        for (int i = 0, y = 0; y <= ySize; y++)
        {
            for (int x = 0; x <= xSize; x++, i++)
            {
                vertices[i] = new Vector3(x, y);
                uv[i] = new Vector2((float)x / xSize, (float)y / ySize);
                tangents[i] = tangent;
            }
        }
        mesh.uv = uv;

        mesh.tangents = tangents;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }
}
