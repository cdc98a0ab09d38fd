/*
 * Appends the device specifications, then periodic performance samples, to a text file in the
 * application's data folder while logging is enabled. One instance persists across scene loads.
 * Profiler recorders start in OnEnable and are disposed in OnDisable. A coroutine started from
 * Start reads them every logDelayInSeconds and writes frame time, memory, object count and battery
 * state.
 */
using UnityEngine;
using System.Text;
using Unity.Profiling;
using System.IO;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

public class SportyProfiler :MonoBehaviour
{
    [SerializeField] private bool shouldLog;
    [SerializeField] private float logDelayInSeconds;
    private string logPath;

    private static SportyProfiler instance;
    private string statsText;

    ProfilerRecorder systemMemoryRecorder;
    ProfilerRecorder gcMemoryRecorder;
    ProfilerRecorder gpuMemoryRecorder;
    ProfilerRecorder frameProcessTimeRecorder;
    ProfilerRecorder objectCountRecorder;

    int cpuMemory;
    int gpuMemory;

    private void Awake()
    {
        // A second copy from a reloaded scene, or any copy with shouldLog off, destroys its game
        // object before the file is touched.
        if (instance != null || !shouldLog)
        {
             Destroy(this.gameObject);
             return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        logPath = Application.dataPath + "/PerformanceLogs.txt";
        // The file is created only when it is missing, so later runs keep appending to the same
        // file.
        if (!File.Exists(logPath))
        {
            File.WriteAllText(logPath, "File created.\n");
        }

        gpuMemory = SystemInfo.graphicsMemorySize;
        cpuMemory = SystemInfo.systemMemorySize;
    }

    private void Start()
    {
        LogSystemSpecifications();
        StartCoroutine(LogPerformances());
        Debug.Log(logPath);
    }

    private void LogSystemSpecifications()
    {
        string data = "[GAME LAUNCHED, SYSTEM SPECIFICATIONS]\n";
        data += "Device : " + SystemInfo.deviceModel + "\n";
        data += "Graphics : " + SystemInfo.graphicsDeviceName + "|" + SystemInfo.graphicsDeviceVendor + "|" + SystemInfo.graphicsMemorySize.ToString() + "MB Memory Size" + "\n";
        data += "Processor : " + SystemInfo.processorType + "|" + SystemInfo.processorCount.ToString() + " Cores" +"|"+ SystemInfo.processorFrequency.ToString() + " Frequency" + "\n\n";

        File.AppendAllText(logPath, data);
    }

    /// <summary>
    /// Averages over the samples recorded so far, at most the recorder's capacity. Zero capacity or
    /// no sample yet returns 0 instead of dividing by zero.
    /// </summary>
    static double GetRecorderFrameAverage(ProfilerRecorder recorder)
    {
        var samplesCount = recorder.Capacity;
        if (samplesCount == 0)
            return 0;

        double r = 0;
        unsafe
        {
            var samples = stackalloc ProfilerRecorderSample[samplesCount];
            // CopyTo returns how many samples it actually copied, which can be fewer than the
            // capacity early on, so the loop and the divisor both use that count.
            samplesCount = recorder.CopyTo(samples, samplesCount);
            for (var i = 0; i < samplesCount; ++i)
                r += samples[i].Value;
            r /= Mathf.Max(samplesCount, 1);
        }

        return r;
    }

    void OnEnable()
    {
        systemMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "System Used Memory");
        gcMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "GC Reserved Memory");
        // Keeps the last 15 main thread samples, so the logged frame time is a short moving
        // average.
        frameProcessTimeRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Internal, "Main Thread", 15);
        objectCountRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Object Count");
    }

    void OnDisable()
    {
        systemMemoryRecorder.Dispose();
        gcMemoryRecorder.Dispose();
        frameProcessTimeRecorder.Dispose();
        objectCountRecorder.Dispose();
    }

    private IEnumerator LogPerformances()
    {
        var delay = new WaitForSeconds(logDelayInSeconds);
        // Runs for as long as the object lives; each pass appends one block and then waits
        // logDelayInSeconds.
        while (true)
        {        
        var sb = new StringBuilder(500);
        sb.AppendLine(DateTime.Now.ToString("dd/MM HH:mm:ss"));
        sb.AppendLine(SceneManager.GetActiveScene().name);
        // The average is in nanoseconds: an average of 16,600,000 times 1e-6 prints 16.6 ms.
        sb.AppendLine($"Frame Time: {GetRecorderFrameAverage(frameProcessTimeRecorder) * (1e-6f):F1} ms");
        // LastValue is in bytes and the division is integer, so 524,288,000 bytes prints 500 MB
        // and any fraction is dropped.
        sb.AppendLine($"GC Memory: {gcMemoryRecorder.LastValue / (1024 * 1024)} MB");
        // cpuMemory comes from SystemInfo in MB, so the used and total figures share a unit.
        sb.AppendLine($"System Memory: {systemMemoryRecorder.LastValue / (1024 * 1024)}/{cpuMemory}MB");
        sb.AppendLine($"{objectCountRecorder.LastValue} Objects");
        sb.AppendLine($"Battery Status: {SystemInfo.batteryStatus}");
        sb.AppendLine($"Battery amount: {SystemInfo.batteryLevel}");
        
        statsText = sb.ToString();
        File.AppendAllText(logPath, statsText+"\n");

        yield return delay;
            }
  
    }

}
