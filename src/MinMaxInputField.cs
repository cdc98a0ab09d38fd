/*
 * Keeps an integer input field within serialized bounds: CheckValue rewrites the text to max or
 * min when the typed value goes past them, and leaves empty text alone.
 */
using UnityEngine;
using TMPro;

public class MinMaxInputField : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField thisInputField;
    [SerializeField]
    private int min;
    [SerializeField]
    private int max;

    public void CheckValue(string s)
    {
        if (s != "" && int.Parse(s) > max)
        {
            thisInputField.text = max.ToString();
        }
        if (s != "" && int.Parse(s) < min)
        {
            thisInputField.text = min.ToString();
        }
    }
}
