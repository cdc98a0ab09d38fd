/*
 * Each frame outside Libre mode, hides child buttons 1 to 10 whose number is already in the
 * manager's teamColors and shows the rest; child 0 is left alone.
 */
using UnityEngine;

public class SoloTeamSelection : MonoBehaviour
{

    TeamsManager teamsManager;

    private void Start() {
        teamsManager = GameObject.Find("TeamsManager").GetComponent<TeamsManager>();

    }

    void Update()
    {
        if (CourseParameters.Instance.Mode == CourseMode.Libre){
            return;
        }
        for (int i=1; i<11; i++){
            transform.GetChild(i).gameObject.SetActive(!teamsManager.teamColors.Contains(i));
        }
    }

}
