/*
 * Builds a searchable list of schools from a semicolon-separated file in the config folder, with
 * one SchoolButton per unique name. When RameEn5e is off, enabling hands over to the data manager;
 * otherwise an empty list starts an asynchronous load. When reading ends, a coroutine creates the
 * buttons across frames and runs an empty filter to show them all. Filtering hides names not
 * containing the search text and updates the count label, and a selection enables the next button.
 * SchoolButton reports selections through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System.IO;

public class SchoolSelector : MonoBehaviour
{
    [SerializeField]
    private SchoolButton schoolButton;
    [SerializeField]
    private Transform contentTransform;
    [SerializeField]
    private TMP_Text numberOfSchoolsText;
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private GameObject DataManager;

    /// <summary>
    /// Only the first selector to be enabled becomes Instance; later ones do not replace it.
    /// </summary>
    public static SchoolSelector Instance;
    public List<string> schoolsList;
    private Dictionary<string, GameObject> schoolsButtonCreated = new Dictionary<string, GameObject>();
    public SchoolButton buttonSelected;
    [SerializeField]
    private GameObject loadingScreen;
    public string schoolSelected = "";
    private Coroutine filterResultsCoroutine;

    public void OnEnable()
    {
        if (Instance == null)
            Instance = this;

        // Next stays disabled until SetSchoolName is called by a selection.
        nextButton.interactable = false;

        // Without RameEn5e this step is skipped: the data manager object is shown and this object
        // disables itself.
        if (CourseParameters.Instance.RameEn5e == false)
        {
            DataManager.SetActive(true);
            gameObject.SetActive(false);
            return;
        }

        // Loading runs only while the list is empty, so enabling again after a load keeps the
        // existing buttons.
        if (schoolsList.Count < 1)
        {
            // The loading screen stays up until the first filter pass finishes after the buttons
            // are created.
            ShowLoadingScreen(true);
            //Load list from ./config/etablissement.csv
            LoadList(Path.Combine(System.Environment.CurrentDirectory, "config/etablissement.csv"));
        }
    }

    private void ShowLoadingScreen(bool show)
    {
        loadingScreen.SetActive(show);
    }

    private IEnumerator InstantiateSchoolButtons()
    {
        Debug.Log(string.Format("Found {0} schools", schoolsList.Count));
        // Yields to the next frame once the work since the last yield exceeds the last frame's
        // duration, so a long list is spread over several frames.
        float frameStart = Time.realtimeSinceStartup;
        foreach (var school in schoolsList)
        {
            Debug.Log("Creating school button for school ");
            var thisButton = Instantiate(schoolButton, contentTransform);
            thisButton.SetSchoolName(school);
            // Keys are the lowercase names, which LoadList's grouping makes unique; Add throws on
            // a duplicate key.
            schoolsButtonCreated.Add(school, thisButton.gameObject);
            // if last iteration took too long, wait for next frame
            if (Time.realtimeSinceStartup - frameStart > Time.deltaTime)
            {
                frameStart = Time.realtimeSinceStartup;
                yield return new WaitForEndOfFrame();
            }
        }

        // An empty filter matches every name, so all buttons show, the count label is set and the
        // loading screen is hidden.
        StartCoroutine(FilterCoroutine(""));
        yield return null;
    }

    public void FilterResults(string name)
    {
        StartCoroutine(FilterCoroutine(name));
    }

    private IEnumerator FilterCoroutine(string name)
    {
        ShowLoadingScreen(true);
        int numberOfSchoolsFound = 0;
        float frameStart = Time.realtimeSinceStartup;
        foreach (var KVP in schoolsButtonCreated)
        {
            // The search text is lowercased and matched as a substring of the lowercase key, e.g.
            // "jean" matches "lycee jean moulin".
            bool button_selected = KVP.Key.Contains(name.ToLower());
            KVP.Value.SetActive(button_selected);
            if (button_selected)
                numberOfSchoolsFound++;
            // if last iteration took too long, wait for next frame
            if (Time.realtimeSinceStartup - frameStart > Time.deltaTime)
            {
                frameStart = Time.realtimeSinceStartup;
                yield return new WaitForEndOfFrame();
            }
        }
        numberOfSchoolsText.text = string.Format("Collèges trouvés : {0}", numberOfSchoolsFound);
        ShowLoadingScreen(false);
    }

    /// <summary>
    /// Receives the title-cased text shown on the clicked button, not the lowercase key.
    /// </summary>
    public void SetSchoolName(string schoolName)
    {
        schoolSelected = schoolName;
        nextButton.interactable = true;
    }

    /// <summary>
    /// Reads are awaited line by line, so the rest of this method, including button creation, runs
    /// after OnEnable has returned.
    /// </summary>
    async void LoadList(string path)
    {
        var reader = new StreamReader(path);
        List<string> list = new List<string>();

        while (reader.Peek() >= 0)
        {
            string[] line = (await reader.ReadLineAsync()).Split(';');
            // The name is the third field of a semicolon-separated line. The header row is skipped
            // by its column title, and so is a line with fewer than three fields.
            if (line.Length > 2 && line[2] != "Nom_etablissement")
            {
                list.Add(line[2]);
            }
        }
        reader.Close();

        // Names that differ only in case merge into one lowercase entry: "College A" and "COLLEGE
        // A" both give "college a".
        schoolsList = list.GroupBy(
            a => a.ToLower()).Select(
                g => g.First().ToLower()).ToList();

        // Buttons are created only once, even if the list is loaded again.
        if (schoolsButtonCreated.Count < 1)
            StartCoroutine(InstantiateSchoolButtons());
    }
}
