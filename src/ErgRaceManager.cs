/*
 * Starts an external executable when the scene begins with no ergs connected, and asks its window
 * to close when the application quits. The launch first tries a fixed install path, then falls
 * back to a copy in the config folder under the working directory.
 */
using UnityEngine;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

public class ErgRaceManager : MonoBehaviour
{
    public bool HideErgraceWindow = true;
    
    /// <summary>
    /// Stays null until a launch reaches Start; OnApplicationQuit allows for that.
    /// </summary>
    Process process; //Will store the ErgRace Process once defined
    const string installPath = @"D:\Program Files\Concept2\ErgRace\ErgRace.Exe";



    void Start()
    {
        // Skips the launch when ergs are already counted as connected.
        if(CourseParameters.Instance.ErgsConnected > 0)
            return;
        LaunchErgRaceWindows();
    }

    private void LaunchErgRaceWindows()
    {
        try
        {
            ProcessStartInfo info = new ProcessStartInfo(installPath);
            info.UseShellExecute = true;
            info.WindowStyle = HideErgraceWindow ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal;
            //Start the Ergrace Thing
            this.process = new Process();
            process.StartInfo = info;
            process.Start();
        }
        catch (Win32Exception)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(System.Environment.CurrentDirectory,"config/ErgRace.exe"));
            info.WindowStyle = HideErgraceWindow ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal;
            //Start the Ergrace Thing
            this.process = new Process();
            process.StartInfo = info;
            process.Start();

        }
    }

    void LaunchErgRaceOSX()
    {
        // Runs the executable through wine with a relative path, so the result depends on the
        // working directory.
        ProcessStartInfo info = new ProcessStartInfo("wine");
        info.WindowStyle = HideErgraceWindow ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal;
        //Start the Ergrace Thing
        this.process = new Process();
        process.StartInfo = info;
        process.StartInfo.Arguments = @"config/ErgRace.exe";
        process.Start();
    }

    private void OnApplicationQuit()
    {
        //Quit the Ergrace Thing
        this.process?.CloseMainWindow();
        
    }

}
