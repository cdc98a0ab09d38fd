/*
 * Puts the assigned label's current text on the system clipboard, then has the in-game debug
 * display show its copied notice.
 */
using DorriTraScripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Clipboard : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI text;

    public void CopyToClipboard()
    {
        GUIUtility.systemCopyBuffer = text.text;
        DebugInGame.Instance.ShowCopiedMessage();
    }

}
