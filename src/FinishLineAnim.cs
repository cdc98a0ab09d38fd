/*
 * Collects the particle systems on this object and its children at start, and Play starts all of
 * them together.
 */
using UnityEngine;

public class FinishLineAnim : MonoBehaviour
{
    private ParticleSystem[] ps;

    void Start()
    {
       ps = GetComponentsInChildren<ParticleSystem>();
    }

    public void Play()
    {
        foreach (ParticleSystem p in ps)
        {
            p.Play();
        }
    }
}
