/*
 * Sets every raced boat's colour and name at start, then re-ranks the boats each frame by how far
 * along z each has moved. boats and boatTeamInfos are parallel arrays indexed by lane, and only
 * the first RowersAmount entries of each are ranked. ToggleRunningAll passes the running flag to
 * every boat in the array.
 */
using UnityEngine;

public class BoatsManager : MonoBehaviour
{
    [SerializeField]
    private BoatCore[] boats;
    [SerializeField]
    private BoatTeamInfo[] boatTeamInfos;

    private TeamsManager teams;

    void Start()
    {
        teams = GameObject.Find("TeamsManager").GetComponent<TeamsManager>();

        // Free races read teams.Lanes, others teams.Teams, as TeamsManager.ConfirmRace built the race;
        // the list read and boatTeamInfos need RowersAmount entries.
        if (CourseParameters.Instance.Mode != CourseMode.Libre)
            for (int i = 0; i < CourseParameters.Instance.RowersAmount; i++)
                boatTeamInfos[i].SetColorAndName(teams.Teams[i].Color, teams.Teams[i].TeamName);
        else
            for (int i = 0; i < CourseParameters.Instance.RowersAmount; i++)
                boatTeamInfos[i].SetColorAndName(teams.Lanes[i].Color, teams.Lanes[i].TeamName);
    }

    void Update()
    {
        RankBoats();
    }

    public void ToggleRunningAll(bool value)
    {
        foreach (BoatCore core in boats)
        {
            core.ToggleRunning(value);
            
        }
    }

    /// <summary>
    /// Orders lanes by ZPos, furthest first, and shows each position as a rank on that lane's boat.
    /// </summary>
    private void RankBoats()
    {
        float[] zPoses = new float[CourseParameters.Instance.RowersAmount];
        int[] indexes = new int[CourseParameters.Instance.RowersAmount];

        for (int i = 0; i < CourseParameters.Instance.RowersAmount; i++)
        {
            zPoses[i] = boats[i].ZPos;
            indexes[i] = i;
        }

        // Insertion-style sort on the copied positions: each new element moves left while it is
        // ahead of its left neighbour, and indexes is swapped alongside so each slot still knows
        // its lane. E.g. ZPos [2, 9, 5] ends as [9, 5, 2] with indexes [1, 2, 0].
        for (int i = 0; i < zPoses.Length - 1; i++)
        {
            for (int j = i + 1; j > 0; j--)
            {
                if (zPoses[j - 1] < zPoses[j])
                {
                    (zPoses[j - 1], zPoses[j]) = (zPoses[j], zPoses[j - 1]);
                    (indexes[j - 1], indexes[j]) = (indexes[j], indexes[j - 1]);
                }
            }
        }

        for (int i = 0; i < CourseParameters.Instance.RowersAmount; i++)
        {
            // Boats at or behind 0.5, such as those not yet moving, get no rank update. They sort
            // after every boat ahead of 0.5, so the leaders' ranks are unaffected.
            if(zPoses[i] > 0.5f)
                boatTeamInfos[indexes[i]].boatNameRank.SetRank(i + 1);
        }
    }
}
