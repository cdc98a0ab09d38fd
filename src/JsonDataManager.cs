using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
///
/// Gestion des données à exporter au format Json
/// 
/// </summary>
public class JsonDataManager : MonoBehaviour
{
    public static JsonDataManager instance;

    private UnityEvent uploadFinishedEvent;
    private UnityEvent uploadFailedEvent;

    [SerializeField]
    private GameObject sendScreen;
    [SerializeField]
    private GameObject loadingScreen;
    [SerializeField]
    private GameObject succesScreen;
    [SerializeField]
    private GameObject failScreen;

    private Coroutine uploadCoroutine;

    private void Start()
    {
        // Garantie le singleton du gestionnaire d'exports json
        if (instance != null)
        {
            if (uploadFinishedEvent != null)
            {
                uploadFinishedEvent.RemoveListener(UploadSucces);
            }

            if (uploadFailedEvent != null)
            {
                uploadFailedEvent.RemoveListener(UploadFail);
            }
            // A second instance removes itself so the first one, kept across scenes, stays the
            // only one. Its own events are never created before this point, so both checks are
            // false here.
            Destroy(gameObject);
            return;
        }
        // Listeners are wired only on the surviving instance; SendAllJsons passes these events to
        // the upload coroutines.
        instance = this;
        DontDestroyOnLoad(this);

        uploadFinishedEvent = new UnityEvent();
        uploadFinishedEvent.AddListener(UploadSucces);

        uploadFailedEvent = new UnityEvent();
        uploadFailedEvent.AddListener(UploadFail);
    }

    public void AddSaveData(List<PlayerSaveDataRace> saveDatas)
    {
        // nom du fichier Json
        string savePath;
        // Picks the first free name saved0.json, saved1.json, and so on, so earlier unsent results
        // are never overwritten. With saved0 and saved1 present, this writes saved2.json.
        int i = 0;
        while (File.Exists(savePath = Path.Combine(Application.persistentDataPath, "saved" + i + ".json")))
        {
            i++;
        }

        // Only the race list is filled; the chrono list stays empty in the output.
        JsonSaveData jsonSave = new JsonSaveData(saveDatas);
        File.WriteAllText(savePath, JsonUtility.ToJson(jsonSave));
        Debug.LogError(savePath);
    }

    public void AddSaveData(List<PlayerSaveDataChrono> saveDatas)
    {
        // nom du fichier Json
        string savePath;
        int i = 0;
        while (File.Exists(savePath = Path.Combine(Application.persistentDataPath, "saved" + i + ".json")))
        {
            i++;
        }

        // Same naming scheme as the race overload, so both kinds share one numbering sequence and
        // one upload folder.
        JsonSaveData jsonSave = new JsonSaveData(saveDatas);
        File.WriteAllText(savePath, JsonUtility.ToJson(jsonSave));
        Debug.LogError(savePath);

    }

    /// <summary>
    /// Vérifie la validité de l'URL avant de lancer l'upload
    /// </summary>
    public void SendAllJsons(string url)
    {
        // The send screen opens before the URL check, so an empty URL shows it with the failure
        // screen.
        sendScreen.SetActive(true);

        if (url == "")
        {
            Debug.LogError("Aucune URL entrée");
            UploadFail();
            return;
        }

        // Uploads run one file after another; each file success or failure fires the matching
        // event.
        StartCoroutine(UploadAllJsons(url, uploadFinishedEvent, uploadFailedEvent));
    }

    public void UploadSucces(){
        loadingScreen.SetActive(false);
        // Once a file has failed, the send stays a failure.
        succesScreen.SetActive(!failScreen.activeSelf);
    }

    public void UploadFail(){
        loadingScreen.SetActive(false);
        succesScreen.SetActive(false);
        failScreen.SetActive(true);
    }

    /// <summary>
    /// Quitte la fenêtre de gestion des uploads et réinitialise les écrans de chargement ou de status de fin
    /// </summary>
    public void QuitSendScreen(){
        loadingScreen.SetActive(true);
        succesScreen.SetActive(false);
        failScreen.SetActive(false);
        sendScreen.SetActive(false);
    }

    /// <summary>
    /// Envoie tous les exports pas encore envoyés.
    /// </summary>
    private IEnumerator UploadAllJsons(string url, UnityEvent uploadFinished, UnityEvent uploadFailed)
    {
        // Resets the result screens so a second send does not show the previous outcome.
        failScreen.SetActive(false);
        succesScreen.SetActive(false);
        loadingScreen.SetActive(true);

        // Recupère tous les fichiers .json du dossier de données
        string[] jsonFiles = Directory.GetFiles(Application.persistentDataPath, "*.json");

        // With no files, nothing is sent and the failure screen shows.
        if (jsonFiles.Length == 0)
        {
            Debug.LogError("Aucun fichier JSON à envoyer");
            uploadFailed?.Invoke();
            yield break;
        }

        foreach (string jsonPath in jsonFiles)
        {
            yield return StartCoroutine(UploadJson(jsonPath, url, uploadFinished, uploadFailed));
        }
    }

    /// <summary>
    /// Envoie un fichier Json et supprime les fichiers envoyés
    /// </summary>
    /// <param name="jsonPath">Chemin du fichier à envoyer</param>
    /// <param name="url">L'URL de destination</param>
    private IEnumerator UploadJson(string jsonPath, string url, UnityEvent uploadFinished, UnityEvent uploadFailed)
    {
        byte[] fileData = File.ReadAllBytes(jsonPath);

        WWWForm form = new WWWForm();
        // Every file is posted under the same form field and file name; the server tells them
        // apart only by content.
        form.AddBinaryData("jsonFile", fileData, "saved.json", "application/json");

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            // laisse 20s de temps pour lancer la requête
            www.timeout = 20;

            yield return www.SendWebRequest();

            // Requête échouée
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Erreur : " + www.error);

                // A failed file is kept on disk and sent again on the next call; the loop still
                // moves on to the next file.
                uploadFailed?.Invoke();
                yield return null;
            }
            else
            {
                // Fires once per file; the success screen shows only while no file has failed.
                uploadFinished?.Invoke();
                Debug.Log("Fichier JSON envoyé avec succès : " + jsonPath);
                Debug.Log("Réponse du serveur : " + www.downloadHandler.text);
                // Deleting only after a successful response keeps unsent results for the next try.
                File.Delete(jsonPath);
            }
        }
    }

}
