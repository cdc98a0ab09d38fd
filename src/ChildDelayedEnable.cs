/*
 * Each time this object is enabled, a coroutine waits the serialized delay in scaled seconds and
 * then activates the assigned child object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChildDelayedEnable : MonoBehaviour
{
    [SerializeField]
    private GameObject child;
    [SerializeField]
    private float delay;

    private void OnEnable()
    {
        StartCoroutine(DelayedEnable(delay));
    }

    private IEnumerator DelayedEnable(float delay){
        yield return new WaitForSeconds(delay);
        child.SetActive(true);
    }
}
