/*
 * Plays a short fade-in and scale-up on the finish text when enabled. After timeBeforeEndScreen
 * seconds it shows the end screen and disables its own object.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Finished : MonoBehaviour
{
    [SerializeField] private GameObject endScreen;
    [SerializeField] private TextMeshProUGUI text;
    
    [SerializeField] private float timeBeforeEndScreen = 3;

    private void OnEnable()
    {
        text.DOColor(Color.white, 0.5f);
        text.transform.DOScale(1.5f * Vector3.one, 0.3f);
        StartCoroutine(LaunchEndScreen());
    }

    IEnumerator LaunchEndScreen()
    {
        yield return new WaitForSeconds(timeBeforeEndScreen);
        endScreen.SetActive(true);
        // Disabling the object stops this coroutine here, so the later waits never run.
        gameObject.SetActive(false);
        yield return new WaitForSeconds(2);
        yield return null;
    }
}
