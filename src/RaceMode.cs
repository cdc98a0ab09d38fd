/*
 * Runs a distance race: it times the race, shows each boat's remaining metres, records finish
 * order, then fills the results table and writes result files. Awake disables the object; when it
 * is enabled again, OnEnable collects the PlayerResults of the active boats, and StartChrono sets
 * the started flag. Update checks finishes every frame, and once all boats are in, a coroutine
 * waits for the websocket client to report rower times before Update calls Finish. Finish can also
 * be called with forcedFinish, which ranks the boats at once and stores distance in place of time.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RaceMode : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textChrono;
    [SerializeField] private TextMeshPro[] textDistanceBoats;
    [SerializeField] private TextMeshProUGUI distanceEndScreen;
    [SerializeField] private DisplayResult[] ranking;
    [SerializeField] private RawImage endScreen;

    [SerializeField] private Texture backgroundImage;

    /// <summary>
    /// Race length in metres, read once in Awake.
    /// </summary>
    private int distanceGoal;
    private float currentTime;

    public UnityEvent FirstFinished = new UnityEvent();
    public UnityEvent RaceFinished = new UnityEvent();

    private bool finished = false;
    private bool started = false;
    
    private List<PlayerResults> results = new List<PlayerResults>();
    private int boatsFinished = 0;
    
    /// <summary>
    /// While true, OnEnable does nothing; only OnDisable clears it.
    /// </summary>
    private bool dontEnableOnAwake = true;
    
    private WS_Client ws;
    private WaitForFinish waitForFinish;

    public void StartChrono()
    {
        // In time mode the chrono here never runs.
        started = CourseParameters.Instance.Mode != CourseMode.Temps;
    }
    
    private void Awake()
    {
        distanceGoal = CourseParameters.Instance.Distance;
        gameObject.SetActive(false);
    }

    private void Start()
    {
        ws = GameObject.Find("WebsocketCom").GetComponent<WS_Client>();
    }

    private void OnDisable()
    {
        dontEnableOnAwake = false;
    }

    private void OnEnable()
    {
        if (dontEnableOnAwake) return;
        currentTime = 0f;
        foreach (var text in textDistanceBoats)
        {
            if (text.transform.parent.gameObject.activeSelf)
            {
                // Results follow textDistanceBoats order and skip inactive boats; CheckFinished
                // and Finish index both arrays with the same i, so the two line up only when every
                // boat with a text is active.
                results.Add(text.transform.parent.GetComponent<BoatCore>().playerResults);
            }
        }
    }

    void Update()
    {
        if (!started) return;

        if (!finished)
        {
            if (boatsFinished < results.Count)
            {
                currentTime += Time.deltaTime;
                textChrono.text = DisplayTime(currentTime);

                for (int i = 0; i < textDistanceBoats.Length; i++)
                {
                    // World z is halved to get metres: with a 500 m goal and a boat at z = 300,
                    // the label reads 350 m.
                    textDistanceBoats[i].text = ((int)(distanceGoal - textDistanceBoats[i].transform.parent.position.z / 2)).ToString() + " m";
                }
            
                CheckFinished();
            }
            else
            {
                // Every collected boat has finished, so the race loop stops and polling for the
                // rowers' final times begins.
                finished = true;
                waitForFinish = WaitForFinish.Waiting;
                StartCoroutine(WaitForFinishSignal());
            }
        }

        // Checked every frame, even after finished is set, so the coroutine's signal is picked up
        // here and Finish runs only once.
        if (waitForFinish == WaitForFinish.Received)
        {
            waitForFinish = WaitForFinish.Done;
            Finish();
        }
    }

    private void CheckFinished()
    {
        for (int i = 0; i < textDistanceBoats.Length; i++)
        {
            // A boat counts as finished within 2 m of the goal, so with a 500 m goal it needs z
            // above 996; its rank is the number of boats finished so far.
            if (textDistanceBoats[i].transform.parent.position.z / 2 > distanceGoal - 2f && !results[i].Finished)
            {
                results[i].Finished = true;
                results[i].Time = currentTime;
                boatsFinished++;
                results[i].Rank = boatsFinished;
                textDistanceBoats[i].transform.parent.GetComponent<BoatCore>().ToggleRunning(false);
                if (boatsFinished == 1)
                {
                    FirstFinished.Invoke();
                }
            }
        }
    }

    public void Finish(bool forcedFinish = false)
    {
        // Returns when the parent is inactive, so a finish on a hidden race view has no effect.
        if (!transform.parent.gameObject.activeSelf) return;
        
        if (forcedFinish)
        {
            for (int i = 0; i < results.Count; i++)
            {
                results[i].Finished = true;
                // On a forced finish, Time holds metres covered rather than seconds, and the
                // ranking rows show it as whole metres.
                results[i].Time = textDistanceBoats[i].transform.parent.position.z / 2;
                boatsFinished++;
                results[i].Rank = boatsFinished;
                textDistanceBoats[i].transform.parent.GetComponent<BoatCore>().ToggleRunning(false);
            }
            
            SortResultList.SortResults(results, SortResultList.SortMode.TimeReverse);
        }
        
        textChrono.color = Color.green;
        RaceFinished.Invoke();
        finished = true;

        distanceEndScreen.text = distanceGoal + " mètres";
        endScreen.texture = backgroundImage;

        if (!forcedFinish && !CourseParameters.Instance.NoRowerMode)
        {
            for (int i = 0; i < results.Count; i++)
            {
                results[i].Time = ws.rowerResults[i];
            }
        }
        
        
        foreach (PlayerResults result in results)
        {
            
            // Rank 1 fills the first row, so every Rank must lie between 1 and the number of rows.
            ranking[result.Rank - 1].Display(PlayerResults.BoatColorToColor(result.Color), forcedFinish ? ((int)result.Time).ToString() + " m" : DisplayTime(result.Time), result.TeamName);
        }
            

        // The loop runs up to index 9, so the table needs at least ten rows.
        for (int i = results.Count; i < 10; i++)
        {
            ranking[i].gameObject.SetActive(false);
        }

        // The CSV and JSON save happens only for the RameEn5e setting or a 2024 m race, and never
        // on a forced finish.
        if (CourseParameters.Instance.RameEn5e || CourseParameters.Instance.Distance == 2024)
        {
            if (!forcedFinish)
            {
                StoreResultsInCsv();
                
                if(CourseParameters.Instance.RameEn5e)
                    Debug.LogError("5eme !!!!!");
            }
        }
       

        // Both partial files are written on every finish, forced or not, from the same tmp.tmp
        // roster.
        StorePartialResults();
        StoreResults5eme();
        
        gameObject.SetActive(false);
    }

    private string DisplayTime(float time)
    {
        // Formats as minutes, seconds and tenths: 75.36 s gives 01'15"3.
        float mins = Mathf.Floor(time / 60);
        float secs = time - (mins * 60);
        float millis = Mathf.Floor(time * 10 + 0.01f) % 10;

        return (mins < 10 ? "0" : "") + ((int)mins) + "\'" + (secs >= 10 ? "" : "0") + ((int)secs) + "\"" + ((int)millis);
    }
    
    IEnumerator WaitForFinishSignal()
    {
        // In rower mode, checks every 0.1 s until the first rower's result reaches 0.05 or more;
        // any lower value counts as not yet received.
        while (!CourseParameters.Instance.NoRowerMode && ws.rowerResults[0] < 0.05f)
        {
            waitForFinish = WaitForFinish.Waiting;
            yield return new WaitForSeconds(0.1f);
        }
        waitForFinish = WaitForFinish.Received;
    }
    
    private void StoreResultsInCsv()
    {
        Debug.LogError("StoreResultsInCsv");
        // tmp.tmp holds one label line, then one line per player with the result in column 8 and
        // the boat colour as an integer in column 9.
        StreamReader reader = File.OpenText($"{Path.Combine(Application.persistentDataPath, "tmp.tmp")}");
        List<string> lines = new List<string>();
        

        List<PlayerSaveDataRace> saveData = new List<PlayerSaveDataRace>();
        
        // The labels line is written back with the others.
        lines.Add(reader.ReadLine());
        while (reader.Peek() >= 0)
        {
            string[] elements = reader.ReadLine().Split(';');
            // Lines whose colour matches no result are written back unchanged and are left out of
            // the JSON data.
            PlayerResults result = SortResultList.GetResultByTeam(results, (BoatColor)int.Parse(elements[9]));
            if (result != null)
            {
                // Seconds are rounded to a whole number, so 95.6 becomes 96, and that rounded
                // value goes into the JSON record.
                elements[8] = result.Time.ToString("0");
                PlayerSaveDataRace data = new PlayerSaveDataRace(elements[0], elements[1], elements[2], elements[4], elements[5], elements[6], elements[9], int.Parse(elements[3]), float.Parse(elements[8]));
                saveData.Add(data);
            }
            lines.Add(string.Join(";", elements));
        }
        
        reader.Close();
        
        // The file is rewritten only after reading is complete, since both use the same path.
        StreamWriter writer = File.CreateText($"{Path.Combine(Application.persistentDataPath, "tmp.tmp")}");
        foreach (var line in lines)
        {
            writer.WriteLine(line);
        }
        
        writer.Close();
        JsonDataManager.instance.AddSaveData(saveData);
        
        Debug.LogError("Results saved in JSON");
    }
    
    private void StorePartialResults()
    {
        System.IO.StreamReader reader = System.IO.File.OpenText($"{Path.Combine(Application.persistentDataPath, "tmp.tmp")}");
        List<string> lines = new List<string>();
        // Unlike StoreResultsInCsv, only players with a result are kept, with the race distance
        // and the time to one decimal filled in.
        lines.Add("Prénom;Nom;Genre;Année de naissance;Collège;Classe;Club;Distance;Temps;Equipe");
        
        reader.ReadLine();
        while (reader.Peek() >= 0)
        {
            string[] elements = reader.ReadLine().Split(';');
            PlayerResults result = SortResultList.GetResultByTeam(results, (BoatColor)int.Parse(elements[9]));
            if (result != null)
            {
                elements[7] = CourseParameters.Instance.Distance.ToString();
                elements[8] = result.Time.ToString("0.0");
                lines.Add(string.Join(";", elements));
            }
        }
        
        reader.Close();

        StreamWriter writer = File.CreateText($"{Path.Combine(Application.persistentDataPath, "tmpPart.tmp")}");
        
        
        foreach (var line in lines)
        {
            writer.WriteLine(line);
        }
        
        writer.Close();
    }

    private void StoreResults5eme()
    {
        Debug.Log("StoreResultsInCsv5eme");
        
        StreamReader reader = File.OpenText($"{Path.Combine(Application.persistentDataPath, "tmp.tmp")}");
        List<string> lines = new List<string>();
        lines.Add("Nom;Prénom;Genre;Année de Naissance;Distance");

        reader.ReadLine();
        while (reader.Peek() >= 0)
        {
            string[] elements = reader.ReadLine().Split(';');
            PlayerResults result = SortResultList.GetResultByTeam(results, (BoatColor)int.Parse(elements[9]));
            
            PlayerSaveDataRace data = new PlayerSaveDataRace(elements[9], elements[1], elements[2], elements[4], elements[5], elements[6], elements[9], int.Parse(elements[3]), int.Parse(elements[8]));
            if (result != null)
            {
                elements[8] = result.Time.ToString("0.0");

                // Gender maps to one letter: Neutre to X, Femme to F, anything else to M.
                string gender = elements[2] == "Neutre" ? "X" : elements[2] == "Femme" ? "F" : "M";
                // The first two columns are swapped so that Nom comes before Prénom, and the time
                // to one decimal goes in the Distance column.
                lines.Add(elements[1] + ";" + elements[0] + ";" + gender + ";" + elements[3] + ";" + elements[8]);
            }
        }

        reader.Close();

        StreamWriter writer = File.CreateText($"{Path.Combine(Application.persistentDataPath, "tmp5eme.tmp")}");
        
        foreach (var line in lines)
        {
            writer.WriteLine(line);
        }

        writer.Close();
    }
}
