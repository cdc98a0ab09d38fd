using UnityEngine;

/// <summary>
/// 
/// Lié au bouton d'upload dans le menu d'accueil.
/// </summary>
public class UploadButton : MonoBehaviour {

	// Au click sur le bouton Envoi des données
	public void Upload(){
        // The config file is read from the working directory, and only its first line is used as
        // the URL.
        string configPath= System.IO.Path.Combine(System.Environment.CurrentDirectory, "config/serverUrl.txt");
        System.IO.StreamReader sr = System.IO.File.OpenText(configPath);
        string serverUrl = sr.ReadLine();
        sr.Close();
        JsonDataManager.instance.SendAllJsons(serverUrl);
    }
}
