/*
 * Runs whole races. Launch sets environment variables for two ergometers and an optional false
 * start, goes through the menu, the optional school step and a two-rower table, and waits for
 * GameScene. The tests follow the countdown, boats, end screen and data-folder files for distance,
 * timed and false-start races, plus a keyboard-driven no-rower race. A last test checks the
 * ranking sort on its own. Ergometer messages and errors are read from the game's output.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
    static bool Shown(string path) => Player.Resolve(path).activeInHierarchy;
    static string Text(string path) => Game.Get<TMP_Text>(path).text;
    static bool InScene(string name) => SceneManager.GetActiveScene().name == name;
    /// <summary>
    /// Because this helper is named File, it hides System.IO.File inside the class, so the direct
    /// file calls below spell out System.IO.
    /// </summary>
    static string File(Game game, string name) => System.IO.File.ReadAllText(Path.Combine(game.Data, name));

    /// <summary>Two rowers, Ana and Bob, on the stand-in's two ergometers, launched from the participants' table.</summary>
    static Game Launch(bool rameEn5e, bool falseStart, params string[] settings)
    {
        // The variables are set only around AtMenu and are cleared in finally, even when the wait
        // fails, so later tests start without them.
        Environment.SetEnvironmentVariable("ERGRACE_ERGS", "2");
        Environment.SetEnvironmentVariable("ERGRACE_FALSE_START", falseStart ? "1" : null);
        Game game;
        try
        {
            game = Game.AtMenu();
            Assert.True(game.Until(() => Shown("NumberingNotice/Popup"), 20), game.Output);
        }
        finally
        {
            Environment.SetEnvironmentVariable("ERGRACE_ERGS", null);
            Environment.SetEnvironmentVariable("ERGRACE_FALSE_START", null);
        }
        // The numbering notice must be closed before the two ergs count as connected.
        game.Run("click NumberingNotice/Popup/Done");
        Assert.True(game.Until(() => CourseParameters.Instance.ErgsConnected == 2, 5), game.Output);
        // The given settings are applied before RameEn5e is clicked and before Next.
        game.Run(settings);
        if (rameEn5e) game.Run("click Settings/RameEn5e");
        game.Run("click Settings/Next", "wait 0.3");
        if (rameEn5e) game.Run("click SchoolStep/Schools/0", "click SchoolStep/Next", "wait 0.3");
        // Genre options 2 and 3 give Ana Femme and Bob Homme, as the saved files show.
        string[] first = { "Ana", "Bob" }, last = { "Durand", "Petit" };
        for (int i = 0; i < 2; i++)
        {
            string line = "Participants/Lines/" + i + "/";
            game.Run("click Participants/Buttons/Add", "type " + line + "Identity/FirstName " + first[i], "click " + line + "Team/TeamPicker/" + (i + 1),
                "type " + line + "Identity/LastName " + last[i], "choose " + line + "Identity/Genre " + (i + 2), "type " + line + "Identity/BirthYear 2012");
        }
        game.Run("click Participants/Buttons/Launch");
        Assert.True(game.Until(() => InScene("GameScene"), 10), game.Output);
        return game;
    }

    static void Countdown(Game game)
    {
        // The three countdown texts must appear in this order, each within 15 s.
        foreach (string step in new[] { "Prêts", "Attention", "Partez !" })
            Assert.True(game.Until(() => Text("RaceUI/Countdown/Text") == step, 15), game.Output);
    }

    [Fact]
    public void DistanceRaceRanksWithErgRaceTimesAndWritesTheResultFiles()
    {
        using Game game = Launch(true, false, "click Settings/Distances/Options/100Button");
        // Output up to this point belongs to the menu, and some later checks look only past it.
        int sceneStart = game.Output.Length;
        game.Run("wait 0.2");
        Assert.Contains("COURSE INFOS : \"race_definition\":{\"boats\":[{\"class_name\":\"\",\"lane_number\":1,\"name\":\"Ana\"", game.Output);
        // Rowers stand still before the start.
        Assert.Equal(0f, Game.Get<Animator>("Boat1/Rower").speed);
        Assert.Equal(198f, Player.Resolve("Flags/GoalFlag").transform.position.z);
        Assert.False(Player.Resolve("Flags/Flag100").activeSelf);
        Assert.Equal(225, Player.Resolve("Waterline").transform.childCount);
        // Only two boats are shown for two rowers.
        Assert.False(Shown("Boat3"));

        Countdown(game);
        // Bob leads once the race runs, and his rank text also shows on his off-screen marker.
        Assert.True(game.Until(() => Text("Boat2/NameRank") == "1. Bob", 10), game.Output.Substring(sceneStart));
        game.Run("wait 0.1");
        Assert.Equal(1f, Game.Get<Animator>("Boat1/Rower").speed);
        Assert.InRange(int.Parse(Text("Boat1/Distance").Split(' ')[0]), 1, 99);
        Assert.Equal(Text("Boat2/NameRank"), Text("Boat2/OffScreen/Marker/NameRank"));
        Assert.True(game.Until(() => Shown("EndScreen/Buttons"), 45), game.Output);
        // The Prepare message is sent exactly once.
        Assert.Equal(1, game.Output.Split("[SENT] Prepare").Length - 1);

        // Bob's 21.3 s prints as 00'21"3, ahead of Ana's 25.0 s. No third result is shown with two
        // rowers.
        Assert.Equal("00'21\"3", Text("EndScreen/Ranking/Result1/Result"));
        Assert.Equal(("Bob", Color.blue), (Text("EndScreen/Ranking/Result1/Team"), Game.Get<RawImage>("EndScreen/Ranking/Result1/Color").color));
        Assert.Equal(("00'25\"0", "Ana"), (Text("EndScreen/Ranking/Result2/Result"), Text("EndScreen/Ranking/Result2/Team")));
        Assert.False(Shown("EndScreen/Ranking/Result3"));
        Assert.Equal("100 mètres", Text("EndScreen/Distance"));
        Assert.True(Shown("Boat2/Glow") && Shown("Boat2/WaterFx") && !Shown("Boat1/Glow"));
        Assert.True(Game.Get<Camera>("Main Camera").transform.position.z > 150);

        // After a RameEn5e distance race, tmpPart.tmp holds distance 100 and time 25.0, and
        // tmp5eme.tmp holds gender letters with the time under Distance. tmp.tmp holds distance 0
        // and time 25, and saved0.json holds each rower.
        Assert.Contains("Ana;Durand;Femme;2012;College Du Parc;;club;100;25.0;1", File(game, "tmpPart.tmp"));
        Assert.Equal("Nom;Prénom;Genre;Année de Naissance;Distance\nDurand;Ana;F;2012;25.0\nPetit;Bob;M;2012;21.3\n", File(game, "tmp5eme.tmp"));
        Assert.StartsWith("Prénom;Nom;Genre;Année de Naissance;Collège;Classe;Club;Distance;Temps;Equipe\nAna;Durand;Femme;2012;College Du Parc;;club;0;25;1\n", File(game, "tmp.tmp"));
        Assert.Contains("\"firstName\":\"Bob\",\"lastName\":\"Petit\",\"gender\":\"Homme\",\"school\":\"College Du Parc\",\"schoolclass\":\"\",\"club\":\"club\",\"team\":\"2\",\"birthYear\":2012", File(game, "saved0.json"));

        // The two export buttons write the same text as their temp files. Copy puts the distance
        // label on the clipboard and shows a message.
        string part = Path.Combine(game.Dir, "part.csv"), fifth = Path.Combine(game.Dir, "5e.csv");
        game.Run("click EndScreen/Buttons/Export", "type FileBrowser/Path " + part, "click FileBrowser/Submit",
            "click EndScreen/Buttons/Export5e", "type FileBrowser/Path " + fifth, "click FileBrowser/Submit", "click EndScreen/Buttons/Copy");
        Assert.Equal(File(game, "tmpPart.tmp"), System.IO.File.ReadAllText(part));
        Assert.Equal(File(game, "tmp5eme.tmp"), System.IO.File.ReadAllText(fifth));
        Assert.Equal("100 mètres", GUIUtility.systemCopyBuffer);
        Assert.True(Game.Get<TMP_Text>("DebugInGame/CopiedMessage").color.a > 0.5f);
        // A performance log with frame times is written under the data path, and no exception
        // appears after the scene started.
        Assert.Contains("Frame Time", System.IO.File.ReadAllText(Path.Combine(Application.dataPath, "PerformanceLogs.txt")));
        Assert.DoesNotContain("Exception", game.Output.Substring(sceneStart));
    }

    [Fact]
    public void TimeRaceCountsDownAndRanksWithErgRaceDistances()
    {
        string saved0 = null;
        using Game game = Launch(true, false, "type Settings/Relais/Input 50", "click Settings/Type/Options/MontreButton", "click Settings/Durations/Options/30sButton");
        // A saved0.json that already exists must be left alone, so the results go to saved1.json
        // instead.
        saved0 = Path.Combine(game.Data, "saved0.json");
        System.IO.File.WriteAllText(saved0, "{}");

        Countdown(game);
        // The chrono turns yellow and later red as the 30 s run out. The relay marker shows at a
        // distance around 50 m, the relay length.
        Assert.True(game.Until(() => Game.Get<TMP_Text>("RaceUI/Chrono").color == Color.yellow, 5));
        Assert.True(game.Until(() => Shown("Boat1/Relais"), 20), game.Output);
        Assert.InRange(int.Parse(Text("Boat1/Distance").Split(' ')[0]), 35, 65);
        Assert.True(game.Until(() => Game.Get<TMP_Text>("RaceUI/Chrono").color == Color.red, 20));
        Assert.True(game.Until(() => Shown("EndScreen"), 20), game.Output);

        // Timed results are distances: Bob 141 m and Ana 120 m. tmp.tmp stores 120 under Distance
        // and 0 under Time, while tmpPart.tmp stores 120 and the 30 s duration.
        Assert.Equal(("141 m", "Bob"), (Text("EndScreen/Ranking/Result1/Result"), Text("EndScreen/Ranking/Result1/Team")));
        Assert.Equal(("120 m", "Ana"), (Text("EndScreen/Ranking/Result2/Result"), Text("EndScreen/Ranking/Result2/Team")));
        Assert.StartsWith("Prénom;Nom;Genre;Année de Naissance;Collège;Classe;Club;Distance;Temps;Equipe\nAna;Durand;Femme;2012;College Du Parc;;club;120;0;1\n", File(game, "tmp.tmp"));
        Assert.Contains("Ana;Durand;Femme;2012;College Du Parc;;club;120;30;1", File(game, "tmpPart.tmp"));
        Assert.Equal("{}", File(game, "saved0.json"));
        Assert.Contains("\"lastName\":\"Petit\"", File(game, "saved1.json"));
        Assert.Contains("\"distance\":141", File(game, "saved1.json"));
    }

    [Fact]
    public void FalseStartThenFinishButtonAndBackToTheMenu()
    {
        using Game game = Launch(false, true, "click Settings/Distances/Options/100Button");
        TeamsManager teams = TeamsManager.Instance;

        // The false-start message shows before the real start.
        Assert.True(game.Until(() => Text("RaceUI/Countdown/Text") == "Faux Départ !", 20), game.Output);
        Assert.True(game.Until(() => Text("RaceUI/Countdown/Text") == "Partez !", 20), game.Output);
        // After 4 s the finish button ends the race early, and results are ranked by metres
        // covered with Bob ahead.
        game.Run("wait 4", "click RaceUI/FinishButton");
        Assert.True(game.Until(() => Shown("EndScreen/Buttons"), 10), game.Output);
        Assert.Equal("Bob", Text("EndScreen/Ranking/Result1/Team"));
        Assert.Matches("^[0-9]+ m$", Text("EndScreen/Ranking/Result1/Result"));
        Assert.True(int.Parse(Text("EndScreen/Ranking/Result1/Result").Split(' ')[0]) > int.Parse(Text("EndScreen/Ranking/Result2/Result").Split(' ')[0]));

        // Back at the menu, the ergs get Stop and a new, empty TeamsManager replaces the old one.
        // The 100 m choice is kept, and the numbering notice is not shown again.
        game.Run("click EndScreen/Buttons/Menu");
        Assert.True(game.Until(() => InScene("Menu"), 5), game.Output);
        game.Run("wait 0.2");
        Assert.Contains("[SENT] Stop", game.Output);
        Assert.NotSame(teams, TeamsManager.Instance);
        Assert.Empty(TeamsManager.Instance.Teams);
        Assert.Equal("100m", Game.Get<SelectionLine>("Settings/Distances").OptionSelected);
        Assert.False(Shown("NumberingNotice"));
    }

    [Fact]
    public void NoRowerRaceMovesBoatsWithTheirKeys()
    {
        using Game game = Game.AtMenu();
        game.Run("click Settings/Distances/Options/100Button");
        game.Participants(2);
        // Without ergs, Launch works straight from two added lines.
        game.Run("click Participants/Buttons/Add", "click Participants/Buttons/Add", "click Participants/Buttons/Launch");
        Assert.True(game.Until(() => InScene("GameScene"), 10), game.Output);

        Assert.True(game.Until(() => Text("RaceUI/Countdown/Text") == "Partez !", 10), game.Output);
        // Holding key 1 and then key 2 for 12 s each moves boats 1 and 2 in turn, leaving boat 1
        // ahead.
        game.Run("hold Alpha1 12", "wait 1", "hold Alpha2 12", "wait 1");
        Assert.True(Player.Resolve("Boat1").transform.position.z > Player.Resolve("Boat2").transform.position.z);
        Assert.True(game.Until(() => Shown("EndScreen"), 20), game.Output);

        // Boat 1 (red) ranks first and boat 2 (blue) second. The rower's animation stops, and the
        // kayak has moved forward.
        Assert.Equal(Color.red, Game.Get<RawImage>("EndScreen/Ranking/Result1/Color").color);
        Assert.Equal(Color.blue, Game.Get<RawImage>("EndScreen/Ranking/Result2/Color").color);
        Assert.Equal(0f, Game.Get<Animator>("Boat1/Rower").speed);
        Assert.True(Player.Resolve("Kayak").transform.position.z > 0);
    }

    [Fact]
    public void SortKeepsTiesInOrderAndRanksFromOne()
    {
        // B and C tie on both distance and time, and A trails on both.
        var a = new PlayerResults { TeamName = "A", Distance = 500, Time = 90 };
        var b = new PlayerResults { TeamName = "B", Distance = 800, Time = 80 };
        var c = new PlayerResults { TeamName = "C", Distance = 800, Time = 80 };
        var results = new List<PlayerResults> { a, b, c };

        // Distance sorts longest first and keeps the tied B before C. Ranks run from 1 to 3.
        results.SortResults(SortResultList.SortMode.Distance);
        Assert.Equal("BCA", string.Concat(results.Select(r => r.TeamName)));
        Assert.Equal(new[] { 1, 2, 3 }, results.Select(r => r.Rank));

        // Time puts the shorter 80 s first, again with B before C. TimeReverse puts A's 90 s first
        // and still keeps B before C.
        results.SortResults(SortResultList.SortMode.Time);
        Assert.Equal("BCA", string.Concat(results.Select(r => r.TeamName)));
        results.SortResults(SortResultList.SortMode.TimeReverse);
        Assert.Equal("ABC", string.Concat(results.Select(r => r.TeamName)));
    }
}
