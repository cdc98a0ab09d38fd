/*
 * An on-screen debug log reached through the static Instance. Log scrolls a fixed set of text
 * lines with the newest at the top, while LogPersistent overwrites one separate line that
 * scrolling leaves alone. Pressing H moves the panels off screen and back, and ShowCopiedMessage
 * fades a separate label.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class DebugInGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one used, and it is in place before
    /// other scripts' Start methods run.
    /// </summary>
    public static DebugInGame Instance;

    [SerializeField] private Transform linesContainer;
    [SerializeField] private Transform toggleMessageContainer;

    [SerializeField] private TextMeshProUGUI copiedToClipBoardMessage;
    /// <summary>
    /// True while the containers are shifted out of view. It must match their real positions,
    /// because ToggleHide moves them by a fixed offset from wherever they currently are.
    /// </summary>
    bool hidden;

    [SerializeField] private TextMeshProUGUI[] lines;
    [SerializeField] private TextMeshProUGUI persistentLine;
    public enum Priority
    {
        None,
        Warning,
        Error,
    }
    [SerializeField] private bool show=true;


    private void Awake()
    {
        Instance = this;
        Clear();
    }

    void Start()
    {
        // Starting hidden shifts the containers as ToggleHide does, instead of deactivating them,
        // so the next toggle restores them.
        if (!show)
        {
            linesContainer.position += 1000 * Vector3.down;
            toggleMessageContainer.position += 1000 * Vector3.up;
            hidden = true;
        }
    }

    private void OnDestroy()
    {
        Clear();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ToggleHide();
        }
    }

    /// <summary>
    /// Moves the panels rather than deactivating them, 1000 units in opposite directions, so
    /// toggling twice returns both to where they started.
    /// </summary>
    void ToggleHide()
    {
        if (hidden)
        {
            linesContainer.position += 1000 * Vector3.up;
            toggleMessageContainer.position += 1000 * Vector3.down;
        }
        else
        {
            linesContainer.position += 1000 * Vector3.down;
            toggleMessageContainer.position += 1000 * Vector3.up;
        }

        hidden = !hidden;
    }

    public void Log(string message, Priority priority = Priority.None)
    {
        // Copies from the bottom up so that each line reads its predecessor before that one is
        // overwritten, and the last line's text is dropped. With three lines showing A, B, C, the
        // result is new, A, B.
        for (int i = lines.Length - 1; i > 0; i--)
        {
            lines[i].text = lines[i - 1].text;
            lines[i].color = lines[i - 1].color;
        }
        // The time fields are not zero-padded, so 9:05:03 prints as 9:5:3.
        lines[0].text = "(" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ") " + message;
        lines[0].color = priority switch
        {
            Priority.Error => Color.red,
            Priority.Warning => Color.yellow,
            _ => Color.white,
        };
    }

    public void LogPersistent(string message, Priority priority = Priority.None)
    {
        persistentLine.text = "(" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ") " + message;
        persistentLine.color = priority switch
        {
            Priority.Error => Color.red,
            Priority.Warning => Color.yellow,
            _ => Color.white,
        };
    }

    /// <summary>
    /// Resets only the scrolling lines; persistentLine keeps its text.
    /// </summary>
    public void Clear()
    {
        foreach (TextMeshProUGUI line in lines)
        {
            line.text = "";
            line.color = Color.white;
        }
    }

    public void ShowCopiedMessage()
    {            
        // Kills only this message's fade, so a repeated call restarts it from opaque white.
        copiedToClipBoardMessage.DOKill();
        copiedToClipBoardMessage.color = Color.white;
        // Fades the label to fully transparent over 2.5 seconds.
        copiedToClipBoardMessage.DOColor(Color.clear, 2.5f);
    }
}
