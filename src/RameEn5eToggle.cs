/*
 * When enabled, sets the toggle to the stored RameEn5e flag, or does nothing if no
 * CourseParameters instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class RameEn5eToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle toggle;

    private void OnEnable()
    {
        if (CourseParameters.Instance == null)
            return;

        toggle.isOn = CourseParameters.Instance.RameEn5e;
    }
}
