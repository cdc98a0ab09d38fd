/*
 * Raises OnKeyDownEsc once on each frame where Escape is first pressed, for listeners wired in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyboardInputs : MonoBehaviour
{
    public UnityEvent OnKeyDownEsc = new UnityEvent();

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnKeyDownEsc.Invoke(); 
        }

    }

}
