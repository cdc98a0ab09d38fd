/*
 * Holds one team's race outcome (finish flag, rank, distance, time, name and colour) as a
 * serializable record, and converts a BoatColor to its display Color.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerResults
{
    public bool Finished;
    public int Rank;
    public int Distance;
    public float Time;

    public string TeamName;
    public BoatColor Color;

    /// <summary>
    /// Each palette colour maps to a fixed RGB value. Any other BoatColor gives new Color(), which
    /// has all four channels at 0.
    /// </summary>
    public static Color BoatColorToColor(BoatColor color)
    {
        switch(color)
        {
            case BoatColor.Red: return UnityEngine.Color.red;
            case BoatColor.Blue: return UnityEngine.Color.blue;
            case BoatColor.Yellow: return UnityEngine.Color.yellow;
            case BoatColor.Green: return UnityEngine.Color.green;
            case BoatColor.Purple: return new Color(0.5f, 0, 1);
            case BoatColor.Cyan: return UnityEngine.Color.cyan;
            case BoatColor.Orange: return new Color(1, 0.5f, 0);
            case BoatColor.Pink: return new Color(1f, 0.5f, 1);
            case BoatColor.Black: return UnityEngine.Color.black;
            case BoatColor.White: return UnityEngine.Color.white;
        }

        return new Color();
    }
}
