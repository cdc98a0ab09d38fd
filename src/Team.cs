/*
 * Holds a boat color, the names of the players in that boat and a display name that starts empty;
 * a non-null first entry becomes the first name. The int constructor casts the ID straight to
 * BoatColor, which lets callers compare teams by casting the color back to int.
 */
using System.Collections.Generic;

/// <summary>
/// Objet contenant les Noms des joueurs d'une équipe
/// </summary>
public class Team
{
    public BoatColor Color;
    public List<string> Names;
    public string TeamName;

    public Team(int teamID, string firstEntry = null)
    {
        this.Color = (BoatColor)teamID;
        Names = new List<string>();
        TeamName = "";
        if (firstEntry != null) Names.Add(firstEntry);
    }

    public Team(BoatColor color, string firstEntry = null)
    {
		this.Color = color;
		Names = new List<string>();
		TeamName = "";
		if (firstEntry != null) Names.Add(firstEntry);
	}

	/// <summary>
	/// Traduit les valeur de BoatColors en couleurs affichables à l'écran
	/// </summary>
	public static string BoatColorToTeamName(BoatColor color)
    {
		// Gives the French plural name for each of the ten listed colors, and an empty string for
		// any other value.
		switch (color)
        {
			case BoatColor.Red:
				return "Rouges";
			case BoatColor.Blue:
				return "Bleus";
			case BoatColor.Yellow:
				return "Jaunes";
			case BoatColor.Green:
				return "Verts";
			case BoatColor.Purple:
				return "Violets";
			case BoatColor.Cyan:
				return "Cyans";
			case BoatColor.Orange:
				return "Oranges";
			case BoatColor.Pink:
				return "Roses";
			case BoatColor.Black:
				return "Noirs";
			case BoatColor.White:
				return "Blancs";
			default:
				break;
		}
		return "";
	}

    
}
