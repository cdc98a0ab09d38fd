// Stand-in for Concept2 ErgRace and its ergometers: a websocket server on ws://localhost:443 that answers the
// messages the game sends with the ones it reads, its ergometers simulated. ERGRACE_ERGS sets how many (default 4),
// ERGRACE_FALSE_START=1 makes the first start of each loaded race a false start. It ends when its client leaves,
// or when none has connected within two minutes.
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using WebSocketSharp;
using WebSocketSharp.Server;

var server = new WebSocketServer(IPAddress.Loopback, 443, false);
server.AddWebSocketService<ErgRace>("/");
server.Start();
Console.WriteLine($"[ErgRace] ws://localhost:443, {ErgRace.Ergs} ergomètre(s)");
if (ErgRace.Connected.Wait(TimeSpan.FromMinutes(2))) ErgRace.Ended.Wait();
server.Stop();

/// <summary>One client's session: discovery, numbering, the loaded race and its simulated ergometers.</summary>
class ErgRace : WebSocketBehavior
{
    public static readonly ManualResetEventSlim Connected = new ManualResetEventSlim(), Ended = new ManualResetEventSlim();
    public static readonly int Ergs = int.TryParse(Environment.GetEnvironmentVariable("ERGRACE_ERGS"), out int count) ? count : 4;
    static readonly bool falseStarts = Environment.GetEnvironmentVariable("ERGRACE_FALSE_START") == "1";
    readonly object gate = new object();
    int numbered;
    string[] lanes = new string[0];
    int duration;
    bool meters;
    bool falseStartDone;
    CancellationTokenSource run;

    protected override void OnOpen() => Connected.Set();

    protected override void OnClose(CloseEventArgs e)
    {
        run?.Cancel();
        Ended.Set();
    }

    protected override void OnMessage(MessageEventArgs e)
    {
        using JsonDocument message = JsonDocument.Parse(e.Data);
        JsonElement action = message.RootElement.GetProperty("remote_ergrace_action");
        string name = action.GetProperty("action").GetString();
        Console.WriteLine("[ErgRace] " + name);
        switch (name)
        {
            case "discover": Task.Delay(2000).ContinueWith(_ => Reply(ErgState("discover_done", "\"ok\""))); break;
            case "number_all": numbered = Ergs; break;
            case "erg_status": Reply(AthleteStatus()); break;
            case "save_load": Load(action.GetProperty("config").GetProperty("race").GetProperty("race_definition")); Reply(RaceStatus(1, "warmup")); break;
            case "prepare": Reply(RaceStatus(3, "ready")); break;
            case "start": StartRace(); break;
            case "stop": run?.Cancel(); lanes = new string[0]; break;
            case "normal_mode": Reply(ErgState("normal_mode", "\"ok\"")); break;
        }
    }

    void Reply(string message)
    {
        lock (gate) Send(message);
    }

    static string ErgState(string state, string detail) => "{\"remote_ergrace_state\":{\"state\":\"" + state + "\",\"detail\":" + detail + "}}";
    static string RaceStatus(int state, string description) => "{\"race_status\":{\"controller_offline\":\"0\",\"data\":[],\"state\":" + state + ",\"state_desc\":\"" + description + "\"}}";

    /// <summary>One entry per numbered ergometer, as the monitors report themselves.</summary>
    string AthleteStatus() => ErgState("athlete_status_sent", "{\"athlete_status\":[" + string.Join(",", Enumerable.Range(1, numbered).Select(k =>
        "{\"erg_number\": " + k + ",\"serial_number\":\"4300" + (10000 + k) + "\",\"machine_type\":\"rower\",\"pm_version\":\"PM5\",\"firmware_version\":\"171\","
        + "\"status\":\"ready\",\"battery_level\":100,\"heart_rate\":0,\"lane\":" + k + ",\"name\":\"Ergomètre " + k + "\",\"participant\":\"\"}")) + "]}");

    void Load(JsonElement definition)
    {
        run?.Cancel();
        lanes = definition.GetProperty("boats").EnumerateArray().OrderBy(b => b.GetProperty("lane_number").GetInt32()).Select(b => b.GetProperty("name").GetString()).ToArray();
        duration = definition.GetProperty("duration").GetInt32();
        meters = definition.GetProperty("duration_type").GetString() == "meters";
        falseStartDone = false;
    }

    /// <summary>Each lane rows at its own steady speed, between 4 and 5 m/s.</summary>
    static double Speed(int lane) => 4.0 + 0.1 * (lane * 7 % 10);
    double Rowed(int lane, double seconds) => meters ? Math.Min(Speed(lane) * seconds, duration) : Speed(lane) * Math.Min(seconds, duration);

    /// <summary>Tenths of a metre left in a meters race (the monitor counts down), rowed in a time race; pace in
    /// tenths of a second per 500 m; strokes per minute.</summary>
    string RaceData(double seconds) => "{\"race_data\":{\"data\":[" + string.Join(",", lanes.Select((name, i) =>
        "{\"lane\":" + (i + 1) + ",\"meters\":" + (int)Math.Round((meters ? duration - Rowed(i, seconds) : Rowed(i, seconds)) * 10)
        + ",\"avg_pace\":" + (int)Math.Round(5000 / Speed(i)) + ",\"spm\":" + (int)Math.Round(Speed(i) * 6) + ",\"name\":" + JsonSerializer.Serialize(name) + "}")) + "]}}";

    /// <summary>The time in tenths of a second (meters race) or the metres rowed (time race).</summary>
    string Results() => "{\"race_results\":{\"results\":[" + string.Join(",", lanes.Select((_, i) =>
        "{\"lane\":" + (i + 1) + ",\"score\":" + (meters ? (int)Math.Round(duration / Speed(i) * 10) : (int)Rowed(i, duration)) + "}")) + "]}}";

    void StartRace()
    {
        run?.Cancel();
        CancellationToken token = (run = new CancellationTokenSource()).Token;
        bool falseStart = falseStarts && !falseStartDone;
        Task.Run(async () =>
        {
            await Task.Delay(2000, token);
            Reply(RaceStatus(4, "sit ready"));
            await Task.Delay(2000, token);
            Reply(RaceStatus(5, "attention"));
            await Task.Delay(2000, token);
            if (falseStart)
            {
                // The race waits for prepare again.
                falseStartDone = true;
                Reply(ErgState("false start", "\"lane 1\""));
                return;
            }
            Reply(RaceStatus(9, "race running"));
            var clock = Stopwatch.StartNew();
            while (!token.IsCancellationRequested)
            {
                await Task.Delay(500, token);
                double seconds = clock.Elapsed.TotalSeconds;
                Reply(RaceData(seconds));
                if (meters ? Enumerable.Range(0, lanes.Length).All(i => Rowed(i, seconds) >= duration) : seconds >= duration)
                {
                    // A moment between messages, as the monitors send them.
                    await Task.Delay(300, token);
                    Reply(RaceStatus(11, "race complete"));
                    await Task.Delay(300, token);
                    Reply(Results());
                    return;
                }
            }
        }, token);
    }
}
