/*
 * Hides itself on enable unless the course uses the RameEn5e option.
 */
using UnityEngine;

public class ToggleAsterisks : MonoBehaviour
{

    void OnEnable()
    {
        gameObject.SetActive(CourseParameters.Instance.RameEn5e);
    }
    
}
