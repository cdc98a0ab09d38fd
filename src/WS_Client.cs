/*
 * Connects to a WebSocket server on localhost, sends it JSON race-control actions and follows its
 * replies through the single comState field. The socket's message handler stores each raw message
 * and maps it to a new state. Update polls that state every frame, starts coroutines that send the
 * next command after a short delay, and parses lane data from the stored message into the per-lane
 * arrays. Discovery and numbering proceed by themselves once the socket opens. The public Load,
 * Stop, SendGetNumber and Renumber either send their commands directly or reset the state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;
using DorriTraScripts;
using System.Collections;

[RequireComponent(typeof(RaceFileGenerator))]
public class WS_Client : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its game object.
    /// </summary>
    public static WS_Client Instance;

    private WebSocket ws;
    private RaceFileGenerator raceGenerator;
    /// <summary>
    /// Each try waits one second first, so the default of 50 tries gives up after roughly 50
    /// seconds plus connect time.
    /// </summary>
    public int MaxConnectionTries = 50;

    /// <summary>
    /// These fixed action messages are sent exactly as written, and the server's replies are
    /// matched in ParseSocketMessage.
    /// </summary>
    private const string CMD_DISCOVER = "{\"remote_ergrace_action\":{\"action\":\"discover\"}}";
    private const string CMD_NUMBER_ALL = "{\"remote_ergrace_action\":{\"action\":\"number_all\"}}";
    private const string CMD_ERG_STATUS = "{\"remote_ergrace_action\":{\"action\":\"erg_status\"}}";
    private const string CMD_ENABLE_SIM = "{\"remote_ergrace_action\":{\"action\":\"simulation_on\"}}";
    private const string CMD_DISABLE_SIM = "{\"remote_ergrace_action\":{\"action\":\"simulation_off\"}}";
    private const string CMD_PREPARE = "{\"remote_ergrace_action\":{\"action\":\"prepare\"}}";
    private const string CMD_START = "{\"remote_ergrace_action\":{\"action\":\"start\"}}";
    private const string CMD_STOP = "{\"remote_ergrace_action\":{\"action\":\"stop\"}}";
    private const string CMD_NORMAL_MODE = "{\"remote_ergrace_action\":{\"action\":\"normal_mode\"}}";

    public bool Simulate = false;
    /// <summary>
    /// This state machine is written by both the message handler and Update, and every protocol
    /// step reads or sets it.
    /// </summary>
    private ComState comState;
    public ComState ComState
    {
        get
        { return this.comState; }
    }

    /// <summary>
    /// Time.time when discover was sent; Update reads it to judge how quickly discover_done came
    /// back.
    /// </summary>
    private float discoverTime;
    /// <summary>
    /// These per-lane arrays are indexed by lane number minus one and sized by Load. They stay null
    /// until Load runs, so lane data needs Load first.
    /// </summary>
    public int[] rowerDistances;
    public int[] rowerSpm;
    public int[] rowerPace;
    public float[] rowerResults;
    /// <summary>
    /// The last raw message text, parsed by Update rather than by the handler.
    /// </summary>
    private string outputMsg;

    private GameObject numberingNotice;
    private RowersAmountHandler rowersAmountHandler;

    [SerializeField] private GameObject thisErrorMsg;

    private void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A call with one GameObject argument resolves to Unity's Destroy, not to the
            // Destroy(float) method below.
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);

    }

    //// OPENING ////

    // Start is called before the first frame update
    void Start()
    {
        raceGenerator = GetComponent<RaceFileGenerator>();
        rowersAmountHandler = GameObject.Find("RowerNumbers").GetComponent<RowersAmountHandler>();
        numberingNotice = GameObject.Find("NumberingNotice");

        // When CourseParameters reports ErgsConnected above zero, no socket is opened here, so ws
        // stays null and Update returns at once.
        if (CourseParameters.Instance.ErgsConnected > 0) return;

        StartCoroutine(TryOpenSocket());
    }

    IEnumerator TryOpenSocket()
    {
        int currentTries = 0;

        ws = new WebSocket("ws://localhost:443");
        // The raw text is kept in outputMsg for Update to parse the lane data, before the parser
        // sets the comState that makes Update read it.
        ws.OnMessage += (sender, e) =>
        {
            this.outputMsg = e.Data;
            ParseSocketMessage(e.Data);
        };

        do
        {
            yield return new WaitForSeconds(1);
            ws.Connect();
            Debug.LogFormat("[CONNECTION TRY #{0}]", ++currentTries);
        }
        while (!ws.IsAlive && currentTries < MaxConnectionTries);

        // A socket still closed after the last try counts as a failure.
        if (!ws.IsAlive)
        {
            this.comState = ComState.ErrorConnectionNotOpen;
            Debug.LogError("Connection Time Exceeded");
        }
        else
        {
            Debug.Log("[WS PORT CONNECTED]");
            this.comState = ComState.ReadyToDiscover;
            Debug.Log("ComState switched to READYTODISCOVER");
        }
    }

    public void CloseWebSocket()
    {
        ws.Close();
    }

    /// <summary>
    /// Closes the socket before scheduling the game object's removal after delay seconds.
    /// </summary>
    public void Destroy(float delay)
    {
        ws.Close();
        Destroy(this.gameObject, delay);
    }

    private void OnApplicationQuit()
    {
        // Sends normal_mode on quit; NormalMode does nothing when no socket was created.
        this.NormalMode();
    }

    //// UPDATE ////
    void Update()
    {
        if (ws == null) return;

        if (this.comState == ComState.ReadyToDiscover)
        {
            // Discover switches to WaitingDiscover before its first yield, so only one coroutine
            // starts.
            StartCoroutine(Discover());
            return;
        }

        else if (this.comState == ComState.TestingDiscover)
        {
            // If discover_done arrives less than a second after the send, discover runs again. For
            // example, a send at 10.0 s with a reply at 10.4 s retries, while a reply at 11.3 s
            // moves on to numbering.
            float timeElapsed = Time.time - this.discoverTime;

            if (timeElapsed < 1f)
            {
                this.comState = ComState.ReadyToDiscover;
                Debug.Log("ComState switched to READYTODISCOVER");
            }
            else
            {
                this.comState = ComState.ReadyToNumber;
                Debug.Log("ComState switched to READYTONUMBER");
            }
        }

        if (this.comState == ComState.ReadyToNumber)
        {
            // NumberRowers sets WaitingNumberAll before yielding, so it starts only once.
            StartCoroutine(NumberRowers());
        }

        // Switching to Prepare first means only one Prepare is started per warmup message.
        if (this.comState == ComState.ReadyToPrepare)
        {
            this.comState = ComState.Prepare;
            StartCoroutine(Prepare());
        }

        if (this.comState == ComState.ReadyToStart)
        {
            // StartRace sets Starting before its delay, so each ready message sends one start.
            StartCoroutine(StartRace());
        }

        if (this.comState == ComState.ReceivedFalseStart)
        {
            // FalseStart is set first so that a false start is handled once; Prepare then sends
            // prepare again after one second.
            this.comState = ComState.FalseStart;
            Debug.Log("ComState switched to FALSESTART");
            StartCoroutine(Prepare());
        }

        if (this.comState == ComState.ReceiveDataUpdate)
        {
            int laneIndex = 0, avgIndex = 0, spmIndex = 0;

            do
            {
                // Each search begins 10 characters past the previous match, and the lane, avg_pace
                // and spm keys are paired by their order in the message.
                laneIndex = (outputMsg.IndexOf("\"lane\"", laneIndex + 10));
                avgIndex = (outputMsg.IndexOf("\"avg_pace\"", avgIndex + 10));
                spmIndex = (outputMsg.IndexOf("\"spm\"", spmIndex + 10));

                if (laneIndex != -1)
                {
                    // The lane digit sits 7 characters past the start of "lane". A 1 followed by 0
                    // is read as lane 10, so lanes 1 to 10 are handled.
                    int index = outputMsg[laneIndex + 7] - '0';
                    if (index == 1 && outputMsg[laneIndex + 8] == '0') index = 10;

                    // The value starts at a fixed offset from the lane key, one character further
                    // for the two-digit lane 10, and runs to the next comma.
                    int start = index != 10 ? laneIndex + 18 : laneIndex + 19;
                    int end = outputMsg.IndexOf(",", laneIndex + 12);

                    // The raw number is divided by 10. In distance races it becomes the distance
                    // left: MetersOrTime 2000 and a raw 5000 give 2000 - 500 = 1500.
                    int val = raceGenerator.RaceType == RaceType.DISTANCE ? raceGenerator.MetersOrTime - (int.Parse(outputMsg.Substring(start, end - start)) /10)
                        : (int.Parse(outputMsg.Substring(start, end - start)) /10);

                    // "avg_pace": and "spm": are 11 and 6 characters long, so each value begins
                    // right after its key and ends at the next comma.
                    int avgStart = avgIndex + 11;
                    int avgEnd = outputMsg.IndexOf(",", avgIndex + 11);

                    int avgVal = int.Parse(outputMsg.Substring(avgStart, avgEnd - avgStart));

                    int spmStart = spmIndex + 6;
                    int spmEnd = outputMsg.IndexOf(",", spmIndex + 6);

                    int spmVal = int.Parse(outputMsg.Substring(spmStart, spmEnd - spmStart));

                    this.rowerDistances[index - 1] = val;
                    this.rowerPace[index - 1] = avgVal;
                    this.rowerSpm[index - 1] = spmVal;
                }

            } while (laneIndex != -1);

            // Returns to Racing so the next race_data message triggers another update, unless a
            // message that arrived meanwhile set another state.
            if (this.comState == ComState.ReceiveDataUpdate) this.comState = ComState.Racing;
        }

        if (this.comState == ComState.ReceiveDataResults)
        {
            int laneIndex = 0;

            do
            {
                laneIndex = (outputMsg.IndexOf("\"lane\"", laneIndex + 10));

                if (laneIndex != -1)
                {
                    int index = outputMsg[laneIndex + 7] - '0';
                    if (index == 1 && outputMsg[laneIndex + 8] == '0') index = 10;

                    // Results use offsets one smaller than race data and end at the closing brace.
                    // Distance results are divided by 10 as floats, so a raw 4235 becomes 423.5.
                    int start = index != 10 ? laneIndex + 17 : laneIndex + 18;
                    int end = outputMsg.IndexOf("}", laneIndex + 12);

                    float val = int.Parse(outputMsg.Substring(start, end - start));
                    if (this.raceGenerator.RaceType == RaceType.DISTANCE) val /= 10;

                    this.rowerResults[index - 1] = val;
                }

            } while (laneIndex != -1);
            if (this.comState == ComState.ReceiveDataResults) this.comState = ComState.Racing;
        }

        if (this.comState == ComState.ReceiveNumbering)
        {
            // Takes the last erg_number in the status reply and reads its digit 14 characters on,
            // detecting 10 as for lanes. That number is passed on as the rower count.
            int index = this.outputMsg.LastIndexOf("\"erg_number\"");

            int num = outputMsg[index + 14] - '0';
            if (num == 1 && outputMsg[index + 15] == '0') num = 10;

            Debug.Log(outputMsg.Substring(index, 20));
            Debug.LogFormat("FOUND {0} ROWERS", num);

            this.rowersAmountHandler.Number(num);
            this.comState = ComState.NumberingDone;
            Debug.Log("ComState switched to NUMBERINGDONE");
        }

        if (this.comState == ComState.RaceFinished)
        {
            this.comState = ComState.Results;
            Debug.Log("ComState switched to RESULTS");
        }

        if (this.comState == ComState.ErrorDisconnected)
        {
            // The error object is activated again every frame while the state stays
            // ErrorDisconnected.
            this.thisErrorMsg.SetActive(true);
        }

    }

    public void Load(int rowersAmount)
    {
        // LoadRace sizes the lane arrays and sends the race configuration.
        StartCoroutine(LoadRace(rowersAmount));
    }

    public void Stop()
    {
        // Leaving Racing means the parser no longer acts on later race_data messages.
        this.comState = ComState.NumberingDone;
        ws.Send(CMD_STOP);
        Debug.Log("[SENT] Stop");
        Debug.Log("ComState switched to NUMBERINGDONE");
    }

    public void NormalMode()
    {
        if (ws == null) return;
        ws.Send(CMD_NORMAL_MODE);
        Debug.Log("[SENT] Normal_Mode");
    }

    public void SendGetNumber()
    {
        // The state is set before sending so that the long erg_status reply is recognised as
        // numbering.
        this.comState = ComState.GetNumbering;
        Debug.Log("ComState switched to GETNUMBERING");
        ws.Send(CMD_ERG_STATUS);
        Debug.Log("[SENT] Erg_Status"); // -> ReceiveNumbering
    }

    public void Renumber()
    {
        // Discovery and numbering start again on the next Update.
        this.comState = ComState.ReadyToDiscover;
        Debug.Log("ComState switched to READYTODISCOVER");
    }

    //// BEFORE RACE ////

    IEnumerator Discover()
    {
        this.comState = ComState.WaitingDiscover;
        Debug.Log("ComState switched to WAITINGDISCOVER");
        // Sends discover 1.5 seconds after Update starts this coroutine and records the send time
        // for the check in Update.
        yield return new WaitForSeconds(1.5f);
        ws.Send(CMD_DISCOVER);
        Debug.Log("[SENT] Discover"); // -> TestingDiscover

        this.discoverTime = Time.time;
    }

    IEnumerator NumberRowers()
    {
        this.comState = ComState.WaitingNumberAll;
        Debug.Log("ComState switched to WAITINGNUMBERALL");
        yield return new WaitForSeconds(1.1f);
        // Sends simulation on or off according to Simulate before number_all, with 1.1 seconds
        // before each send.
        ws.Send(Simulate ? CMD_ENABLE_SIM : CMD_DISABLE_SIM);
        Debug.Log("[SENT] Simulate");
        yield return new WaitForSeconds(1.1f);
        ws.Send(CMD_NUMBER_ALL);
        Debug.Log("[SENT] NumberAll");

        // NumberingNotice is looked up by name here; its first child is hidden and its second
        // child is shown.
        GameObject nN = GameObject.Find("NumberingNotice");
        nN.transform.GetChild(0).gameObject.SetActive(false);
        nN.transform.GetChild(1).gameObject.SetActive(true); // POPUP
    }

    IEnumerator LoadRace(int rowersAmount)
    {
        // Fresh arrays for each load, one slot per rower, so lane numbers above rowersAmount fall
        // outside them.
        rowerDistances = new int[rowersAmount];
        rowerResults = new float[rowersAmount];
        rowerSpm = new int[rowersAmount];
        rowerPace = new int[rowersAmount];
        for (int i = 0; i < rowersAmount; i++)
        {
            rowerDistances[i] = 0;
            rowerResults[i] = 0;
            rowerPace[i] = 0;
            rowerSpm[i] = 0;
        }

        // The text from GenerateString is inserted after the file_name member, inside the race
        // object.
        ws.Send("{\"remote_ergrace_action\":{\"action\":\"save_load\", \"config\":{\"race\":{\"file_name\":\"r.rac2\"," + raceGenerator.GenerateString() + "}}}");
        Debug.Log("[SENT] SaveLoad");
        yield return new WaitForSeconds(5.1f);
    }

    //// PREPARE ////

    IEnumerator Prepare()
    {
        // Serves both the warmup and the false start path; the one-second delay comes before the
        // send.
        yield return new WaitForSeconds(1f);
        this.comState = ComState.Prepare;
        Debug.Log("ComState switched to PREPARE");
        ws.Send(CMD_PREPARE);
        Debug.Log("[SENT] Prepare");
    }

    IEnumerator StartRace()
    {
        this.comState = ComState.Starting;
        Debug.Log("ComState switched to STARTING");
        yield return new WaitForSeconds(1f);
        ws.Send(CMD_START);
        Debug.Log("[SENT] Start");

    }

    //// SOCKET MESSAGE PARSING ////
    private void ParseSocketMessage(string msg)
    {
        Debug.Log(msg);

        // Two exact error replies, a failed participant download and an empty athlete list, set
        // ErrorDisconnected and skip the remaining checks.
        if (msg == "{\"remote_ergrace_state\":{\"state\":\"error\",\"detail\":{\"message\":\"Error Downloading Participants\",\"failed_on\":\"\"}}}")
        {
            this.comState = ComState.ErrorDisconnected;
            return;
        }
        if (msg == "{\"remote_ergrace_state\":{\"state\":\"athlete_status_sent\",\"detail\":{\"athlete_status\":[]}}}")
        {
            this.comState = ComState.ErrorDisconnected;
            return;
        }

        // The checks below are not exclusive, so a message that matches several of them ends in
        // the state of the last match.
        if (msg.Contains("false start"))
        {
            this.comState = ComState.ReceivedFalseStart;
            Debug.Log("ComState switched to RECEIVEDFALSESTART");
        }

        // Starting at index 2 skips the opening {" so the message's first key is compared.
        // race_data counts only while Racing, but race_results counts in any state.
        if (this.comState == ComState.Racing && msg.Substring(2, 9) == "race_data")
        {
            this.comState = ComState.ReceiveDataUpdate;
        }

        if (msg.Substring(2, 12) == "race_results")
        {
            this.comState = ComState.ReceiveDataResults;
        }

        // While the state is GetNumbering, any reply longer than 300 characters is taken as the
        // erg status.
        if (this.comState == ComState.GetNumbering && msg.Length > 300)
        {
            this.comState = ComState.ReceiveNumbering;
            Debug.Log("ComState switched to RECEIVENUMBERING");
        }

        // Exact replies for discover and for each race_status stage map to states; race running
        // sets Racing, which lets race_data through.
        if (msg == "{\"remote_ergrace_state\":{\"state\":\"discover_done\",\"detail\":\"ok\"}}")
        {
            this.comState = ComState.TestingDiscover;
            Debug.Log("ComState switched to TESTINGDISCOVER");
        }

        //WARM UP
        if (msg == "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":1,\"state_desc\":\"warmup\"}}")
        {
            this.comState = ComState.ReadyToPrepare;
            Debug.Log("ComState switched to READYTOPREPARE");
        }

        //READY
        if (msg == "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":3,\"state_desc\":\"ready\"}}")
        {
            this.comState = ComState.ReadyToStart;
            Debug.Log("ComState switched to READYTOSTART");
        }

        //SIT READY
        if (msg == "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":4,\"state_desc\":\"sit ready\"}}")
        {
            this.comState = ComState.StartReady;
            Debug.Log("ComState switched to STARTREADY");
        }

        //ATTENTION
        if (msg == "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":5,\"state_desc\":\"attention\"}}")
        {
            this.comState = ComState.StartSet;
            Debug.Log("ComState switched to STARTSET");
        }

        if (msg == "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":9,\"state_desc\":\"race running\"}}")
        {
            this.comState = ComState.Racing;
            Debug.Log("ComState switched to STARTGO");
        }

        if (msg == "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":11,\"state_desc\":\"race complete\"}}")
        {
            this.comState = ComState.RaceFinished;
            Debug.Log("ComState switched to RACEFINISHED");
        }
    }

}
