/*
 * Moves the object to the chosen waypoint at Start; an index outside the list logs an error and
 * leaves the position unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlacementX : MonoBehaviour
{
    public List<Vector3> waypoints;
    [Range(0, 999)]
    public int startingWaypointIndex;

    void Start()
    {
        SetWaypoint(startingWaypointIndex);
    }
  
    void SetWaypoint(int index)
    {
        if (index < 0 || index >= waypoints.Count)
        {
            Debug.LogError("Invalid waypoint index.");
            return;
        }

        Vector3 waypoint = waypoints[index];
        transform.position = waypoint;
    }
}
