/*
 * Loads scenes by name, either at once or after a delay through a coroutine. ReloadMenu stops the
 * websocket client unless no-rower mode is on, destroys the teams manager, then loads Menu after
 * 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class ReloadScene : MonoBehaviour
{

    public void Reload(String scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void ReloadMenu()
    {
        // The client is looked up by the object name "WebsocketCom" on every call, so that object
        // must be in the scene.
        WS_Client webSocket = GameObject.Find("WebsocketCom").GetComponent<WS_Client>();
        if (!CourseParameters.Instance.NoRowerMode)
        {
            webSocket.Stop();
        }
        TeamsManager.Instance.Destroy();
        StartCoroutine(LoadDelayed("Menu", 1.5f));
    }

    public void ReloadWithFadeScreen(string scene, float duration)
    {
        StartCoroutine(LoadDelayed(scene, duration));
    }

    private IEnumerator LoadDelayed(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        Reload(scene);
    }
}
