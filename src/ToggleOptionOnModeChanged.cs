/*
 * Shows this object only in the listed course modes: it checks the current mode on start, then
 * follows every mode change that CourseParameters raises.
 */
using UnityEngine;
using System.Linq;

public class ToggleOptionOnModeChanged : MonoBehaviour
{
    [SerializeField]
    private CourseMode[] showInTheseModes;

    private void Start()
    {
        if (showInTheseModes.Contains(CourseParameters.Instance.Mode))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        // Start runs only once the object is first active, so one that starts inactive is never
        // subscribed. Subscribing here rather than in OnEnable keeps the handler while the object
        // is hidden, which lets it reappear; OnDestroy removes it.
        CourseParameters.Instance.OnCourseModeSelected += CourseParametersOnCourseModeSelected;
    }

    private void OnDestroy()
    {
        CourseParameters.Instance.OnCourseModeSelected -= CourseParametersOnCourseModeSelected;
    }

    private void CourseParametersOnCourseModeSelected(object sender, CourseParameters.EventArgsOnCourseModeSelected e)
    {
        if (showInTheseModes.Contains(e.courseMode))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
