/*
 * Copies a temporary results file, picked by context, to a CSV path the user chooses in a save
 * dialog. Export and ExportRameEn5eme set the same browser filter and quick link. They differ only
 * in the flag they pass to the coroutine. The coroutine waits for the dialog and does nothing if
 * it is cancelled.
 */
using System.Collections;
using UnityEngine;
using SimpleFileBrowser;
using System.IO;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class QuickExport : MonoBehaviour {

    public void Export()
    {
        FileBrowser.SetFilters( false, new FileBrowser.Filter( "CSV Data", ".csv" ) );
        FileBrowser.SetDefaultFilter( ".csv" );
        FileBrowser.AddQuickLink( "Users", "C:\\Users", null );
        StartCoroutine( ShowSaveDialogCoroutine() );
    }

    public void ExportRameEn5eme()
    {
        FileBrowser.SetFilters( false, new FileBrowser.Filter( "CSV Data", ".csv" ) );
        FileBrowser.SetDefaultFilter( ".csv" );
        FileBrowser.AddQuickLink( "Users", "C:\\Users", null );
        StartCoroutine( ShowSaveDialogCoroutine(true) );
    }

    private IEnumerator ShowSaveDialogCoroutine( bool rameEn5eme = false )
        {
            yield return FileBrowser.WaitForSaveDialog( FileBrowser.PickMode.Files, false, null, "data", "Exporter", "Exporter" );

            if( FileBrowser.Success )
            {
                List<string> lines = new List<string>();
                StreamReader sr;
                // The flag takes priority over scene and mode, so a flagged export always reads
                // tmp5eme.tmp. Otherwise GameScene outside Libre mode reads tmpPart.tmp, and every
                // other case reads tmp.tmp.
                if (rameEn5eme){
                    sr = File.OpenText(Path.Combine(Application.persistentDataPath,  "tmp5eme.tmp"));
                }else if (SceneManager.GetActiveScene().name == "GameScene" && CourseParameters.Instance.Mode != CourseMode.Libre){
                    sr = File.OpenText(Path.Combine(Application.persistentDataPath,  "tmpPart.tmp"));
                } else {
                    sr = File.OpenText(Path.Combine(Application.persistentDataPath,  "tmp.tmp"));
                }
                while(sr.Peek() >= 0){
                    lines.Add(sr.ReadLine());
                }
                sr.Close();

                // CreateText replaces any existing file at the chosen path. WriteLine ends every
                // copied line, the last one included, with the platform newline.
                StreamWriter sw = File.CreateText(FileBrowser.Result[0]);
                foreach (string line in lines){
                    sw.WriteLine(line);
                }
                sw.Close();
                Debug.Log( "Exported into " + FileBrowser.Result[0]);
            }
        }
}
