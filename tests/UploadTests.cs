/*
 * Checks uploading saved results. A results server built under stubs is started with dotnet, the
 * Upload button sends each saved JSON file, and the send screen reports success or failure. The
 * failure cases are no files, an empty server URL, and no server running; in the last case the
 * files are kept.
 */
using System.Diagnostics;
using System.Net.Sockets;
using Xunit;

public class UploadTests
{
    static bool Shown(string path) => Player.Resolve(path).activeInHierarchy;

    static Process StartServer(string dir)
    {
        // Takes the first ResultsServer.dll found under its bin folder and runs it with dir as the
        // working directory. The received folder checked later is under that directory.
        string dll = Directory.GetFiles(Path.Combine(Game.Root, "stubs", "ResultsServer", "bin"), "ResultsServer.dll", SearchOption.AllDirectories).First();
        var server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\"") { WorkingDirectory = dir, RedirectStandardOutput = true });
        for (int i = 0; i < 100; i++)
        {
            try { using var probe = new TcpClient("127.0.0.1", 8080); return server; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new TimeoutException("results server");
    }

    static string[] SaveFiles(Game game)
    {
        string[] files = { Path.Combine(game.Data, "saved0.json"), Path.Combine(game.Data, "saved1.json") };
        // One race record and one chrono record, each in its own file.
        File.WriteAllText(files[0], "{\"playerSaveDataRaces\":[{\"lastName\":\"Martin\",\"time\":61.2}],\"playerSaveDataChronos\":[]}");
        File.WriteAllText(files[1], "{\"playerSaveDataRaces\":[],\"playerSaveDataChronos\":[{\"lastName\":\"Petit\",\"distance\":120}]}");
        return files;
    }

    [Fact]
    public void UploadSendsEverySavedFileAndRemovesIt()
    {
        using Game game = Game.AtMenu();
        string[] files = SaveFiles(game);
        string[] contents = files.Select(File.ReadAllText).ToArray();
        using Process server = StartServer(game.Dir);
        try
        {
            game.Run("click Bar/Upload");
            Assert.True(game.Until(() => Shown("JsonDataManager/SendScreen/Success"), 10), game.Output);
            // Success deletes each sent file. The server's received folder, read in name order,
            // holds the same texts.
            Assert.True(game.Until(() => !files.Any(File.Exists), 5));
            string[] received = Directory.GetFiles(Path.Combine(game.Dir, "received")).Order().Select(File.ReadAllText).ToArray();
            Assert.Equal(contents, received);

            game.Run("click JsonDataManager/SendScreen/Success/OK");
            Assert.False(Shown("JsonDataManager/SendScreen"));
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void FailedUploadKeepsTheFilesAndNoFileOrNoUrlFails()
    {
        using Game game = Game.AtMenu();

        // With no saved files, the upload fails at once and logs its message.
        game.Run("click Bar/Upload", "wait 0.2");
        Assert.Contains("Aucun fichier JSON à envoyer", game.Output);
        Assert.True(Shown("JsonDataManager/SendScreen/Fail") && !Shown("JsonDataManager/SendScreen/Loading") && !Shown("JsonDataManager/SendScreen/Success"));

        string url = File.ReadAllText(game.Config("serverUrl.txt"));
        // A URL file holding only a newline counts as no URL.
        File.WriteAllText(game.Config("serverUrl.txt"), "\n");
        game.Run("click JsonDataManager/SendScreen/Fail/OK", "click Bar/Upload");
        Assert.Contains("Aucune URL entrée", game.Output);
        Assert.True(Shown("JsonDataManager/SendScreen/Fail") && !Shown("JsonDataManager/SendScreen/Loading"));

        // With the URL restored but no server running, the send fails and both files stay.
        File.WriteAllText(game.Config("serverUrl.txt"), url);
        string[] files = SaveFiles(game);
        game.Run("click JsonDataManager/SendScreen/Fail/OK", "click Bar/Upload");
        Assert.True(game.Until(() => Shown("JsonDataManager/SendScreen/Fail"), 10), game.Output);
        Assert.All(files, f => Assert.True(File.Exists(f)));
    }
}
