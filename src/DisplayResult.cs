/*
 * Fills one row of the results table with a result text, a colour swatch and, when the row has
 * one, a team name field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DisplayResult : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI resultUI;
    [SerializeField] private RawImage colorIcon;
    [SerializeField] private TextMeshProUGUI teamName;

    public void Display(Color color, string result, string team)
    {
        resultUI.text = result;
        colorIcon.color = color;
        if(teamName != null)
            teamName.text = team;
    }
}
