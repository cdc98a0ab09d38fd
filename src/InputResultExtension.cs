/*
 * Orders table lines by one column, ascending, for DataManager.SortLines. Sort is an insertion
 * sort: each input goes before the first already placed line that compares greater, so lines that
 * compare equal keep their input order.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

// Lines can be sorted using colums

public enum Column { Custom, FirstName, LastName, Gender, BirthYear, School, Class, Club, Distance, Time, Team }

public static class InputResultExtension
{
    public static List<InputResult> Sort(this InputResult[] inputs, Column column)
    {
        // Returns whether n sorts after o; strings compare by invariant culture, ignoring case.
        bool GreaterThan(InputResult n, InputResult o, Column r)
        {
            if (r == Column.Custom) return n.CustomOrder > o.CustomOrder;
            if (r == Column.FirstName) return string.Compare(n.Data.FirstName, o.Data.FirstName, StringComparison.InvariantCultureIgnoreCase) == 1;
            if (r == Column.LastName) return string.Compare(n.Data.LastName, o.Data.LastName, StringComparison.InvariantCultureIgnoreCase) == 1;
            if (r == Column.Gender) return (int)n.Data.Gender > (int)o.Data.Gender;
            if (r == Column.BirthYear) return n.Data.Birthyear > o.Data.Birthyear;
            if (r == Column.School) return string.Compare(n.Data.School, o.Data.School, StringComparison.InvariantCultureIgnoreCase) == 1;
            if (r == Column.Class) return string.Compare(n.Data.Class, o.Data.Class, StringComparison.InvariantCultureIgnoreCase) == 1;
            if (r == Column.Club) return string.Compare(n.Data.Club, o.Data.Club, StringComparison.InvariantCultureIgnoreCase) == 1;
            if (r == Column.Distance) return n.Data.Distance > o.Data.Distance;
            if (r == Column.Time) return n.Data.Time > o.Data.Time;
            // Team 0 counts as greater than any team, so unassigned lines go last. Example: teams
            // 2, 0, 1 give 1, 2, 0.
            return n.Data.Team == 0 || (o.Data.Team != 0 && n.Data.Team > o.Data.Team);
        }

        List<InputResult> orderedResult = new List<InputResult>();
        foreach (InputResult result in inputs)
        {
            bool assigned = false;
            for (int i = 0; i < orderedResult.Count; i++)
            {
                if (GreaterThan(orderedResult[i], result, column))
                {
                    orderedResult.Insert(i, result);
                    assigned = true;
                    break;
                }
            }
            if (!assigned) orderedResult.Add(result);
        }
        return orderedResult;
    }
}
