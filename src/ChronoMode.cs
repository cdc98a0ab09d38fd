/*
 * Runs the countdown for the timed race mode and shows each boat's distance. When time is up, it
 * waits for the rower results, shows the ranking and writes result files. StartChrono arms the
 * countdown only in Temps mode, and Update ticks it each frame. At zero, Update starts
 * WaitForFinishSignal, which polls the rower results from WS_Client; once they arrive, the next
 * Update calls Finish. Finish sets distances, sorts and displays the ranking, then reads tmp.tmp
 * under persistentDataPath to rewrite it and produce the tmpPart.tmp and tmp5eme.tmp files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChronoMode : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textChrono;
    [SerializeField] private TextMeshPro[] textDistanceBoats;
    [SerializeField] private DisplayResult[] ranking;
    [SerializeField] private RawImage endScreen;
    [SerializeField] private Texture backgroundImage;

    public UnityEvent ChronoFinished = new UnityEvent();
    /// <summary>
    /// Filled in Start in textDistanceBoats order. Finish pairs results[i] with
    /// textDistanceBoats[i] and with ws.rowerResults[i].
    /// </summary>
    private List<PlayerResults> results = new List<PlayerResults>();
    private float timeSeconds;
    private float currentTime;
    private bool finished;
    private bool started;
    private WS_Client ws;
    private WaitForFinish waitForFinish;

    public void StartChrono() {
        // Two extra seconds pass before the display moves, because the value shown is capped at
        // timeSeconds.
        currentTime = timeSeconds + 2f;
        // In any other mode started stays false, so Update returns at once and never reaches
        // Finish.
        started = CourseParameters.Instance.Mode == CourseMode.Temps;
    }
    private void Start() {
        finished = false;
        timeSeconds = CourseParameters.Instance.Duration;
        textChrono.text = DisplayTime(timeSeconds);
        currentTime = timeSeconds + 2f;
        foreach (TextMeshPro t in textDistanceBoats) {
            if (t.transform.parent.gameObject.activeSelf) {
                results.Add(t.transform.parent.GetComponent<BoatCore>().playerResults);
            }
        }
        ws = GameObject.Find("WebsocketCom").GetComponent<WS_Client>();
    }

    private void Update() {
        if(!started)return;
        if (!finished) {
            if (currentTime > 0) {
                currentTime -= Time.deltaTime;
                textChrono.text = DisplayTime(currentTime > timeSeconds ? timeSeconds : currentTime);
                // At exactly 10 seconds neither branch runs, so the colour set earlier stays.
                if (currentTime < 30f && currentTime > 10f) {
                    textChrono.color = Color.yellow;
                }
                else if (currentTime < 10f) {
                    textChrono.color = Color.red;
                }
                for (int i = 0; i < textDistanceBoats.Length; i++) {
                    // Shows z halved and truncated, so a boat at z 401 reads "200 m".
                    textDistanceBoats[i].text = ((int)(textDistanceBoats[i].transform.parent.position.z / 2)).ToString() + " m";
                }
            }
            else {
                // Setting finished makes this branch run once, so only one coroutine is started.
                finished = true;
                waitForFinish = WaitForFinish.Waiting;
                StartCoroutine(WaitForFinishSignal());
            }
        }

        // Done keeps Finish from running again on later frames.
        if (waitForFinish == WaitForFinish.Received) {
            waitForFinish = WaitForFinish.Done;
            Finish();
        }

    }

    public void Finish()
    {

        // Returns without doing anything when the parent object is inactive.
        if(!transform.parent.gameObject.activeSelf) return;

        textChrono.color = Color.red;
        textChrono.text = "Fini !";
        endScreen.texture = backgroundImage;
        finished = true;
        ChronoFinished.Invoke();

        for (int i = 0; i < results.Count; i++) {
            results[i].Finished = true;
            results[i].Distance = (int)(textDistanceBoats[i].transform.parent.position.z / 2);
        }
        // When rowers are connected, their values, truncated to int, replace the position-based
        // distances.
        if (!CourseParameters.Instance.NoRowerMode) {
            for (int i = 0; i < results.Count; i++) {
                results[i].Distance = (int)ws.rowerResults[i];
            }
        }

        SortResultList.SortResults(results, SortResultList.SortMode.Distance);

        foreach (PlayerResults r in results) {
            // Ranking slots are indexed by Rank - 1, so each Rank is read as 1-based and must be
            // within the array.
            ranking[r.Rank - 1].Display(PlayerResults.BoatColorToColor(r.Color), r.Distance.ToString() + " m", r.TeamName);
        }
        // Hides the slots left unused, up to 10, so ranking must hold at least 10 entries.
        for (int i = results.Count; i < 10; i++) {
            ranking[i].gameObject.SetActive(false);
        }
        // tmp.tmp is rewritten only for RameEn5e or a 60-second race. The other two files are
        // written every time Finish reaches here.
        if(CourseParameters.Instance.RameEn5e || CourseParameters.Instance.Duration == 60)
            StoreResultsInCsv();
        StorePartialResults();
        StoreResults5eme();

        // Deactivating the object stops further Update calls.
        gameObject.SetActive(false);
    }

    private IEnumerator WaitForFinishSignal() {
        // Checks every 0.1 s. In no-rower mode the loop is skipped and the signal counts as
        // received at once.
        while (!CourseParameters.Instance.NoRowerMode && ws.rowerResults[0] < 0.05f) {
            waitForFinish = WaitForFinish.Waiting;
            yield return new WaitForSeconds(0.1f);
        }
        waitForFinish = WaitForFinish.Received;
    }

    /// <summary>
    /// For 75.456, minutes is 1, seconds is 15 and the fraction gives 45, so the result is
    /// 01'15"45.
    /// </summary>
    private string DisplayTime(float time) {
        float minutes = Mathf.Floor(time / 60);
        float seconds = time - (minutes * 60);
        float milliseconds = Mathf.Floor((time - Mathf.Floor(time)) * 100);
        return (minutes < 10 ? "0" : "") + ((int)minutes)
            + "'" + (seconds < 10 ? "0" : "") + ((int)seconds) + "\"" + (milliseconds < 10 ? "0" : "") + ((int)milliseconds);
    }


    /// <summary>
    /// Column 9 holds the team colour as an int, 3 holds the birth year and 7 the distance. Rows
    /// whose team matched get the new distance and a save record. Every row is written back,
    /// matched or not.
    /// </summary>
    private void StoreResultsInCsv() {
        StreamReader sr = File.OpenText(Path.Combine(Application.persistentDataPath, "tmp.tmp"));
        List<string> lines = new List<string>();

        // Save current race results...
        List<PlayerSaveDataChrono> psd = new List<PlayerSaveDataChrono>();
        // The labels line is written back with the others.
        lines.Add(sr.ReadLine());
        while (sr.Peek() >= 0) {
            var tmpLine = sr.ReadLine().Split(';');
            PlayerResults tmpPr = SortResultList.GetResultByTeam(results, (BoatColor)int.Parse(tmpLine[9]));
            if (tmpPr != null) {
                tmpLine[7] = tmpPr.Distance.ToString();
                PlayerSaveDataChrono data = new PlayerSaveDataChrono(
                tmpLine[0],
                tmpLine[1],
                tmpLine[2],
                tmpLine[4],
                tmpLine[5],
                tmpLine[6],
                tmpLine[9],
                int.Parse(tmpLine[3]),
                int.Parse(tmpLine[7]));
                psd.Add(data);
            }

                lines.Add(string.Join(";", tmpLine));
        }
        sr.Close();

        // The same file is recreated here, which is why the reader is closed first.
        StreamWriter sw = File.CreateText(Path.Combine(Application.persistentDataPath, "tmp.tmp"));

        //provide a csv string content line by line...
        foreach (string line in lines) {
            sw.WriteLine(line);
        }
        sw.Close();

        // Only the matched rows collected in psd reach the JSON save data.
        JsonDataManager.instance.AddSaveData(psd);
        Debug.Log("Results saved in JSON");
    }

    /// <summary>
    /// Reads tmp.tmp after StoreResultsInCsv may have rewritten it. Writes a fixed header, then
    /// only the matched rows, with column 7 set to the distance and column 8 to the race duration.
    /// </summary>
    private void StorePartialResults() {
        StreamReader sr = File.OpenText(Path.Combine(Application.persistentDataPath, "tmp.tmp"));
        List<string> lines = new List<string>();

        // Save current race results...
        lines.Add("Prénom;Nom;Genre;Année de naissance;Collège;Classe;Club;Distance;Temps;Equipe");
        // Discard labels line
        sr.ReadLine();
        while (sr.Peek() >= 0) {
            var tmpLine = sr.ReadLine().Split(';');
            PlayerResults tmpPr = SortResultList.GetResultByTeam(results, (BoatColor)int.Parse(tmpLine[9]));
            if (tmpPr != null) {
                tmpLine[7] = tmpPr.Distance.ToString();
                tmpLine[8] = CourseParameters.Instance.Duration.ToString();
                lines.Add(string.Join(";", tmpLine));
            }
        }
        sr.Close();

        StreamWriter sw = File.CreateText(Path.Combine(Application.persistentDataPath, "tmpPart.tmp"));

        //provide a csv string content line by line...
        foreach (string line in lines) {
            sw.WriteLine(line);
        }
        sw.Close();
    }

    /// <summary>
    /// Writes no header, one line per matched row: the last name, first name, gender letter, birth
    /// year and distance.
    /// </summary>
    private void StoreResults5eme() {
        StreamReader sr = File.OpenText(Path.Combine(Application.persistentDataPath, "tmp.tmp"));
        List<string> lines = new List<string>();

        // Discard labels line
        sr.ReadLine();
        while (sr.Peek() >= 0) {
            var tmpLine = sr.ReadLine().Split(';');
            PlayerResults tmpPr = SortResultList.GetResultByTeam(results, (BoatColor)int.Parse(tmpLine[9]));
            if (tmpPr != null) {
                tmpLine[7] = tmpPr.Distance.ToString();
                // Neutre maps to X, Femme to F and any other value to M; first and last name
                // columns are swapped in the output.
                string gender = tmpLine[2] == "Neutre" ? "X" : tmpLine[2] == "Femme" ? "F" : "M";
                lines.Add(tmpLine[1] + ";" + tmpLine[0] + ";" + gender + ";" + tmpLine[3] + ";" + tmpLine[7]);
            }
        }
        sr.Close();

        StreamWriter sw = File.CreateText(Path.Combine(Application.persistentDataPath, "tmp5eme.tmp"));

        //provide a csv string content line by line...
        foreach (string line in lines) {
            sw.WriteLine(line);
        }
        sw.Close();
    }
}
