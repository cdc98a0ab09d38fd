/*
 * Drives the game at the Menu with a chosen number of ergometers and checks numbering, the
 * connection error, quitting, and the race data and results read for ten lanes. WithErgs passes
 * the count through the ERGRACE_ERGS variable and waits for the numbering popup before a test goes
 * on; Race then loads a race through the RaceFileGenerator on the WS_Client object and waits until
 * lane 10 reports distance.
 */
using System.Net.Sockets;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class ErgRaceTests
{
    static bool Shown(string path) => Player.Resolve(path).activeInHierarchy;
    static bool PopupShown() => Player.Resolve("NumberingNotice/Popup").activeInHierarchy;

    static Game WithErgs(int ergs)
    {
        Environment.SetEnvironmentVariable("ERGRACE_ERGS", ergs.ToString());
        // The variable is cleared in finally, so it is gone even when the popup never shows and
        // the assertion throws.
        try
        {
            Game game = Game.AtMenu();
            Assert.True(game.Until(PopupShown, 20), game.Output);
            return game;
        }
        finally { Environment.SetEnvironmentVariable("ERGRACE_ERGS", null); }
    }

    [Fact]
    public void ConnectionNumbersTheErgometersAndRenumbers()
    {
        using Game game = WithErgs(4);

        game.Run("click NumberingNotice/Popup/Done");
        Assert.True(game.Until(() => CourseParameters.Instance.ErgsConnected == 4, 5), game.Output);
        Assert.True(Shown("Settings/RowerNumbers/Options/4Button") && Shown("Settings/Next"));
        Assert.False(Shown("Settings/RowerNumbers/Options/5Button"));
        Assert.True(Shown("Settings/RowerNumbers/Freeze/5Frozen"));
        Assert.Equal(4, CourseParameters.Instance.RowersAmount);

        game.Run("click Settings/Renumber/Button");
        Assert.True(Shown("NumberingNotice/Waiting"));
        Assert.True(game.Until(PopupShown, 15));

        // Split gives one more piece than the number of connection tries printed; equal counts
        // before and after the wait show that loading the Menu again without TeamsManager starts
        // no new try within 1.5 s.
        int tries = game.Output.Split("[CONNECTION TRY").Length;
        TeamsManager.Instance.Destroy();
        SceneManager.LoadScene("Menu");
        game.Run("wait 1.5");
        Assert.False(Shown("NumberingNotice"));
        Assert.Equal(tries, game.Output.Split("[CONNECTION TRY").Length);
        Assert.True(Shown("Settings/RowerNumbers/Options/4Button"));
    }

    [Fact]
    public void NoErgometerShowsTheConnectionError()
    {
        using Game game = WithErgs(0);

        game.Run("click NumberingNotice/Popup/Done");

        Assert.True(game.Until(() => Shown("WebsocketCom/ErrorText"), 5), game.Output);
        Assert.Contains("WebsocketCom/ErrorText: \"Erreur de connexion aux ergomètres\"", game.Screen());
        Assert.Equal(0, CourseParameters.Instance.ErgsConnected);
    }

    [Fact]
    public void QuitStopsTheErgometersAndEndsTheStandIn()
    {
        using Game game = WithErgs(2);

        game.Run("click Bar/Quit", "wait 2.5");

        Assert.True(Engine.QuitRequested);
        Assert.Contains("[SENT] Normal_Mode", game.Output);
        // After a half-second pause nothing accepts connections on local port 443, so the
        // TcpClient constructor throws.
        Thread.Sleep(500);
        Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 443));
    }

    /// <summary>Loads a race on the stand-in's ten ergometers and waits for its results.</summary>
    static WS_Client Race(Game game, RaceType type, int metersOrTime)
    {
        var generator = WS_Client.Instance.GetComponent<RaceFileGenerator>();
        generator.RowersAmount = 10;
        generator.RaceType = type;
        generator.MetersOrTime = metersOrTime;
        generator.TeamNames = Enumerable.Range(1, 10).Select(i => "Couloir " + i).ToArray();
        WS_Client.Instance.Load(10);
        Assert.True(game.Until(() => WS_Client.Instance.rowerDistances[9] > 0, 20), game.Output);
        return WS_Client.Instance;
    }

    [Fact]
    public void RaceDataAndResultsOfAMetersRaceAreReadForTenLanes()
    {
        using Game game = WithErgs(10);
        WS_Client client = Race(game, RaceType.Distance, 20);

        // lane k rows at 4 + 0.1 x (7(k-1) mod 10) m/s: lane 1 at 4.0, lane 10 at 4.3
        Assert.Equal(new[] { 1250, 1163 }, new[] { client.rowerPace[0], client.rowerPace[9] });
        Assert.Equal(new[] { 24, 26 }, new[] { client.rowerSpm[0], client.rowerSpm[9] });
        Assert.InRange(client.rowerDistances[9], 1, 20);
        Assert.True(client.rowerDistances[9] >= client.rowerDistances[0]);

        Assert.True(game.Until(() => client.rowerResults[0] > 0, 15), game.Output);
        // For 20 m the results are seconds: 20 / 4.0 = 5 and 20 / 4.3 = 4.65, read as 4.7.
        Assert.Equal(5f, client.rowerResults[0]);
        Assert.Equal(4.7f, client.rowerResults[9]);
        Assert.InRange(client.rowerDistances[0], 17, 20);
    }

    [Fact]
    public void RaceDataAndResultsOfATimeRaceAreMetresRowed()
    {
        using Game game = WithErgs(10);
        WS_Client client = Race(game, RaceType.Time, 3);

        Assert.True(game.Until(() => client.rowerResults[0] > 0, 15), game.Output);
        // In a 3-second race the results are metres: lane 1 rows 4.0 x 3 = 12 m, and lane 10 is
        // expected at 12 as well.
        Assert.Equal(12f, client.rowerResults[0]);
        Assert.Equal(12f, client.rowerResults[9]);
        Assert.InRange(client.rowerDistances[9], 10, 12);
    }
}
