/*
 * Moves the object forward along world Z while the chosen key is held, at speed units per second.
 */
using UnityEngine;

public class DebugBoatMove : MonoBehaviour
{
    [SerializeField]
    private KeyCode key;
    [SerializeField]
    private float speed;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(key))
            transform.position += Vector3.forward * (Time.deltaTime * speed);
    }
}
