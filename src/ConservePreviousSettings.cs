/*
 * On scene start, restores the course setup menu from the values already held in CourseParameters
 * by selecting matching buttons on the three SelectionLine rows and filling the relay and
 * custom-distance fields. Buttons are found by scene names built from the stored values. Because
 * SelectionLine.Select also calls SetParameter, restoring a row writes its value back into
 * CourseParameters.
 */
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class ConservePreviousSettings : MonoBehaviour
{
    [SerializeField]
    private SelectionLine courseDistance;
    [SerializeField]
    private SelectionLine courseDuration;
    [SerializeField]
    private SelectionLine courseType;
    [SerializeField]
    private TMP_InputField relais;
    [SerializeField]
    private TMP_InputField customDistance;

    // to know which base distance should be selected
    private int[] baseDistances = new int[]{ 100, 300, 1000, 1500, 2000, 2024 };

    private void Start()
    {
        // Returns early when no CourseParameters instance exists yet, so the menu keeps its scene
        // defaults.
        if (CourseParameters.Instance == null)
            return;
        if (CourseParameters.Instance.Mode == CourseMode.Temps)
        { //timed workout
            // Timed mode shows the duration row and hides the distance row; a stored duration of
            // 60 selects the object named "60sButton".
            courseType.Select(GameObject.Find("MontreButton").GetComponent<RectTransform>());
            courseDuration.gameObject.SetActive(true);
            courseDistance.gameObject.SetActive(false);
            courseDuration.Select(GameObject.Find(CourseParameters.Instance.Duration.ToString() + "sButton").GetComponent<RectTransform>());
        } else
        { //distance workout
            if (CourseParameters.Instance.Mode == CourseMode.Distance)
            {
                courseType.Select(GameObject.Find("SoloButton").GetComponent<RectTransform>());
            } else
            {
                // Any mode other than Temps or Distance is handled as a race: the relay field is
                // shown, and a relay count of 0 shows as an empty field.
                courseType.Select(GameObject.Find("CourseButton").GetComponent<RectTransform>());
                relais.transform.parent.gameObject.SetActive(true);
                if (CourseParameters.Instance.Relais == 0)
                {
                    relais.text = "";
                } else
                {
                    relais.text = CourseParameters.Instance.Relais.ToString();
                }
                
            }
            courseDuration.gameObject.SetActive(false);
            courseDistance.gameObject.SetActive(true);
            customDistance.transform.parent.gameObject.SetActive(true);
            // A stored distance from the preset list clears the custom field and selects its
            // button, e.g. 1000 selects "1000Button"; any other distance goes to the custom field
            // instead.
            if(baseDistances.Contains(CourseParameters.Instance.Distance))
            {
                customDistance.text = "";
                courseDistance.Select(GameObject.Find(CourseParameters.Instance.Distance.ToString() + "Button").GetComponent<RectTransform>());
            } else
            {
                // A saved custom distance of 0 leaves the field empty.
                if (CourseParameters.Instance.GetCustomDistanceSaved() == 0)
                    customDistance.text = "";
                else
                    customDistance.text = CourseParameters.Instance.GetCustomDistanceSaved() == 0 ? "" : CourseParameters.Instance.GetCustomDistanceSaved().ToString();
                // Passes the shown custom distance back as text, which applies it again as the
                // current distance; an empty one keeps the preset.
                CourseParameters.Instance.SetDistance(customDistance.text);
            }

        }
    }
}
