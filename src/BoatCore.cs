using UnityEngine;

/// <summary>
/// Moves a boat with its ergometer: the scene counts two units a metre.
/// </summary>
public class BoatCore : MonoBehaviour
{
    public PlayerResults playerResults;
    public int rowerMachineID;
    public bool isAI;

    private bool running;

    public float ZPos => transform.position.z;

    private void Awake()
    {
        // Only the boats of the race's rowers stay in the race.
        if (rowerMachineID >= CourseParameters.Instance.RowersAmount)
            gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!running || CourseParameters.Instance.NoRowerMode) return;
        transform.position = new Vector3(transform.position.x, transform.position.y, 2 * WS_Client.Instance.rowerDistances[rowerMachineID]);
    }

    public void ToggleRunning(bool value)
    {
        running = value;
    }
}
