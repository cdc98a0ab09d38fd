/*
 * Applies a team's colour and name to one boat. The colour picks matching plastic and triangle
 * materials for each assigned renderer, and both colour and name go to this boat's PlayerResults,
 * to BoatCore's results and to the name display. BoatsManager calls SetColorAndName once per raced
 * lane at start.
 */
using UnityEngine;

public class BoatTeamInfo : MonoBehaviour
{
    /// <summary>
    /// plastics and trianglesMaterials are indexed by the BoatColor's integer value minus one, so
    /// enum value 1 takes entry 0, and each array needs an entry for every colour used.
    /// </summary>
    [SerializeField]
    private Material[] plastics;
    [SerializeField]
    private Material[] trianglesMaterials;
    [SerializeField]
    private MeshRenderer[] renderers;
    [SerializeField]
    private MeshRenderer boatMeshRenderer;
    [SerializeField]
    private SkinnedMeshRenderer[] skrenderers;
    [SerializeField]
    private MeshRenderer triangleUI;

    [SerializeField]
    private PlayerResults boatPlayerResults;
    [SerializeField]
    private BoatCore boatCore;

    public DisplayNameRank boatNameRank;

    public void SetColorAndName(BoatColor color, string name)
    {
        foreach (MeshRenderer r in renderers)
            r.material = plastics[(int)color - 1];

        foreach (SkinnedMeshRenderer s in skrenderers)
            s.material = plastics[(int)color - 1];

        triangleUI.material = trianglesMaterials[(int)color - 1];

        // The renderer's materials array is fetched, slot 1 is replaced and the array is assigned
        // back, because changing the fetched array alone does not update the renderer. The boat
        // mesh needs at least two material slots.
        Material[] mats = boatMeshRenderer.materials;
        mats[1] = plastics[(int)color - 1];
        boatMeshRenderer.materials = mats;

        boatPlayerResults.Color = color;
        boatPlayerResults.TeamName = name;
        boatCore.playerResults.Color = color;
        boatCore.playerResults.TeamName = name;
        boatNameRank.SetName(name);
    }

    /// <summary>
    /// Returns the RGB value for each palette colour, and Color.clear for any value outside that
    /// list.
    /// </summary>
    Color BoatColorToColor(BoatColor boatColor)
    {
        if(boatColor == BoatColor.Red) return Color.red;
        if(boatColor == BoatColor.Blue) return Color.blue;
        if(boatColor == BoatColor.Green) return Color.green;
        if(boatColor == BoatColor.Yellow) return Color.yellow;
        if(boatColor == BoatColor.Purple) return new Color(0.5f, 0, 1);
        if(boatColor == BoatColor.Cyan) return Color.cyan;
        if(boatColor == BoatColor.Orange) return new Color(1, 0.5f, 0);
        if(boatColor == BoatColor.Pink) return new Color(0.8f, 0.5f, 1f);
        if(boatColor == BoatColor.Black) return Color.black;
        if(boatColor == BoatColor.White) return Color.white;
        return Color.clear;
    }
}
