/*
 * On start, limits the file browser to CSV files, adds a quick link and opens a single-selection
 * load dialog; when the user confirms, it logs the first chosen path.
 */
using SimpleFileBrowser;
using System.Collections;
using UnityEngine;

public class FileExplorerTest : MonoBehaviour
{
    void Start()
    {
        FileBrowser.SetFilters(false, new FileBrowser.Filter("CSV Data", ".csv"));
        FileBrowser.SetDefaultFilter(".csv");
        FileBrowser.AddQuickLink("Users", @"C:\Users", null);
        StartCoroutine(ShowLoadDialogCoroutine());
    }

    IEnumerator ShowLoadDialogCoroutine()
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.FilesAndFolders, false, null, "Load File", "Load", "Select");

        if (FileBrowser.Success)
        {
            Debug.Log(FileBrowser.Result[0]);
        }
    }
}
