/*
 * At start, spawns a lane of buoys as children, spaced 20 units apart along z with up to 0.5 of
 * random offset. Buoys are red at the start and near the finish, and yellow elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waterline : MonoBehaviour
{
    [SerializeField] GameObject buoyRed, buoyYellow, buoyWhite;

    List<GameObject> spawnedInstances = new List<GameObject>();
    
    void Start()
    {
        // Spawns 225 buoys: zPos runs from -50 to 2190 in steps of 10, and each buoy's world z is
        // twice that.
        for (int i = -50; i < 2200; i += 10)
        {
            SpawnBuoy(i);
        }
    }

    void SpawnBuoy(int zPos)
    {

        // Red covers zPos 0 to 100, and, in a race that is not in Temps mode and longer than 600,
        // zPos from Distance minus 250 onward. For example, Distance 1000 gives red for 0 to 100
        // and for 750 onward.
        if ((zPos >= 0 && zPos <= 100) || (CourseParameters.Instance.Mode != CourseMode.Temps && CourseParameters.Instance.Distance > 600 && zPos >= CourseParameters.Instance.Distance - 250))
        {
            // This is a world position that takes x and y from this object, but z is not offset by
            // this object's own z.
            GameObject buoy = Instantiate(buoyRed, new Vector3(transform.position.x, transform.position.y, 2 * zPos + Random.Range(-0.5f, 0.5f)), Quaternion.identity, transform);
            spawnedInstances.Add(buoy);
        }
        else 
        {
                GameObject buoyYellowlol = Instantiate(buoyYellow, new Vector3(transform.position.x, transform.position.y, 2 * zPos + Random.Range(-0.5f, 0.5f)), Quaternion.identity, transform);
                spawnedInstances.Add(buoyYellowlol);
        }

    }

}
