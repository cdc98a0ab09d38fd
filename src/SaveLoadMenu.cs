/*
 * Save and load panel for CSV files kept in the persistent data folder. Open picks save or load
 * mode, which sets the labels and decides what Action and ImportExport do, and then rebuilds the
 * file list. List items and the name input share one name without extension, and GetSelectedPath
 * turns it back into a full .csv path. Saving and loading are handed to the data manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;

public class SaveLoadMenu : MonoBehaviour
{
	public DataManager dataManager;

	public TextMeshProUGUI menuLabel, actionButtonLabel, importExportButtonLabel;
	public TMP_InputField nameInput;

	public RectTransform listContent;
	public SaveLoadItem itemPrefab;

	private bool saveMode;

	public void Open(bool saveMode)
	{
		this.saveMode = saveMode;
		if (saveMode)
		{
			menuLabel.text = "Sauvegarder";
			actionButtonLabel.text = "Sauvegarder";
			importExportButtonLabel.text = "Exporter";
		}
		else
		{
			menuLabel.text = "Charger";
			actionButtonLabel.text = "Charger";
			importExportButtonLabel.text = "Importer";
		}
		// The list is rebuilt on every opening, so files saved, imported or deleted since the last
		// opening appear.
		FillList();
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	private string GetSelectedPath()
	{
		string mapName = nameInput.text;
		// An empty name gives null, which makes Action and Delete return without doing anything.
		if (mapName.Length == 0)
		{
			return null;
		}
		return Path.Combine(Application.persistentDataPath, mapName + ".csv");
	}

	public void Action()
	{
		string path = GetSelectedPath();
		if (path == null){
            return;
        }
		if (saveMode){
			Save(path);
		} else {
		    Load(path);
        }
		// The menu closes even when Load found no file and only logged an error.
		Close();
	}

	public void ImportExport()
	{
		if (saveMode){
			Export();
		}
		else{
			Import();
		}
	}

	public void Delete()
	{
		string path = GetSelectedPath();
		if (path == null){
            return;
        }
		if (File.Exists(path)){
			File.Delete(path);
		}
		// Clearing the input means a second Delete press does nothing until another name is
		// chosen.
		nameInput.text = "";
		FillList();
	}

	public void SelectItem(string name)
	{
		nameInput.text = name;
	}

	private void FillList()
	{
		for (int i = 0; i < listContent.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays the same through
			// this loop and every old entry is reached.
			Destroy(listContent.GetChild(i).gameObject);
		}
		string[] paths = Directory.GetFiles(Application.persistentDataPath, "*.csv");
		// Sorting lists the entries by name; an empty folder leaves the list empty.
		System.Array.Sort(paths);
		for (int i = 0; i < paths.Length; i++)
		{
			SaveLoadItem item = Instantiate(itemPrefab);
			item.menu = this;
			item.TabName = Path.GetFileNameWithoutExtension(paths[i]);
			// Passing false makes the item keep its local layout values under the new parent
			// instead of keeping its world position.
			item.transform.SetParent(listContent, false);
		}
	}

	public void Save(string path)
	{
		Debug.Log("Saved at " + path);
		dataManager.Save(path, true);
	}

	public void Load(string path)
	{
		if (!File.Exists(path)){
			Debug.LogError("File does not exist " + path);
			return;
		}
		dataManager.Load(path);
	}

	public void Import()
	{
		FileBrowser.SetFilters( false, new FileBrowser.Filter( "CSV Data", ".csv" ) );
		FileBrowser.SetDefaultFilter( ".csv" );
		FileBrowser.AddQuickLink( "Users", "C:\\Users", null );
		StartCoroutine( ShowLoadDialogCoroutine() );
	}

	public void Export()
	{
		FileBrowser.SetFilters( false, new FileBrowser.Filter( "CSV Data", ".csv" ) );
		FileBrowser.SetDefaultFilter( ".csv" );
		FileBrowser.AddQuickLink( "Users", "C:\\Users", null );
		StartCoroutine( ShowSaveDialogCoroutine() );
	}

	private IEnumerator ShowLoadDialogCoroutine()
		{
			yield return FileBrowser.WaitForLoadDialog( FileBrowser.PickMode.Files, false, null, null, "Importer", "Importer" );

			if( FileBrowser.Success )
			{
				// The copy keeps the picked file's name inside the persistent data folder and is
				// renamed below while a file of that name already exists.
				string importedFilePath = Path.Combine(Application.persistentDataPath,  FileBrowserHelpers.GetFilename(FileBrowser.Result[0]));
				int i = 1;
				while (File.Exists(importedFilePath)){
					// The first clash adds "-1" after cutting ".csv" (4 chars). Later clashes cut
					// "-N.csv" (6 chars), which only works for one-digit N. For example, a.csv
					// becomes a-1.csv, then a-2.csv.
					if (i == 1){
						importedFilePath = importedFilePath.Substring(0, importedFilePath.Length - 4) + "-" + 1 + ".csv";
					} else {
						importedFilePath = importedFilePath.Substring(0, importedFilePath.Length - 6) + "-" + i + ".csv";
					}
					i++;
				}
				FileBrowserHelpers.CopyFile( FileBrowser.Result[0] , importedFilePath );
				Load(importedFilePath);
				Debug.Log( "Imported from " + FileBrowser.Result[0]);
				Close();
            }
		}

	private IEnumerator ShowSaveDialogCoroutine()
        {
            // The dialog proposes the typed name. The picked path may lie outside the data folder,
            // and Save writes to it directly.
            yield return FileBrowser.WaitForSaveDialog( FileBrowser.PickMode.Files, false, null, nameInput.text, "Exporter", "Exporter");

            if( FileBrowser.Success )
			{
                string path = FileBrowser.Result[0];
				Save(path);
				Debug.Log( "Exported into " + path);
				Close();
			}
        }

}
