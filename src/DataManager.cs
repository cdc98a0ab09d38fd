/*
 * Keeps the table of rower lines, each an InputResult made from resultPrefab under lineContainer
 * and tracked in _results, with dataCount and customOrderCount handing out each new line's Id and
 * CustomOrder. Enabling it reloads the table from a temp CSV in the persistent data path, and
 * disabling or quitting writes the table back there. A load clears the table in a coroutine, reads
 * the file on a worker task, then adds the lines a frame's budget at a time. Team numbers go
 * through InputResult.SetTeam, which also updates teamsManager. Update shows the launch or next
 * button from the course mode, the team count and the field checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read/Write inputResults
/// </summary>
public class DataManager : MonoBehaviour
{
    // store all inputResults
    List<InputResult> _results = new List<InputResult>();
    public string schoolSelected = "";
    [SerializeField] GameObject resultPrefab;
    [SerializeField] Transform lineContainer;
    [SerializeField] Scrollbar scrollbar;
    [SerializeField] TeamsManager teamsManager;
    [SerializeField] GameObject nextButton;
    [SerializeField] GameObject launchButton;
    [SerializeField] GameObject cantLaunchText;
    [SerializeField] FilterResults childFilterResults;
    /// <summary>
    /// Number of lines created and not yet removed, which is also the Id the next line gets.
    /// </summary>
    int dataCount = 0;
    /// <summary>
    /// Grows with every added line and is reset only by ClearTab, so CustomOrder keeps insertion
    /// order across removals; column 0 of SortLines sorts on it.
    /// </summary>
    int customOrderCount = 0;
    /// <summary>
    /// Get the current data count
    /// </summary>
    public int DataCount { get { return dataCount; } private set { } }
    [SerializeField] GameObject loadingScreen;

    /// <summary>
    /// Set by Launch and not cleared in this class, so after a launch the launch button stays
    /// hidden.
    /// </summary>
    bool soloLaunched;

    public List<string> schoolsList;

    public static DataManager Instance;

    void OnEnable()
    {
        // The first DataManager to be enabled becomes Instance; a later one leaves it as it is.
        if (Instance == null)
        {
            Instance = this;
        }
        // Load the temp save
        Load(System.IO.Path.Combine(Application.persistentDataPath, "tmp.tmp"));

        // The school list comes from the third ';' field of a CSV under the working directory, not
        // the persistent data path.
        schoolsList = LoadList(System.IO.Path.Combine(Environment.CurrentDirectory, "config/etablissement.csv"));
        // With RameEn5e on, the filter hides lines by course mode: in Temps mode it keeps lines
        // whose Time is 0, otherwise lines whose Distance is 0.
        if (CourseParameters.Instance.RameEn5e)
        {
            childFilterResults.FilterRameEn5e(CourseParameters.Instance.Mode == CourseMode.Temps ? FilterMode.Temps : FilterMode.Distance);
        }
    }

    private void OnDisable()
    {
        // Turns every line back on, so the lines the RameEn5e filter hid are not left inactive.
        if (CourseParameters.Instance.RameEn5e)
        {
            childFilterResults.RemoveRameEn5eFilter();
        }
        Save(System.IO.Path.Combine(Application.persistentDataPath, "tmp.tmp"), false);
    }

    /// <summary>
    /// Writes the same temp file that OnEnable reloads.
    /// </summary>
    private void OnApplicationQuit()
    {
        // Save all data in a temp file

        Save(System.IO.Path.Combine(Application.persistentDataPath, "tmp.tmp"), false);
    }

    void Update()
    {
        // Outside Distance mode the race launches from this table: the button shows only when the
        // team count equals RowersAmount, every required field passes and Launch has not yet run.
        if (CourseParameters.Instance.Mode != CourseMode.Distance)
        {
            cantLaunchText.SetActive(teamsManager.Teams.Count != CourseParameters.Instance.RowersAmount);
            launchButton.SetActive(!soloLaunched && teamsManager.Teams.Count == CourseParameters.Instance.RowersAmount && CheckInputFields());
            nextButton.SetActive(false);
        }
        else
        {
            // In Distance mode only the next button is offered, gated on the same field check.
            nextButton.SetActive(CheckInputFields());
            launchButton.SetActive(false);
        }
    }

    /// <summary>
    /// Adds a new empty line that the user can fill with rower information.
    /// </summary>
    public void AddNewResult()
    {
        GameObject tempGameObject = Instantiate(resultPrefab, lineContainer);
        InputResult tempResult = tempGameObject.GetComponent<InputResult>();
        tempResult.Id = dataCount;
        tempResult.CustomOrder = customOrderCount++;
        int teamToSet = GetFirstUnassignedTeam();
        // GetFirstUnassignedTeam gives 0 once RowersAmount teams are in use. Example: with
        // RowersAmount 4 and teams 1 and 3 used, the line gets team 2; with 1 to 4 used, it gets
        // 0.
        tempResult.SetTeam(teamToSet <= CourseParameters.Instance.RowersAmount ? teamToSet : 0);
        LinkDeleteButton(tempResult);
        _results.Add(tempResult);
        dataCount++;
        StartCoroutine(ScrollbarValue(0)); // Move to the last add line
    }

    /// <summary>
    /// Remove the line at the specifiel index.
    /// </summary>
    /// <param name="id">Index of the deleted line.</param>
    public void RemoveResult(int id)
    {
        // id is used as a child index of lineContainer, which holds as long as Ids match sibling
        // indices.
        InputResult tempObject = lineContainer.GetChild(id).GetComponent<InputResult>();
        int tempData = tempObject.Data.Team;
        // A team held by the removed line is passed on to the first later line that has none.
        bool nextLine = tempData != 0;

        teamsManager.RemoveName(tempObject.Data.FirstName, tempObject.CustomOrder);
        _results.Remove(tempObject);
        // Destroy takes effect at the end of the frame, so during the loop the removed line still
        // sits at index id and later lines keep their old indices; each line from id to dataCount
        // - 1 has its Id lowered by one.
        Destroy(tempObject.gameObject);

        for (int i = id; i < dataCount; i++)
        {
            InputResult results = lineContainer.GetChild(i).GetComponent<InputResult>();
            results.Id--;
            LinkDeleteButton(results);
            if (results.Data.Team == 0 && nextLine)
            {
                results.SetTeam(tempData);
                nextLine = false;
            }
        }
        // Keeps dataCount from going below zero.
        if (dataCount > 0)
        {
            dataCount--;
        }
    }

    /// <summary>
    /// Clea all the rower informations from the table.
    /// </summary>
    public IEnumerator ClearTab()
    {
        _results = new List<InputResult>();

        float frameStart = Time.realtimeSinceStartup;
        // Walks a copy of the children: the destroyed lines leave lineContainer at the end of a
        // frame, which would shift the indices of a live walk after a yield.
        foreach (Transform child in lineContainer.Cast<Transform>().ToList())
        {
            // SetTeam(0) drops the line's name from teamsManager before the line is destroyed.
            child.GetComponent<InputResult>().SetTeam(0);
            Destroy(child.gameObject);

            // Frame budget: once the real time since the last yield exceeds the previous frame's
            // deltaTime, the walk waits for the end of the frame, so a long table is spread over
            // several frames.
            if (Time.realtimeSinceStartup - frameStart > Time.deltaTime)
            {
                frameStart = Time.realtimeSinceStartup;
                yield return new WaitForEndOfFrame();
            }
        }
        // Counters and teams are reset only after every line is gone; LoadCoroutine waits for this
        // point before new lines take Ids from 0.
        dataCount = 0;
        customOrderCount = 0;
        teamsManager.Clear();
    }

    /// <summary>
    /// csvLines and team are parallel arrays built together by LoadAsync; lines are added under the
    /// same frame budget as ClearTab.
    /// </summary>
    IEnumerator AddResultsFromFile(string[] csvLines, int[] team)
    {
        float frameStart = Time.realtimeSinceStartup;
        int count = 0;
        for (int i = 0; i < csvLines.Length; i++)
        {
            AddResultFromFile(csvLines[i], team[i], out bool wasFiltered);

            if (!wasFiltered)
            {
                count++;
            }

            if (Time.realtimeSinceStartup - frameStart > Time.deltaTime)
            {
                frameStart = Time.realtimeSinceStartup;
                yield return new WaitForEndOfFrame();
            }
        }
        // Hides the loading screen that LoadCoroutine showed, once every line has been added.
        loadingScreen.SetActive(false);
    }

    /// <summary>
    /// Builds a line as AddNewResult does, then fills Data from the ten ';' fields in the order
    /// Save writes them; fewer fields, or non-numeric text in fields 3, 7, 8 or 9, throws.
    /// </summary>
    void AddResultFromFile(string csvLine, int team, out bool wasFiltered)
    {
        GameObject tempGameObject = Instantiate(resultPrefab, lineContainer);
        InputResult tempResult = tempGameObject.GetComponent<InputResult>();
        tempResult.Id = dataCount;
        tempResult.CustomOrder = customOrderCount++;
        LinkDeleteButton(tempResult);
        _results.Add(tempResult);
        dataCount++;
        StartCoroutine(ScrollbarValue(0));

        string[] splitedLines = csvLine.Split(';');
        tempResult.Data.FirstName = splitedLines[0];
        tempResult.Data.LastName = splitedLines[1];
        tempResult.Data.Gender = splitedLines[2].StringToGenre();
        tempResult.Data.Birthyear = int.Parse(splitedLines[3]);
        tempResult.Data.School = splitedLines[4];
        tempResult.Data.Class = splitedLines[5];
        tempResult.Data.Club = splitedLines[6];
        tempResult.Data.Distance = int.Parse(splitedLines[7]);
        tempResult.Data.Time = int.Parse(splitedLines[8]);
        // This team from the file is replaced below by the team computed in LoadAsync.
        tempResult.Data.Team = int.Parse(splitedLines[9]);
        tempResult.ShowData();

        wasFiltered = false;

        // With RameEn5e on, a line that already holds a result for the other measure gets no team:
        // Time above 0 in Distance mode, Distance above 0 in Temps mode.
        if (CourseParameters.Instance.RameEn5e)
        {
            Debug.Log(tempResult.Data.Time + " " + team);
            if ((CourseParameters.Instance.Mode == CourseMode.Distance && tempResult.Data.Time > 0))
            {
                team = 0;
                wasFiltered = true;
            }
            if ((CourseParameters.Instance.Mode == CourseMode.Temps && tempResult.Data.Distance > 0))
            {
                team = 0;
                wasFiltered = true;
            }
        }

        // isAutoSet true keeps a cleared team from renumbering the other lines' order labels.
        tempResult.SetTeam(team, true);
        tempResult.ShowData();
    }

    /// <summary>
    /// Sort lines of inputResult by data of the specific column.
    /// </summary>
    /// <param name="column">Column index for sorting.</param>
    public void SortLines(int column)
    {
        // Includes inactive lines, so filtered-out lines are sorted too.
        InputResult[] tempResult = lineContainer.GetComponentsInChildren<InputResult>(true);
        List<InputResult> sortedResult = new List<InputResult>();

        // Columns 0 to 10 follow the order of Column; any other value leaves the list empty and
        // nothing moves.
        if (column == 0) sortedResult = tempResult.Sort(Column.Custom);
        if (column == 1) sortedResult = tempResult.Sort(Column.FirstName);
        if (column == 2) sortedResult = tempResult.Sort(Column.LastName);
        if (column == 3) sortedResult = tempResult.Sort(Column.Gender);
        if (column == 4) sortedResult = tempResult.Sort(Column.BirthYear);
        if (column == 5) sortedResult = tempResult.Sort(Column.School);
        if (column == 6) sortedResult = tempResult.Sort(Column.Class);
        if (column == 7) sortedResult = tempResult.Sort(Column.Club);
        if (column == 8) sortedResult = tempResult.Sort(Column.Distance);
        if (column == 9) sortedResult = tempResult.Sort(Column.Time);
        if (column == 10) sortedResult = tempResult.Sort(Column.Team);


        // Ids are reset to the new sibling indices, keeping Id equal to the child index that
        // RemoveResult uses.
        for (int i = 0; i < sortedResult.Count; i++)
        {
            sortedResult[i].Id = i;
            sortedResult[i].transform.SetSiblingIndex(i);
        }
    }

    IEnumerator ScrollbarValue(int value)
    {
        yield return new WaitForSeconds(.1f);
        scrollbar.value = value;
    }

    #region Save and Load
    /// <summary>
    /// Saves all inputResults into a csv file.
    /// </summary>
    /// <param name="path">Path of the csv file.</param>
    /// <param name="saveAsJson">Not used, data is always saved as csv.</param>
    public void Save(string path, bool saveAsJson)
    {
        // File.CreateText replaces any existing file at path.
        StreamWriter sw = File.CreateText(path);
        // Lines are found under this object, inactive ones included, so filtered lines are saved
        // too, in hierarchy order.
        InputResult[] results = GetComponentsInChildren<InputResult>(true);

        string tempString = "Prénom;Nom;Genre;Année de Naissance;Collège;Classe;Club;Distance;Temps;Equipe";
        sw.WriteLine(tempString);
        foreach (InputResult r in results)
        {
            tempString = "";
            // Fields are written as they are; InputResult replaces ';' with ',' in first name,
            // last name and class as they are typed.
            tempString += r.Data.FirstName + ";";
            tempString += r.Data.LastName + ";";
            tempString += r.Data.Gender.GenreToString() + ";";
            tempString += r.Data.Birthyear.ToString() + ";";
            tempString += r.Data.School + ";";
            tempString += r.Data.Class + ";";
            tempString += r.Data.Club + ";";
            tempString += r.Data.Distance.ToString() + ";";
            tempString += r.Data.Time.ToString() + ";";
            tempString += r.Data.Team.ToString();
            sw.WriteLine(tempString);
        }
        sw.Close();
    }
    /// <summary>
    /// Loads all the inputResults from a csv file
    /// </summary>
    /// <param name="path">Path of input file.</param>
    public void Load(string path)
    {
        StartCoroutine(LoadCoroutine(path));
    }

    IEnumerator LoadCoroutine(string path)
    {
        loadingScreen.SetActive(true);
        // Waits until ClearTab has destroyed the old lines and reset the counters before any new
        // line is added.
        yield return StartCoroutine(ClearTab());
        LoadAsync(path);
    }

    /// <summary>
    /// The file is read on a worker task; the code after the await runs back on Unity's main
    /// thread, where StartCoroutine may be called.
    /// </summary>
    public async void LoadAsync(string path)
    {
        var lines = new List<string>();
        var teams = new List<int>();

        await Task.Run(() =>
        {
            if (!File.Exists(path)) return; // A missing file (first launch) gives an empty table.
            StreamReader sr = new StreamReader(path);

            int readCount = 1;
            while (!sr.EndOfStream)
            {
                var line = sr.ReadLine();

                if (line == "Prénom;Nom;Genre;Année de Naissance;Collège;Classe;Club;Distance;Temps;Equipe") continue; // Skip header line

                lines.Add(line);

                // Each data line's team is its 1-based place in the file, and lines past
                // RowersAmount get 0. Example: RowersAmount 3 and five lines give teams 1, 2, 3,
                // 0, 0.
                int team = readCount;
                if (readCount > CourseParameters.Instance.RowersAmount)
                    team = 0;
                Debug.Log($"team = {team}/{CourseParameters.Instance.RowersAmount}");

                teams.Add(team);

                Debug.Log($"Added line {readCount} : {line}");
                readCount++;
            }
            sr.Close();

            Debug.Log($"End read : {readCount} results");
        });

        StartCoroutine(AddResultsFromFile(lines.ToArray(), teams.ToArray()));
        StartCoroutine(ScrollbarValue(1));
    }

    List<string> LoadList(string path)
    {
        StreamReader sr = File.OpenText(path);
        var result = new List<string>();
        while (sr.Peek() >= 0)
        {
            var splitedString = sr.ReadLine().Split(';');
            // Skips the header row by its column name, and lines with fewer than three ';' fields.
            if (splitedString.Length < 3 || splitedString[2] == "Nom_etablissement") continue;
            result.Add(splitedString[2]);
        }
        sr.Close();

        // Removes duplicates case-insensitively and keeps the lowercase form. Example: "Alpha" and
        // "ALPHA" leave one entry, "alpha".
        result = result.GroupBy(a => a.ToLower()).Select(g => g.First().ToLower()).ToList();
        Debug.Log(result.Count);

        return result;
    }

    #endregion

    /// <summary>
    /// Link the inputResult delete button to its onClick event.
    /// </summary>
    /// <param name="result"></param>
    void LinkDeleteButton(InputResult result)
    {
        // Expects the delete button as a child named Remove under the line's third child.
        Button deleteResultButton = result.transform.GetChild(2).Find("Remove").GetComponent<Button>();
        // Clearing first leaves a single handler when a line is linked again.
        deleteResultButton.onClick.RemoveAllListeners();
        // The delegate reads result.Id when clicked, so it follows later Id changes.
        deleteResultButton.onClick.AddListener(delegate { RemoveResult(result.Id); });
    }

    /// <summary>
    /// Start the boat race with your rowers for local multiplayer.
    /// </summary>
    public void Launch()
    {
        // soloLaunched hides the launch button from the next Update; teams are confirmed before
        // the scene reload.
        soloLaunched = true;
        teamsManager.ConfirmRace();
        GetComponent<ReloadScene>().ReloadWithFadeScreen("GameScene", 5.1f);
    }
    public void HideDataManager()
    {
        // Moves the panel 10000 units aside instead of deactivating it, so OnDisable with its temp
        // save and filter removal does not run; ShowDataManager moves it back by the same amount,
        // so the two calls must be paired.
        transform.position += 10000 * Vector3.right;
    }
    public void ShowDataManager()
    {
        transform.position -= 10000 * Vector3.right;
    }

    void UnassignAllTeams()
    {
        foreach (var previousResult in lineContainer.GetComponentsInChildren<InputResult>())
        {
            previousResult.SetTeam(0);
        }
    }

    void AutoSetTeam()
    {
        InputResult[] results = lineContainer.GetComponentsInChildren<InputResult>();
        for (int i = 0; i < CourseParameters.Instance.RowersAmount; i++)
        {
            if (i < results.Length)
                results[i].SetTeam(i);
        }
    }

    /// <summary>
    /// Without RameEn5e the check always passes; otherwise every tracked line must pass
    /// InputFieldValidation, which accepts lines without an order label, and an empty table passes.
    /// </summary>
    bool CheckInputFields()
    {
        if (!CourseParameters.Instance.RameEn5e) return true;

        return _results.All(res => res.InputFieldValidation());
    }

    /// <summary>
    /// Collects distinct nonzero teams from active lines only, so teams on filtered-out lines are
    /// not counted.
    /// </summary>
    List<int> GetAssignedTeams()
    {
        var assignedTeams = new List<int>();
        foreach (InputResult result in lineContainer.GetComponentsInChildren<InputResult>())
        {
            var team = result.Data.Team;

            if (team == 0 || assignedTeams.Contains(team)) continue;

            assignedTeams.Add(team);
        }

        return assignedTeams;
    }

    /// <summary>
    /// Returns the lowest team from 1 to 10 not yet used, or 0 when RowersAmount teams are already
    /// used or all of 1 to 10 are taken.
    /// </summary>
    int GetFirstUnassignedTeam()
    {
        var assignedTeams = GetAssignedTeams();

        if (assignedTeams.Count >= CourseParameters.Instance.RowersAmount)
        {
            return 0;
        }

        for (int i = 1; i <= 10; i++)
        {
            if (!assignedTeams.Contains(i))
            {
                return i;
            }
        }

        return 0;
    }
}
