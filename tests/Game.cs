using System.Diagnostics;
using UnityEngine.StandIn;

/// <summary>
/// Runs the game as the player does, in this process: a working directory with a copy of config/, its own
/// persistentDataPath, the player's actions, and what the game printed.
/// </summary>
public sealed class Game : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Dir = Directory.CreateTempSubdirectory("game").FullName;
    public string Data => Path.Combine(Dir, "data");
    public readonly Player Player;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string cwd = Environment.CurrentDirectory;

    public Game(string scene)
    {
        EndErgRace();
        Directory.CreateDirectory(Path.Combine(Dir, "config"));
        foreach (string file in Directory.GetFiles(Path.Combine(Root, "config")))
            File.Copy(file, Path.Combine(Dir, "config", Path.GetFileName(file)));
        Environment.CurrentDirectory = Dir;
        Console.SetOut(TextWriter.Synchronized(output));
        Player = new Player(Data);
        Player.Load(scene);
        Player.Frame();
    }

    /// <summary>A club logs in (its login of this year added to config/logs.csv): the Menu scene.</summary>
    public static Game AtMenu()
    {
        var game = new Game("Login");
        File.AppendAllText(game.Config("logs.csv"), "club;secret;" + DateTime.Now.Year + "\n");
        game.Player.Load("Login");
        game.Run("type LoginPanel/Login club", "type LoginPanel/Password secret", "click LoginPanel/Connect", "wait 0.1");
        return game;
    }

    /// <summary>No-rower mode with n rowers, then Next: the participants' table (the school step skipped).</summary>
    public void Participants(int rowers)
    {
        Run("click Settings/NoRowers", "click Settings/RowerNumbers/Options/" + rowers + "Button", "click Settings/Next", "wait 0.2");
    }

    public static T Get<T>(string path) => Player.Resolve(path).GetComponent<T>();

    public string Output => output.ToString();
    public string Config(string name) => Path.Combine(Dir, "config", name);

    public void Run(params string[] actions)
    {
        foreach (string action in actions) Player.Run(action);
    }

    /// <summary>The lines the screen action prints.</summary>
    public string[] Screen()
    {
        int start = output.ToString().Length;
        Player.Run("screen");
        return output.ToString().Substring(start).Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(l => l.TrimEnd('\r')).ToArray();
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public bool Until(Func<bool> condition, float seconds)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Player.Frame();
        }
        return true;
    }

    public void Dispose()
    {
        try { WS_Client.Instance?.CloseWebSocket(); } catch (Exception) { }
        EndErgRace();
        Engine.Reset();
        Console.SetOut(console);
        Environment.CurrentDirectory = cwd;
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    /// <summary>Ends the ErgRace stand-ins that the game started.</summary>
    public static void EndErgRace()
    {
        foreach (string dir in Directory.GetDirectories("/proc"))
            if (int.TryParse(Path.GetFileName(dir), out int pid) && pid != Environment.ProcessId)
                try
                {
                    if (!File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("ErgRace.dll")) continue;
                    using Process process = Process.GetProcessById(pid);
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception) { }
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Program.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
