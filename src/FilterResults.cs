/*
 * Shows or hides the lines under linesContainer by toggling their game objects, so hidden lines
 * stay in the hierarchy and are still saved and sorted by DataManager. Filter matches five fields
 * against the text filters. The RameEn5e pair hides lines by their Distance or Time and later
 * restores them all.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Filter all the line display in the result table.
/// </summary>
public class FilterResults : MonoBehaviour
{
    [SerializeField] Transform linesContainer;
    [SerializeField] TMP_InputField schoolFilter;
    [SerializeField] TMP_InputField classFilter;
    [SerializeField] TMP_InputField clubFilter;
    [SerializeField] TMP_InputField distanceFilter;
    [SerializeField] TMP_InputField timeFilter;

    public void Filter()
    {
        InputResult[] tempResults = linesContainer.GetComponentsInChildren<InputResult>(true);

        foreach (InputResult result in tempResults)
        {
            // A line stays visible only when all five fields match. Numbers are matched as text,
            // so a distance filter of 50 also keeps 500 and 1500.
            bool containFilter = ContainsMultiple(result.Data.School, schoolFilter.text)
                && ContainsMultiple(result.Data.Class, classFilter.text)
                && ContainsMultiple(result.Data.Club, clubFilter.text)
                && ContainsMultiple(result.Data.Distance.ToString(), distanceFilter.text)
                && ContainsMultiple(result.Data.Time.ToString(), timeFilter.text);

            result.gameObject.SetActive(containFilter);
        }
    }

    public void FilterRameEn5e(FilterMode mode)
    {
        InputResult[] tempResults = linesContainer.GetComponentsInChildren<InputResult>(true);
        if (mode == FilterMode.Distance)
        {
            foreach (InputResult result in tempResults)
            {
                result.gameObject.SetActive(result.Data.Distance == 0);
            }
        }
        else
        {
            foreach (InputResult result in tempResults)
            {
                result.gameObject.SetActive(result.Data.Time == 0);
            }
        }
    }

    public void RemoveRameEn5eFilter()
    {
        InputResult[] tempResults = linesContainer.GetComponentsInChildren<InputResult>(true);
        foreach (InputResult result in tempResults)
        {
            result.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// True when toTest contains any of the ';'-separated parts of expr. An empty expr splits into
    /// one empty part, which every string contains, so an empty filter keeps all lines. Example:
    /// "4A;5B" matches class 4A or 5B.
    /// </summary>
    bool ContainsMultiple(string toTest, string expr, char splitChar = ';')
    {
        var testSubStrings = expr.Split(splitChar);
        bool result = false;
        foreach (var test in testSubStrings)
        {
            result |= toTest.Contains(test);
        }
        return result;
    }
}
