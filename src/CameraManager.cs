/*
 * Moves the camera every frame so it follows the boats along the z axis while its x and y stay
 * fixed. Start sets height, tilt and visible terrain from the rower count and then records x and
 * y. PositionCamera takes z from the boats' average position and from the leading boat found by
 * GetFirstBoatPosition.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [SerializeField] private Transform[] boats;
    [SerializeField] private GameObject terrainMid, terrainLarge;
    private Vector2 camPos;

    private void Start() {
        // More than 7 rowers raise the camera 600 units and tilt it 10 degrees about x. From 4 to
        // 7 rowers it is raised 300 units and the large terrain is hidden. With 3 or fewer, both
        // larger terrains are hidden.
        if (CourseParameters.Instance.RowersAmount > 7) {
            transform.position += 600f * Vector3.up + 1.5f * Vector3.right;
            Vector3 angle = transform.rotation.eulerAngles;
            angle -= 10f * Vector3.right;
            transform.rotation = Quaternion.Euler(angle);

        }else if (CourseParameters.Instance.RowersAmount > 3) {
            transform.position += 300f * Vector3.up;
            terrainLarge.SetActive(false);
        }else {
            terrainLarge.SetActive(false);
            terrainMid.SetActive(false);
        }
        // Read after the height change, so every later frame keeps this raised x and y and only z
        // moves.
        camPos = new Vector2(transform.position.x, transform.position.y);
       
    }

    private void Update() {
        PositionCamera();
    }

    private void PositionCamera() {
        float averageBoatPositionForward = 0.0f;
        foreach (Transform boat in boats) {
            averageBoatPositionForward += boat.transform.position.z;
        }
        // The boats array must be non-empty.
        averageBoatPositionForward /= boats.Length;

        float firstBoatPosition = GetFirstBoatPosition();
        float timeModifier;
        if (CourseParameters.Instance.Mode == CourseMode.Temps)
            timeModifier = 0;
        else
            timeModifier = firstBoatPosition / (2f * CourseParameters.Instance.Distance);
        float firstBoatPositionWithOffset = Mathf.Lerp(firstBoatPosition - 18f, firstBoatPosition + 18f, timeModifier);
        // Continuing the example, the offset is 500 - 18 + 0.25 * 36 = 491. The camera z is the
        // larger of that and the average, minus 2.
        transform.position = new Vector3(camPos.x, camPos.y, Mathf.Max(averageBoatPositionForward, firstBoatPositionWithOffset) - 2f);

    }

    private float GetFirstBoatPosition() {
        float firstBoat = boats[0].position.z;

        foreach (Transform boat in boats) {
            if (firstBoat < boat.position.z) {
                firstBoat = boat.position.z;
            }
        }
        return firstBoat;
    }
}
