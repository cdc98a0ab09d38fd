/*
 * Labels a boat with its name and, once it is ranked, its place, with distinct colours and sizes
 * for places 1 to 3.
 */
using TMPro;
using UnityEngine;

public class DisplayNameRank : MonoBehaviour
{
    [SerializeField] private TextMeshPro thisTmp;
    string name;
    int rank;

    public void SetName(string value)
    {
        // Once a rank is set, new names are ignored so the rank prefix is not lost; rank 0 means
        // unranked.
        if(rank != 0) return;
        thisTmp.text = value;
        name = value;
    }

    public void SetRank(int value)
    {
        if(value == rank) return;
        rank = value;
        thisTmp.text = rank.ToString() + ". " + name;

        if (rank == 1)
        {
            thisTmp.color = new Color(1f, 0.75f, 0f);
            thisTmp.fontSize = 14f;
        }
        else if (rank == 2)
        {
            thisTmp.color = new Color(0.7f, 0.7f, 0.7f);
            thisTmp.fontSize = 12f;
        }
        else if (rank == 3)
        {
            thisTmp.color = new Color(1f, 0.3f, 0f);
            thisTmp.fontSize = 10f;
        }
        else
        {
            thisTmp.color = Color.white;
            thisTmp.fontSize = 10f;
        }
    }
}
