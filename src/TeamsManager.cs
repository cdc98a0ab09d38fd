using System.Collections.Generic;
using UnityEngine;

public class TeamsManager : MonoBehaviour
{

    public static TeamsManager Instance;

    /// <summary>
    /// Liste ID d'équipe - personnes assignées
    /// </summary>
    public List<Team> Teams = new List<Team>();
    /// <summary>
    /// Lien entre les noms de joueurs et l'équipe qui leur est assignée
    /// </summary>
    public Dictionary<string, int> NameToTeam = new Dictionary<string, int>();

    /// <summary>
    /// IDs of existing teams; kept in step with Teams by AddTeam and RemoveName.
    /// </summary>
    public List<int> teamColors = new List<int>();

    /// <summary>
    /// Couloirs de départ (peut être un team ou null)
    /// </summary>
    public Team[] Lanes;

    private RaceFileGenerator raceGenerator;

    void Start()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        raceGenerator = WS_Client.Instance.gameObject.GetComponent<RaceFileGenerator>();
    }

	public void Destroy()
    {
		Destroy(gameObject);
	}

    public void AddTeam(int teamID, string firstEntry = null)
    {
        // IDs of zero or below are ignored; TeamsUI maps 0 to gray.
        if (teamID <= 0) return;
        Teams.Add(new Team(teamID, firstEntry));
        teamColors.Add(teamID);
        Debug.LogFormat("Added team {0} with name {1}", teamID, firstEntry);
    }

    public void SetNameInTeam(int teamID, string name, int customID)
    {
        if (teamID <= 0) return;
        // The key joins the name and the line's order with ';', which no name holds.
        // Déjà utilisé
        if (NameToTeam.ContainsKey(name + ";" + customID))
        {
            RemoveName(name, customID);
        }

        NameToTeam.Add(name + ";" + customID, teamID);
        Debug.LogFormat("Set name {0}{1} for key {2} in NameToTeam dictionnary", name, customID, teamID);

        // Chercher la team prédéfinie
        if (CourseParameters.Instance.Mode != CourseMode.Libre)
        {
            AddTeam(teamID, name);
            return;
        }

        foreach (Team team in Teams)
        {
            if ((int)team.Color == teamID)
            {
                team.Names.Add(name);
                return;
            }
        }
        // On ajoute une nouvelle team si pas trouvée
        AddTeam(teamID, name);
    }

    public void RemoveName(string name, int customID)
    {
        if (!NameToTeam.ContainsKey(name + ";" + customID))
        {
            return;
        }

        int team = NameToTeam[name + ";" + customID];
        NameToTeam.Remove(name + ";" + customID);

        Debug.LogFormat("Removed name {0}{1} for key {2} in NameToTeam dictionnary", name, customID, team);
        for (int i = 0; i < Teams.Count; i++)
        {
            if ((int)Teams[i].Color == team)
            {
                Teams[i].Names.Remove(name);
                Debug.LogFormat("Removed name {0} in team {1}", name, Teams[i].Color);
                if (Teams[i].Names.Count == 0)
                {
                    Debug.LogFormat("Removed team {0}", Teams[i].Color);
                    teamColors.Remove((int)Teams[i].Color);
                    // A team is dropped once its last name is removed, and its colour is freed
                    // with it.
                    Teams.RemoveAt(i);
                }
                return;
            }
        }
    }

    /// <summary>
    /// teamColors and Lanes are not reset here.
    /// </summary>
    public void Clear()
    {
        Teams.Clear();
        NameToTeam.Clear();
    }

    /// <summary>
    /// Lance la course
    /// </summary>
    public void ConfirmRace()
    {
        List<string> names = new List<string>();
        if (CourseParameters.Instance.Mode != CourseMode.Libre)
        {
            // On utilise le nom prédéfinie
            foreach (Team team in Teams)
            {
                // Outside free mode, every team must hold at least one name.
                names.Add(team.Names[0]);
                team.TeamName = team.Names[0];
            }
            
        }
        else
        {
            // Sinon on prend le nom défini pour ce couloir
            foreach (Team team in Lanes)
            {
                string name = team.TeamName;

                if (name == "")
                {
                    // si le nom du couloir n'est pas défined, on prend le nom de l'unique joueur de l'embarcation
                    // ou la couleur de l'embarcation
                    if (team.Names.Count == 1)
                    {
                        name = team.Names[0];
                    }
                    else
                    {
                        name = Team.BoatColorToTeamName(team.Color);
                    }
                    team.TeamName = name;
                }
                names.Add(name);
            }
        }

        if (CourseParameters.Instance.Mode == CourseMode.Temps)
        {
            raceGenerator.RaceType = RaceType.Time;
            raceGenerator.MetersOrTime = CourseParameters.Instance.Duration;
        }
        else {
            raceGenerator.RaceType = RaceType.Distance;
            raceGenerator.MetersOrTime = CourseParameters.Instance.Distance;
        }

        // Créé la course
        int rowers = CourseParameters.Instance.Mode != CourseMode.Libre ? Teams.Count : Lanes.Length;
        raceGenerator.RowersAmount = rowers;
        raceGenerator.TeamNames = names.ToArray();
		WS_Client.Instance.Load(rowers);
    }
}
