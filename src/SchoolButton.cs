/*
 * One entry in the school list: it shows a school name in title case and, when clicked, becomes
 * the one selected button in SchoolSelector, recoloring itself and passing its name on.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Globalization;

public class SchoolButton : MonoBehaviour
{
    [SerializeField]
    private TMP_Text schoolNameText;
    [SerializeField]
    private Color selectedColor;

    public void SetSchoolName(string schoolName)
    {
        // Lowering first lets ToTitleCase recase all-capital words, e.g. "LYCEE JEAN" becomes
        // "Lycee Jean"; casing follows the current culture.
        var UpperFirst = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(schoolName.ToLower());
        schoolNameText.text = UpperFirst;
    }

    public void SelectSchool()
    {
        // The previously selected button turns white again, so only one button at a time shows
        // selectedColor.
        if(SchoolSelector.Instance.buttonSelected != null)
        {
            SchoolSelector.Instance.buttonSelected.GetComponent<Image>().color = Color.white;
        }
        SchoolSelector.Instance.buttonSelected = this;
        GetComponent<Image>().color = selectedColor;
        SchoolSelector.Instance.SetSchoolName(schoolNameText.text);
    }

    public void UnSelect()
    {
        // Clears the selector's reference whether or not this button was the selected one.
        SchoolSelector.Instance.buttonSelected = null;
        GetComponent<Image>().color = Color.white;
    }
}
