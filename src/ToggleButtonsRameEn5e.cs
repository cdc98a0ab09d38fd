/*
 * On every enable, keeps this object active only when the RameEn5e flag equals activeWhenRameEn5e,
 * and disables it right away otherwise.
 */
using UnityEngine;

public class ToggleButtonsRameEn5e : MonoBehaviour
{
    [SerializeField]
    private bool activeWhenRameEn5e;

    private void OnEnable()
    {
        if (CourseParameters.Instance.RameEn5e)
        {
            gameObject.SetActive(activeWhenRameEn5e);
        }
        else
        {
            gameObject.SetActive(!activeWhenRameEn5e);
        }
    }
}
