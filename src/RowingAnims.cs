/*
 * Freezes all rower animators shortly after start and lets Pause and Resume stop and restore their
 * speeds. Outside Temps mode it also stops each rower whose boat has passed the course distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RowingAnims : MonoBehaviour
{
    [SerializeField]
    private Animator[] rowers;

    /// <summary>
    /// Holds each animator's speed by index at pause. The array has a fixed 30 entries, so rowers
    /// must not hold more.
    /// </summary>
    private float[] prevSpeeds = new float[30];

    void Start()
    {
        StartCoroutine(PauseOnStart());
    }

    public void Pause()
    {
        for (int i = 0; i < rowers.Length; i++)
        {
            prevSpeeds[i] = rowers[i].speed;
            rowers[i].speed = 0;
        }
    }

    public void Resume()
    {
        for (int i = 0; i < rowers.Length; i++)
        {
            rowers[i].speed = prevSpeeds[i];
        }
    }

    private void Update()
    {
        if(CourseParameters.Instance.Mode == CourseMode.Temps)
            return;

        for (int i = 0; i < rowers.Length; i++)
        {
            // The boat's z is halved before the comparison, and the rower stops once that value is
            // within 0.5 of Distance.
            if(rowers[i].transform.parent.position.z / 2 > CourseParameters.Instance.Distance - 0.5f)
            {
                prevSpeeds[i] = rowers[i].speed;
                rowers[i].speed = 0;
            }
        }
    }

    IEnumerator PauseOnStart()
    {
        // Pause runs 0.1 seconds after Start rather than inside it, so the speeds it saves are the
        // ones the animators hold at that moment.
        yield return new WaitForSeconds(0.1f);
        Pause();
    }
}
