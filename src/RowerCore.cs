using UnityEngine;

/// <summary>
/// The rower of a boat, as HandlesMove refers to it.
/// </summary>
public class RowerCore : MonoBehaviour
{
}
