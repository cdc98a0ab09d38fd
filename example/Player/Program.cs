using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine.StandIn;

// The start: dotnet run --project example/Player -- [SCENE] [--data DIR], then one action a line on standard input.
string scene = "Login", data = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else scene = args[i];
}

var player = new Player(data);
player.Load(scene);

var actions = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) actions.Add(line);
    actions.Add("quit");
}) { IsBackground = true }.Start();

while (!Engine.QuitRequested)
{
    if (!player.Waiting && actions.TryTake(out string action)) player.Do(action);
    player.Frame();
}
return 0;
