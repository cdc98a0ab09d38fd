/*
 * Picks the water material once at start, high or low quality, from the course's HighQuality
 * setting.
 */
using UnityEngine;

public class WaterSettings : MonoBehaviour
{
    [SerializeField]
    private Material lowQuality;
    [SerializeField]
    private Material highQuality;

    [SerializeField]
    private MeshRenderer thisMeshRenderer;

    void Start()
    {
        thisMeshRenderer.material = CourseParameters.Instance.HighQuality? highQuality: lowQuality;
    }
}
