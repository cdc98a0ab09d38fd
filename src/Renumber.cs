/*
 * Shows a numbering notice and asks the shared websocket client to renumber the rowers; nothing
 * here hides the notice again.
 */
using UnityEngine;

public class Renumber : MonoBehaviour
{

    [SerializeField] GameObject numberingNotice;
    public void RenumberRowers()
    {
        numberingNotice.SetActive(true);
        WS_Client.Instance.Renumber();
    }
}
