using UnityEngine;
using TMPro;

/// <summary>
/// Shows a marker with distance, name and rank while its boat is outside the camera view.
/// </summary>
public class OffScreenBoat : MonoBehaviour
{
    [SerializeField]
    private Transform thisBoat;
    [SerializeField]
    private MeshRenderer boatRenderer;
    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private TextMeshPro distanceText;
    [SerializeField]
    private TextMeshPro nameRankText;
    [SerializeField]
    private TextMeshPro nameRankReference;

    private bool showUI;
    private float positionZ;

    void Start()
    {
        // Child 0 is the marker. It stays hidden until the boat leaves the view.
        transform.GetChild(0).gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        ComputeDistanceOffScreen();
        PositionUI();
        ToggleUIDisplay();
        // Copies text and colour every frame, so the marker follows rank changes.
        nameRankText.text = nameRankReference.text;
        nameRankText.color = nameRankReference.color;
    }

    private void ComputeDistanceOffScreen()
    {
        //in real meters, divide by coefficiant of boats distances
        int distance = (int)(Mathf.Abs(this.thisBoat.position.z - mainCamera.transform.position.z) / 2f);
        // For example, 30 units apart gives "15 m". The cast truncates rather than rounds.
        distanceText.text = distance.ToString() + " m";
    }

    private void PositionUI()
    {
        Vector3 top;
        Vector3 bottom;
        Vector3 a, bo;
        bo = new Vector3();
        a = new Vector3();

        //get top and bottom corners of the camera's field of view at the boat's y location
        CameraEx.GetFrustumSlice(mainCamera, thisBoat.position.y, out top, out bo, out bottom, out a);

        //get the boat's position
        Vector3 pos;
        // The marker keeps the boat's x and y and only takes a new depth.
        pos = thisBoat.position;
        
        //find the distance along the camera's field of view for the corresponding side of the trapezoid
        float t;
        // InverseLerp clamps to 0..1, so a boat beyond either side gets that side's depth.
        t = Mathf.InverseLerp(bottom.x, top.x, pos.x);

        //compute the depth along the camera
        float d;
        d = Mathf.Lerp(bottom.z, top.z, t);

        //finally assign the modified position to the UI
        transform.position = new Vector3 {
            x = pos.x,
            y = pos.y,
            z = d + 12f //A ajuster en fonction de la taille des textes
        };
    }

    private void ToggleUIDisplay()
    {
        // The flag limits SetActive calls to frames where visibility actually changes.
        if (!showUI)
        {
            if (!CameraEx.IsObjectVisible(mainCamera, boatRenderer))
            {
                transform.GetChild(0).gameObject.SetActive(true);
                showUI = true;
            }
        }
        if (showUI)
        {
            if (CameraEx.IsObjectVisible(mainCamera, boatRenderer))
            {
                transform.GetChild(0).gameObject.SetActive(false);
                showUI = false;
            }
        }


    }
}
