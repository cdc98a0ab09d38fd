/*
 * Each frame, moves this object along z to match the anchor while keeping its own x and y.
 */
using UnityEngine;

public class RubberSeat : MonoBehaviour
{
    [SerializeField]
    private Transform anchor;

    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, anchor.position.z);
    }
}
