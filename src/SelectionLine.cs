/*
 * A row of text options with one highlighted: Select moves the marker just below the chosen
 * option, colors its label white and the others a fixed dark green, and passes the label text to
 * CourseParameters.SetParameter. On start, the serialized initial selection is sent the same way.
 */
using UnityEngine;
using TMPro;

public class SelectionLine : MonoBehaviour
{
  public string OptionSelected {
    get { return selected; }
  }

  [SerializeField]
  private TextMeshProUGUI[] options;
  [SerializeField]
  private Transform selection;
  [SerializeField]
  private string selected;

  private void Start()
  {
    CourseParameters.Instance.SetParameter(selected);
  }

  public void Select(Transform tr)
  {
    ResetTextColors();
    // The marker sits 8 units below the chosen option.
    selection.position = tr.position + Vector3.down * 8;
    TextMeshProUGUI thisText = tr.GetComponentInChildren<TextMeshProUGUI>();
    thisText.color = Color.white;
    // The label's displayed text itself becomes the selected value.
    selected = thisText.text;
    CourseParameters.Instance.SetParameter(selected);

  }

  private void ResetTextColors()
  {

    foreach (TextMeshProUGUI t in options)
    {
      t.color = new Color(32f / 255f, 75f / 255f, 68f / 255f);
    }
  }
}
