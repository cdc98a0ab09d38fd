/*
 * List entry that shows its name in its first child's text; when selected, it puts that name into
 * the menu's input.
 */
using TMPro;
using UnityEngine;

public class SaveLoadItem : MonoBehaviour
{
	public SaveLoadMenu menu;
	private string tabName;
	public string TabName {
		get
		{
			return tabName;
		}
		set
		{
			tabName = value;
			transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = value;
		}
	}

	public void Select()
	{
		menu.SelectItem(tabName);
	}
}
