/*
 * Keeps one persistent object holding the selected club name. A later copy destroys itself in
 * Start, and SetClub stores the name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClubManager : MonoBehaviour
{
    public static ClubManager Instance;
    public string Club = "";

    // Start is called before the first frame update
    void Start()
    {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetClub(string ClubName)
    {
        Club = ClubName;
        Debug.Log("Club is " + Club);
    }
}
