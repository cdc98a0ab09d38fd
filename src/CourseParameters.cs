/*
 * Holds the race settings picked in the menus and keeps them across scene loads through the static
 * Instance. SetParameter maps fixed button labels to distance, duration, rower count, graphics
 * quality or mode. Choosing a mode also raises OnCourseModeSelected. SetRelais and SetDistance
 * clamp typed values. Other scripts read the settings through the read-only properties.
 */
using UnityEngine;

public class CourseParameters : MonoBehaviour
{
    public static CourseParameters Instance;
    private int distance;
    private int customDistance;
    /// <summary>
    /// Keeps the last non-empty custom distance even after SetDistance("") clears customDistance.
    /// </summary>
    private int customDistanceSaved;
    private int duration;
    private CourseMode mode;
    private int rowersAmount;
    private bool noRowerMode;
    private int relais;
    private bool rameEn5eMode;
    public int ErgsConnected;
    /// <summary>
    /// Starts true, so quality is high until the "Bas" label is chosen.
    /// </summary>
    private bool highQuality = true;

    public int Distance {
        get {
            // A nonzero custom distance wins. With preset 2000 and custom 0 this returns 2000, and
            // with custom 500 it returns 500.
            if (customDistance == 0) {
                return distance;
            } else {
                return customDistance;
            }
        }
    }

    public int Duration {
        get {
            return duration;
        }
    }

    public int RowersAmount {
        get {
            return rowersAmount;
        }
    }

    public CourseMode Mode {
        get {
            return mode;
        }
    }

    public bool NoRowerMode {
        get {
            return noRowerMode;
        }
    }

    public bool HighQuality {
        get {
            return highQuality;
        }
    }

    public int Relais {
        get {
            return relais;
        }
    }

    public bool RameEn5e {
        get {
            return rameEn5eMode;
        }
    }

    public class EventArgsOnCourseModeSelected : System.EventArgs {
        public CourseMode courseMode;
    }

    /// <summary>
    /// Raised after mode is updated, so handlers reading Mode see the new value.
    /// </summary>
    public event System.EventHandler<EventArgsOnCourseModeSelected> OnCourseModeSelected;

    private void Awake() {
        // Only the first instance becomes Instance and any later one is destroyed, so settings
        // stored in the first survive scene changes.
        if (Instance == null) {
            Instance = this;
        } else {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void SetParameter(string parameter) {
        // Labels that match no case change nothing. Duration labels are minutes and seconds, so
        // "1'30\"" becomes 90 seconds.
        switch (parameter) {
            case "100m":
                distance = 100;
                break;
            case "300m":
                distance = 300;
                break;
            case "1000m":
                distance = 1000;
                break;
            case "1500m":
                distance = 1500;
                break;
            case "2000m":
                distance = 2000;
                break;
            case "2024m":
                distance = 2024;
                break;
            case "0'30\"":
                duration = 30;
                break;
            case "1'00\"":
                duration = 60;
                break;
            case "1'30\"":
                duration = 90;
                break;
            case "2'00\"":
                duration = 120;
                break;
            case "5'00\"":
                duration = 300;
                break;
            case "10'00\"":
                duration = 600;
                break;
            case "1":
                rowersAmount = 1;
                break;
            case "2":
                rowersAmount = 2;
                break;
            case "3":
                rowersAmount = 3;
                break;
            case "4":
                rowersAmount = 4;
                break;
            case "5":
                rowersAmount = 5;
                break;
            case "6":
                rowersAmount = 6;
                break;
            case "7":
                rowersAmount = 7;
                break;
            case "8":
                rowersAmount = 8;
                break;
            case "9":
                rowersAmount = 9;
                break;
            case "10":
                rowersAmount = 10;
                break;
            case "Elevés":
                highQuality = true;
                break;
            case "Bas":
                highQuality = false;
                break;
            case "Distance":
                mode = CourseMode.Distance;
                OnCourseModeSelected?.Invoke(this, new EventArgsOnCourseModeSelected() { courseMode = CourseMode.Distance });
                break;
            case "Temps":
                mode = CourseMode.Temps;
                OnCourseModeSelected?.Invoke(this, new EventArgsOnCourseModeSelected() { courseMode = CourseMode.Temps });
                break;
            case "Relais":
                mode = CourseMode.Relais;
                OnCourseModeSelected?.Invoke(this, new EventArgsOnCourseModeSelected() { courseMode = CourseMode.Relais });
                break;
            default:
                break;
        }
    }

    public void SetNoRowerMode(bool value) {
        noRowerMode = value;
    }

    public void SetRameEn5e(bool value) {
        Debug.Log("Rame en 5e set to : " + value);
        rameEn5eMode = value;
    }

    public void SetRelais(string s) {
        // Values below 50 become 50, so "30" gives 50 and "120" gives 120. Non-numeric text makes
        // int.Parse throw a FormatException.
        relais = int.Parse(s) < 50 ? 50 : int.Parse(s);
    }

    public void SetDistance(string s)
    {
        Debug.Log("set customdistance with : " + s);
        // Non-empty input is clamped to the range 100 to 6000: "50" gives 100, "8000" gives 6000
        // and "2500" stays 2500. Empty input sets customDistance to 0, so Distance falls back to
        // the preset.
        if (s != "") {
            customDistance = int.Parse(s) > 6000 ? 6000 : int.Parse(s) < 100 ? 100 : int.Parse(s);
            customDistanceSaved = customDistance;
        }
        else {
            customDistance = 0;
        }
        
    }

    public int GetCustomDistanceSaved() {
        return customDistanceSaved;
    }

    private void Update() {
        // Pressing K logs the current relay value and custom distance.
        if (Input.GetKeyDown(KeyCode.K)) {
            Debug.LogFormat("Relais : {0} | Customdistance : {1}", relais, customDistance);
        }
    }
}
