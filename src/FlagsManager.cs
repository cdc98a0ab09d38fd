using UnityEngine;

/// <summary>
/// Cache les drapeaux non utilisés
/// </summary>
public class FlagsManager : MonoBehaviour
{
    [SerializeField]
    Transform goalFlag;
    void Start()
    {
        // Ces décorations ne sont pas présentes en mode temps
        if (CourseParameters.Instance.Mode == CourseMode.Temps) {
            // The whole flag set is hidden in time mode, because there is no fixed finish line.
            gameObject.SetActive(false);
            return;
            }

        int distance = CourseParameters.Instance.Distance;

        // Détermine la position du drapeau du milieu des bouées -> longueur de la course*2
        goalFlag.transform.position = new Vector3(goalFlag.transform.position.x, goalFlag.transform.position.y, (distance*2)-2); 

        // exception du 2024
        if (distance == 2024) {
            transform.Find("DistanceFlag2000").gameObject.SetActive(false);
            return;
        }

        //supprime un drapeau de bouée et son drapeau distance
        transform.Find("Flag"+distance)?.gameObject.SetActive(false);
        transform.Find("DistanceFlag"+distance)?.gameObject.SetActive(false);
    }
}
