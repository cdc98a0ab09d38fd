using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage inputfields for each row.
/// </summary>
public class InputResult : MonoBehaviour
{
    public DataResult Data;

    [SerializeField] TMP_InputField firstName;
    [SerializeField] TMP_InputField lastName;
    [SerializeField] TMP_Dropdown genre;
    [SerializeField] TMP_InputField birthYear;
    [SerializeField] TMP_InputField schoolclass;
    [SerializeField] TMP_InputField distance;
    [SerializeField] TMP_InputField time;
    [SerializeField] Image team;
    public TextMeshProUGUI TeamNumber;
    [HideInInspector] public int Id;
    [HideInInspector] public int CustomOrder;

    string oldFirstName = "";

    TeamsManager teamsManager;

    private void Awake()
    {
        teamsManager = GameObject.Find("TeamsManager").GetComponent<TeamsManager>();
    }

    private void OnEnable() => ShowData();

    private void Start()
    {
        // user selected school at game start
        SetSchool();

        // Default value should be club name logged in
        SetClub();
    }

    private void Update()
    {
        // used to debug
        if (Input.GetKeyDown(KeyCode.G))
        {
            Debug.Log(Data.Team);
        }
    }

    public void SetFirstName()
    {
        oldFirstName = Data.FirstName;
        Data.FirstName = firstName.text.Replace(';', ',');
    }

    public void SetLastName() => Data.LastName = lastName.text.Replace(';', ',');
    /// <summary>
    /// The dropdown has a placeholder at index 0, so index 1 maps to enum value 0. ShowData applies
    /// the reverse +1.
    /// </summary>
    public void SetGenre() => Data.Gender = (Genre)(genre.value - 1);
    /// <summary>
    /// Empty or non-numeric text and negative values become 0.
    /// </summary>
    public void SetBirthYear() => Data.Birthyear = int.TryParse(birthYear.text, out int year) && year > 0 ? year : 0;
    public void SetClass() => Data.Class = schoolclass.text.Replace(';', ',');
    public void SetClub() => Data.Club = ClubManager.Instance?.Club;
    public void SetSchool() => Data.School = SchoolSelector.Instance.schoolSelected;
    /// <summary>
    /// Same rule as SetBirthYear: empty text and negative values become 0.
    /// </summary>
    public void SetDistance() => Data.Distance = int.TryParse(distance.text, out int meters) && meters > 0 ? meters : 0;
    public void SetTime() => Data.Time = int.TryParse(time.text, out int seconds) && seconds > 0 ? seconds : 0;

    /// <summary>
    /// Set team color and remove name from teamManager if the value is Zero.
    /// </summary>
    /// <param name="value">Team integer, Zero means the rower does not belong to any team.</param>
    public void SetTeam(int value, bool isAutoSet = false, bool fromFirstName = false)
    {
        Data.Team = value;
        team.color = IntToColor(Data.Team);
        
        if (value != 0) // Team is not zero
        {
            teamsManager.SetNameInTeam(Data.Team, Data.FirstName, CustomOrder);
            // A line that gets a team takes the next order label.
            if (TeamNumber.text == "")
                TeamNumber.text = (transform.parent.GetComponentsInChildren<InputResult>(true).Count(r => r.TeamNumber.text != "") + 1).ToString();
        }
        else
        {
            // When the first name was just edited, TeamsManager still holds the old name, so that
            // one is removed.
            teamsManager.RemoveName(fromFirstName ? oldFirstName : Data.FirstName, CustomOrder);
        }

        // Outside distance mode the order labels are renumbered to close the gap, e.g. removing
        // number 2 turns 3 and 4 into 2 and 3.
        if (CourseParameters.Instance.Mode != CourseMode.Distance && value == 0)
        {
            // int.Parse throws if the label holds anything other than an empty string or a number.
            int oldTeamNumber = TeamNumber.text == "" ? 0 : int.Parse(TeamNumber.text);
            TeamNumber.text = "";

            if (!isAutoSet && oldTeamNumber > 0)
            {
                foreach (InputResult result in transform.parent.GetComponentsInChildren<InputResult>())
                {
                    if (result.TeamNumber.text != "" && int.Parse(result.TeamNumber.text) > oldTeamNumber)
                    {
                        result.TeamNumber.text = (int.Parse(result.TeamNumber.text) - 1).ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set the team that links rowers togethers for multiplayer.
    /// </summary>
    /// <param name="value">Team integer, Zero means the rower does not belong to any team.</param>
    public void SetTeamInInspector(int value)
    {
        SetTeam(value);
    }

    /// <summary>
    /// Set the team that links rowers togethers for multiplayer.
    /// </summary>
    /// <param name="value">Team integer, Zero means the rower does not belong to any team.</param>
    public void SetTeamInInspectorFromFirstName(int value)
    {
        SetTeam(value, false, true);
    }

    /// <summary>
    /// Display all rower informations in the correct fields.
    /// </summary>
    public void ShowData()
    {
        firstName.text = Data.FirstName;
        lastName.text = Data.LastName;
        genre.value = (int)(Data.Gender) + 1;
        birthYear.text = Data.Birthyear.ToString();
        schoolclass.text = Data.Class;
        distance.text = Data.Distance.ToString();
        time.text = Data.Time.ToString();
    }

    /// <summary>
    /// Check if the user input all the mandatory fields.
    /// </summary>
    public bool InputFieldValidation()
    {

        // Lines with no order label are not checked at all.
        if (TeamNumber.text == "") return true;

        string tempFirstName = firstName.text;
        string tempLastName = lastName.text;
        string tempBirthYear = birthYear.text;
        string tempGenre = genre.options[genre.value].text;

        bool valid = !string.IsNullOrEmpty(tempBirthYear) && tempBirthYear != "0";
        // The text "Genre" is the dropdown placeholder, meaning no choice was made.
        bool validGenre = tempGenre != "Genre";

        return !string.IsNullOrEmpty(tempFirstName) && !string.IsNullOrEmpty(tempLastName) && valid && validGenre;
    }


    Color IntToColor(int value)
    {
        Color result;
        if (value == 1) result = Color.red;
        else if (value == 2) result = Color.blue;
        else if (value == 3) result = Color.yellow;
        else if (value == 4) result = Color.green;
        else if (value == 5) result = new Color(.5f, 0, 1);
        else if (value == 6) result = Color.cyan;
        else if (value == 7) result = new Color(1, .5f, 0);
        else if (value == 8) result = new Color(.8f, .5f, 1);
        else if (value == 9) result = Color.black;
        else if (value == 10) result = Color.white;
        else if (value == 0) result = Color.gray;
        else result = Color.clear;

        return result;
    }

    void SetCarretVisible(int pos)
    {
        firstName.caretPosition = pos;
        //Reintroduce the selection
        firstName.GetType().GetField("m_AllowInput", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(firstName, true);
        firstName.GetType().InvokeMember("SetCaretVisible", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance, null, firstName, null);
    }
}
