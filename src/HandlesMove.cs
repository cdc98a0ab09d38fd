/*
 * Caches the handle's starting local position and copies the boat's machine ID and AI flag when
 * play starts; when selected in the editor, draws the handle's travel range as a gizmo line.
 */
using UnityEngine;

public class HandlesMove : MonoBehaviour {

    [SerializeField] private float maxRange;

    [SerializeField] private RowerCore rowerCore;

    private int rowerMachineID;
    private bool isAI;
    [SerializeField] private BoatCore boatCore;

    private bool releaseMovement, paused, pausedLastFrame;

    private Vector3 origin;

    void Start() {
        origin = transform.localPosition;
        rowerMachineID = boatCore.rowerMachineID;
        isAI = boatCore.isAI;
    }

    void Update() {
    }

    private void OnDrawGizmosSelected() {
        // The local origin is added to the grandparent's world position, so parent rotation and
        // scale are ignored; before Start runs, origin is zero.
        Vector3 realOrigin = transform.parent.parent.position + origin;
        Gizmos.DrawLine(realOrigin - maxRange * Vector3.forward, realOrigin + maxRange * Vector3.forward);
    }
}
