/*
 * Enables the chrono view for time mode, and the race view for distance mode or the enum's default
 * value when that is not time mode; any other mode enables neither.
 */
using UnityEngine;


public class ModeSelection : MonoBehaviour
{
    [SerializeField] private GameObject chronoMode;
    [SerializeField] private GameObject raceMode;

    private void Awake()
    {
        if (CourseParameters.Instance.Mode == CourseMode.Temps)
        {
            chronoMode.SetActive(true);
        }
        else if (CourseParameters.Instance.Mode == default(CourseMode))
        {
            raceMode.SetActive(true);
        }
        else if (CourseParameters.Instance.Mode == CourseMode.Distance)
        {
            raceMode.SetActive(true);
        }
    }
}
