/*
 * Streams terrain pieces along the forward axis, each terrainLength long, choosing a random prefab
 * for each, placing it at spawnZ and then advancing spawnZ. Start lays down numTerrainOnScreen
 * plus one pieces. Update adds a piece when the player nears the spawn front and retires the
 * oldest once the player is safeZone past it. Generation stops after numTerrainTotal pieces, when
 * the component disables itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
    public GameObject[] terrainPrefabs;
    public Transform player;
    public float spawnZ = -300f;
    public float terrainLength = 100f;
    public float safeZone = 125f;
    public int numTerrainOnScreen;
    public int numTerrainTotal = 20;

    private List<GameObject> activeTerrain;
    private int terrainIndex;

    private void Start()
    {
        activeTerrain = new List<GameObject>();

        for (int i = -1; i < numTerrainOnScreen; i++)
        {
            SpawnTerrain();
        }
    }

    private void Update()
    {
        if (activeTerrain.Count < numTerrainTotal)
        {
            // With numTerrainOnScreen 4, Start leaves spawnZ at 200, so a new piece spawns once
            // the player's z passes -75.
            if (player.position.z - safeZone > (spawnZ - numTerrainOnScreen * terrainLength))
            {
                SpawnTerrain();
            }
        }
        
        DeleteTerrain();
    }

    private void SpawnTerrain()
    {
        int randomIndex = Random.Range(0, terrainPrefabs.Length);
        GameObject terrain = Instantiate(
            terrainPrefabs[randomIndex],
            transform.forward * spawnZ,
            transform.rotation);

        spawnZ += terrainLength;
        activeTerrain.Add(terrain);
        terrainIndex++;
        // Disabling the component stops Update, so no later pieces are spawned or retired from
        // there.
        if (terrainIndex == numTerrainTotal)
        {
            enabled = false;
        }
    }

    private void DeleteTerrain()
    {
        if (activeTerrain.Count == 0) return;
        // Only the oldest piece is checked, so at most one piece is retired per frame.
        if (player.position.z - safeZone > (activeTerrain[0]).transform.position.z)
        {
            activeTerrain[0].SetActive(false);
            activeTerrain.RemoveAt(0);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Terrain"))
        {
            other.gameObject.SetActive(false);
            activeTerrain.Remove(other.gameObject);
            if (terrainIndex < numTerrainTotal)
            {
                SpawnTerrain();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        
        if (other.gameObject.CompareTag("Terrain"))
        {
            other.gameObject.SetActive(false);
        }
    }
}
