/*
 * At start, activates one randomly chosen descendant from a fixed list of hierarchy positions and
 * logs its name.
 */
using UnityEngine;

public class SelectRandomModel : MonoBehaviour
{
    int[] modelsID = new int[] {2, 7, 13, 30, 40, 47, 55, 59, 65, 81, 91, 96};

    void Start()
    {
        // Random.Range with ints excludes the upper bound, so any of the 12 entries can be picked.
        // The +1 skips index 0, which GetComponentsInChildren fills with this object's own
        // Transform.
        int modelID = modelsID[Random.Range(0, modelsID.Length)] + 1;
        transform.GetComponentsInChildren<Transform>(true)[modelID].gameObject.SetActive(true);
        Debug.Log(transform.GetComponentsInChildren<Transform>(true)[modelID].gameObject.name);
    }
}
