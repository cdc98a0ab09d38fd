/*
 * Each frame, turns the right oar's rotator so its forward axis points at the right handle target,
 * with world up as reference.
 */
using UnityEngine;
 
public class OarControl_R : MonoBehaviour 
{

    Transform _OarRotator;
    Transform _Target;
    public bool debug;

    // Use this for initialization
    void Start () 
    {
        // Both lookups search only direct children by exact name.
        _OarRotator = transform.Find("OarRot.R");
        _Target = transform.Find("HandleTarget.R");
    }
 
    void Update () 
    {
        Quaternion lookRotation =  Quaternion.LookRotation(_Target.position - _OarRotator.position, Vector3.up);

        _OarRotator.rotation = lookRotation;
    }
}
