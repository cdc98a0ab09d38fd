/*
 * Quits either at once or after a timed shutdown of the websocket client found on the object named
 * "WebsocketCom".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Quiter : MonoBehaviour
{

    WS_Client ws;

    private void Start()
    {
        ws = GameObject.Find("WebsocketCom")?.GetComponent<WS_Client>();
    }

    public void Quit()
    {
        StartCoroutine(QuitCoroutine());
    }

    public void HardQuit()
    {
        Application.Quit(0);
    }

    IEnumerator QuitCoroutine()
    {
        ws.Stop();
        yield return new WaitForSeconds(1.1f);
        ws.NormalMode();
        yield return new WaitForSeconds(1.1f);
        ws.CloseWebSocket();
        Application.Quit(0);
    }
}
