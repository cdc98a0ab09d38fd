/*
 * Shows the start sequence of a race and raises OnRaceStart once the race begins. With rowers,
 * Update polls the websocket client's ComState every frame and shows each stage's text once,
 * guarded by one done flag per stage. A false start clears the stage flags so the whole sequence
 * can play again. In no-rower mode a coroutine plays the same three stages on a fixed one-second
 * timer instead. Other scripts reach this through the static Instance and read Started.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class CountdownStart : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is only valid for callers that run after this object's Awake.
    /// </summary>
    public static CountdownStart Instance;
    
    
    public UnityEvent OnRaceStart = new UnityEvent();

    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TextMeshProUGUI subtext;

    private WS_Client websocket;

    private bool readyDone = false;
    private bool setDone = false;
    private bool goDone = false;
    private bool falseStartDone = false;

    private bool hasStarted = false;
    public bool Started => hasStarted;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Looked up by the scene object's name; Update uses it on every frame except in no-rower
        // mode.
        websocket = GameObject.Find("WebsocketCom").GetComponent<WS_Client>();
        
        if (CourseParameters.Instance.NoRowerMode)
            StartCoroutine(NoRowersCountdown());
    }

    void Update()
    {
        if(CourseParameters.Instance.NoRowerMode) return;
        
        if (!falseStartDone && websocket.ComState == ComState.FalseStart)
        {
            // Kills any running fade so the red message stays visible. Resetting the other flags
            // lets Prêts, Attention and Partez show again when the sequence restarts.
            text.DOKill();
            text.text = "Faux Départ !";
            subtext.gameObject.SetActive(true);
            subtext.text = "Attendez que les ergomètres rechargent la course.";
            text.color = Color.red;
            subtext.color = Color.red;
            falseStartDone = true;
            goDone = false;
            readyDone = false;
            setDone = false;
        }
        
        if (!readyDone && websocket.ComState == ComState.StartReady)
        {
            text.text = "Prêts";
            subtext.gameObject.SetActive(false);
            text.color = Color.white;
            text.DOColor(Color.clear, 1.9f);
            readyDone = true;
            // Clearing this lets a second false start be shown after the restart.
            falseStartDone = false;
        }

        if (!setDone && websocket.ComState == ComState.StartSet)
        {
            text.text = "Attention";
            text.color = Color.white;
            text.DOColor(Color.clear, 1.9f);
            setDone = true;
        }

        if (!goDone && websocket.ComState == ComState.Racing)
        {
            text.text = "Partez !";
            text.color = Color.white;
            text.DOColor(Color.clear, 3.5f);
            hasStarted = true;
            OnRaceStart.Invoke();
            goDone = true;
        }
    }

    IEnumerator NoRowersCountdown()
    {
        yield return new WaitForSeconds(1f);
        
        text.text = "Prets";
        text.color = Color.red;
        text.DOColor(Color.clear, 0.9f);
        yield return new WaitForSeconds(1f);
        text.text = "Attention";
        text.color = Color.yellow;
        text.DOColor(Color.clear, 0.9f);
        yield return new WaitForSeconds(1f);
        text.text = "Partez !";
        text.color = Color.green;
        text.DOColor(Color.clear, 1.5f);
        hasStarted = true;
        OnRaceStart.Invoke();
    }
}
