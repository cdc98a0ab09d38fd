/*
 * Sorts race results in place by distance or time, renumbers their ranks, and finds a result by
 * team colour.
 */
using System.Collections.Generic;

public static class SortResultList
{
    public enum SortMode
    {
        Time,
        Distance,
        TimeReverse
    }

    /// <summary>
    /// This method sorts the result list by insertion and updates the ranks.
    /// </summary>
    public static void SortResults(this List<PlayerResults> results, SortMode mode = SortMode.Distance)
    {
        // Entries are copied out first because results is cleared and rebuilt in place, so callers
        // holding the list see the sorted order.
        List<PlayerResults> prev = new List<PlayerResults>();

        for (int i = 0; i < results.Count; i++)
        {
            prev.Add(results[i]);
        }

        results.Clear();

        foreach (PlayerResults res in prev)
        {
            bool added = false;

            for (int i = 0; i < results.Count; i++)
            {
                // Each result goes before the first entry it beats: larger Distance, smaller Time,
                // or for TimeReverse larger Time. Ties never beat, so equal results keep their
                // earlier order. E.g. distances A 300, B 500, C 500 become B, C, A.
                if (mode == SortMode.Distance && res.Distance > results[i].Distance ||
                (mode == SortMode.Time && res.Time < results[i].Time || mode == SortMode.TimeReverse && res.Time > results[i].Time))
                {
                    results.Insert(i, res);
                    added = true;
                    break;
                }
            }

            // A result that beats nothing, including the first one placed, goes to the end.
            if (!added)
            {
                results.Add(res);
            }
        }

        // update rank
        for (int i = 0; i < results.Count; i++)
            results[i].Rank = i + 1;
    }

    /// <summary>
    /// Returns the first result with the given colour, or null when none matches.
    /// </summary>
    public static PlayerResults GetResultByTeam(this List<PlayerResults> results, BoatColor color)
    {
        foreach(PlayerResults result in results)
        {
            if(result.Color == color)
                return result;
        }

        return null;
    }
}
