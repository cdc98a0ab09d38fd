using UnityEngine;

public class PathCreator : MonoBehaviour {

    public Terrain terrain; // Assign in inspector 

    public float pathWidth = 10f;   // Adjust path width
    public float pathHeightOffset = -5f;  // Adjust how deep the path is

    public Vector3 pathStart = new Vector3(0, 0, 0f); // Start position
    public Vector3 pathEnd = new Vector3(0f, 0, 100); // End position

    void Start() {
        int terrainSize = terrain.terrainData.heightmapResolution;
        float[,] heights = terrain.terrainData.GetHeights(0, 0, terrainSize, terrainSize);

        Vector3 pathDirection = (pathEnd - pathStart);
        float pathLength = pathDirection.magnitude;
        pathDirection.Normalize();

        for (int x = 0; x < terrainSize; x++) {

            // Fraction along the path, clamped to 0..1: start (0,0,0), end (0,0,100), x = 50 gives
            // 0.5.
            float progress = Mathf.Clamp01(Vector3.Dot(pathDirection, new Vector3(0, 0, x) - pathStart) / pathLength);
            // The path is in heightmap samples and the lookup takes 0..1 coordinates; its height in
            // world units is turned back into the heightmap's 0..1 range.
            float centerY = (terrain.terrainData.GetInterpolatedHeight(Mathf.Lerp(pathStart.x, pathEnd.x, progress) / (terrainSize - 1), Mathf.Lerp(pathStart.z, pathEnd.z, progress) / (terrainSize - 1)) + pathHeightOffset) / terrain.terrainData.size.y;


            for (int z = 0; z < terrainSize; z++) {
                float distance = Mathf.Abs(z - (terrainSize / 2f));
                // Only samples within pathWidth of the middle index are touched.
                if (distance < pathWidth / 1f ) {
                    // Blends by progress, so x = 50 moves halfway to centerY and rows past the end
                    // take it fully.
                    heights[x, z] = Mathf.Lerp(heights[x, z], centerY, progress);
                }
            }
        }

        terrain.terrainData.SetHeights(0, 0, heights);
    }

}
