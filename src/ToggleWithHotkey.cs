/*
 * Flips a target object's own active flag when the configured key is pressed or the button method
 * is called. Whether a parent is inactive is not considered.
 */
using UnityEngine;

public class ToggleWithHotkey : MonoBehaviour
{
    [SerializeField] GameObject go;
    [SerializeField] KeyCode key;
    
    void Update()
    {
        if (Input.GetKeyDown(key))
        {
            go.SetActive(!go.activeSelf);
        }
    }

    public void OnButtonDown()
    {
        go.SetActive(!go.activeSelf);
    }
}
