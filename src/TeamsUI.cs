/*
 * Drives the lane assignment screen, with one card per team already in the manager and one
 * numbered button per lane. Clicking a lane makes it current and moves the highlight onto it.
 * Clicking a card's button puts that team in the current lane, colors the lane and writes the
 * manager's Lanes array. The launch button appears only once every lane holds a team.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TeamsUI : MonoBehaviour
{
    [SerializeField]
    private GameObject teamUI;
    [SerializeField]
    private GameObject nameUI;
    [SerializeField]
    private GameObject slotUI;
    [SerializeField]
    private Transform teamsContainer;
    [SerializeField]
    private Transform slotsContainer;
    [SerializeField]
    private TeamsManager teams;
    [SerializeField]
    private Transform highlight;
    private int currentSlot;
    [SerializeField]
    private GameObject launchButton;

    void OnEnable()
    {
        // Pré-remplit les embarcations si un mode a été préselecitonné 
        foreach (Team team in teams.Teams)
        {
            List<string> names = team.Names;
            AddTeam((int)team.Color, names);
        }

        // Crée les couloirs de départ
        for (int i = 0; i < CourseParameters.Instance.RowersAmount; i++)
        {
            GameObject instance = Instantiate(slotUI, slotsContainer);
            TextMeshProUGUI slotText = instance.GetComponentInChildren<TextMeshProUGUI>();
            slotText.text = (i + 1).ToString();
            // The lane index is read back from the button's text at click time, so the button
            // labeled 3 selects lane 2.
            instance.GetComponent<Button>().onClick.AddListener(() => OnSlotClicked(int.Parse(slotText.text)-1));
        }
        // The first lane starts as current, and the Lanes array below is recreated empty on every
        // enable, so no earlier assignment carries over.
        OnSlotClicked(0);
        // Les couloirs ne sont pas définis à la création
        teams.Lanes = new Team[CourseParameters.Instance.RowersAmount];
    }

    void OnDisable()
    {
        // Only the team cards are removed here; the lane buttons are cleared by RemoveTeamSlots.
        foreach (Transform child in teamsContainer)
        {
            Destroy(child.gameObject);
        }
    }

    public void AddTeam(int teamID, List<string> names)
    {
        GameObject instance = Instantiate(teamUI, teamsContainer);
        instance.GetComponentsInChildren<RawImage>()[5].color = IntToColor(teamID);
        instance.GetComponentInChildren<Button>().onClick.AddListener(() => AssignTeam(teamID));
        TMP_InputField instanceInputField = instance.GetComponentInChildren<TMP_InputField>();
        // Each edit of the card's field becomes that team's display name, which ConfirmRace uses
        // in Libre mode before a player name or color name.
        instanceInputField.onValueChanged.AddListener ((string c) => SetTeamName(teamID, instanceInputField.text));
        Transform lines = instance.transform.Find("Lines/Scroll/Panel");
        foreach(string name in names)
        {
            GameObject nameObj = Instantiate(nameUI, lines);
            nameObj.GetComponent<TextMeshProUGUI>().text = name;
        }
    }

    private Color IntToColor(int value)
    { 
        // Maps team IDs 1 to 10 to lane colors, 0 to gray and any other value to clear; AssignTeam
        // relies on these colors to find a team's lane.
        if (value == 1)
            return Color.red;
        else if (value == 2)
            return Color.blue;
        else if (value == 3)
            return Color.yellow;
        else if (value == 4)
            return Color.green;
        else if (value == 5)
            return new Color(0.5f,0,1f);
        else if (value == 6)
            return Color.cyan;
        else if (value == 7)
            return new Color(1f,0.5f,0);
        else if (value == 8)
            return new Color(0.8f,0.5f,1);
        else if (value == 9)
            return Color.black;
        else if (value == 10)
            return Color.white;
        else if (value == 0)
            return Color.gray;
        return Color.clear;
    }

	public void OnSlotClicked(int slot)
    {
        highlight.SetParent(slotsContainer.GetChild(slot));
        highlight.transform.localPosition = Vector3.zero;
        currentSlot = slot;
    }

    public void AssignTeam(int team)
    {
        // Enlève l'embarcation de son précédent couloir
        for (int i = 0; i < slotsContainer.childCount; i++)
        {
            RawImage image = slotsContainer.GetChild(i).GetComponent<RawImage>();
            // A team's lane is found by its color, so moving a team to a new lane first turns its
            // old lane back to gray and empties it.
            if (image.color == IntToColor(team))
            {
                image.color = new Color(0.75f, 0.75f, 0.75f);
                teams.Lanes[i] = null;
            }
        }
        // Ajoute l'embarcation au couloir
        slotsContainer.GetChild(currentSlot).GetComponent<RawImage>().color = IntToColor(team);
        // Whatever team was in the current lane is overwritten and is left in no lane.
        teams.Lanes[currentSlot] = FindTeam(team);
        ToggleLaunchButton();
    }

    public void RemoveTeamSlots()
    {
        // The highlight is moved out first, so destroying the lane buttons does not destroy it as
        // their child.
        highlight.SetParent(transform);
        foreach (Transform child in slotsContainer)
        {
            Destroy(child.gameObject);
        }
    }

    public void SetTeamName(int team, string teamName)
    {
        FindTeam(team).TeamName = teamName;
    }

    void ToggleLaunchButton()
    {
        // Counts filled lanes; with four lanes and three of them filled, the launch button stays
        // hidden.
        int counter = 0;
        foreach(Team t in teams.Lanes)
        {
            if (t != null) counter++;
        }

        // Vérifie si tous les couloirs ont une couleur assignée
        launchButton.SetActive(counter == CourseParameters.Instance.RowersAmount);
    }

    /// <summary>
    /// Returns the first team whose color value equals id, or null when none does.
    /// </summary>
    Team FindTeam(int id)
    {
        foreach (Team team in teams.Teams)
        {
            if ((int)team.Color == id)
            {
                return team;
            }
        }
        return null;
    }

    public void Launch()
    {
        teams.ConfirmRace();
        GetComponent<ReloadScene>().ReloadWithFadeScreen("GameScene", 5.1f);
    }
}
