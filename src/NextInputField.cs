/*
 * Cycles keyboard focus through a row of Selectables with one key, or backwards while an alternate
 * key is held. It reacts only when the last mouse click landed within 25 units vertically of this
 * object's y position.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextInputField : MonoBehaviour
{
  [SerializeField]
  private Selectable[] selectables;
  [SerializeField]
  private KeyCode inputKey;
  [SerializeField]
  private KeyCode altInputKey;

  /// <summary>
  /// -1 means nothing is selected yet, so the first forward press selects index 0.
  /// </summary>
  private int currentSelected = -1;
  private bool thisLineFocused;

  private void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {
      float mousePos = Input.mousePosition.y;
      if (mousePos > transform.position.y - 25 && mousePos < transform.position.y + 25)
      {
        thisLineFocused = true;
      }
      else
      {
        thisLineFocused = false;
      }
    }
    if (!thisLineFocused) return;

    if (!Input.GetKey(altInputKey) && Input.GetKeyDown(inputKey))
    {
      // Forward wraps by modulo: with 3 selectables, index 2 moves to 0.
      currentSelected = ++currentSelected % (selectables.Length);
      selectables[currentSelected].Select();
    }
    if (Input.GetKey(altInputKey) && Input.GetKeyDown(inputKey))
    {
      // Going backward with no selection starts at the first item; from index 0 it wraps to the
      // last.
      if (currentSelected == -1)
      {
        selectables[0].Select();
        currentSelected = 0;
        return;
      }
      currentSelected--;
      if (currentSelected == -1)
      {
        currentSelected = selectables.Length - 1;
      }
      selectables[currentSelected].Select();
    }


  }

  /// <summary>
  /// Sets the index the next key press moves from; -1 makes the next forward press start at the
  /// first item.
  /// </summary>
  public void SetCurrentSelected(int value)
  {
    currentSelected = value;
  }

}
