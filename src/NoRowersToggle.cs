/*
 * Switches a no-rower mode. Turning it on saves the current rower count and passes 10 to Number,
 * and turning it off restores the saved count. Either way, the new state is reported to
 * CourseParameters.
 */
using DorriTraScripts;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class NoRowersToggle : MonoBehaviour
{
    [SerializeField] RowersAmountHandler rowersAmountHandler;
    Toggle toggle;
    int rowersConnected;
    void Start()
    {
        toggle = GetComponent<Toggle>();
    }

    public void OnValueChanged()
    {
        if (toggle.isOn)
        {
            // Overwritten each time the toggle turns on. If it is turned off before ever being on,
            // 0 is restored.
            rowersConnected = rowersAmountHandler.RowersConnected;
            rowersAmountHandler.Number(10);
        }
        else
        {
            rowersAmountHandler.Number(rowersConnected);
        }

        CourseParameters.Instance.SetNoRowerMode(toggle.isOn);
    }
}
