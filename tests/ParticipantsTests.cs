/*
 * Exercises the participants table: lines added with Add, fields typed into them, team pickers,
 * removal, column sorting, filters, Tab navigation and the Launch rules. It also covers tmp.tmp,
 * which is written when leaving the table and read when coming back to it. Most tests open the
 * menu for a rower count and add lines through WithLines. They then read each line's data through
 * InputResult and check visibility and TeamsManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class ParticipantsTests
{
    static InputResult Line(int i) => Game.Get<InputResult>("Participants/Lines/" + i);
    static bool Shown(string path) => Player.Resolve(path).activeInHierarchy;
    static string Prefix(int i) => "Participants/Lines/" + i + "/";

    static Game WithLines(int rowers, int lines)
    {
        Game game = Game.AtMenu();
        game.Participants(rowers);
        for (int i = 0; i < lines; i++) game.Run("click Participants/Buttons/Add");
        return game;
    }

    [Fact]
    public void AddGivesFreeTeamsAndTypedFieldsAndTeamsReachTheLine()
    {
        using Game game = WithLines(2, 3);
        Assert.False(Shown("Participants/Loading"));
        // Two rowers give teams 1 and 2 to the first two lines. The third line gets 0, shown as an
        // empty number.
        Assert.Equal(new[] { 1, 2, 0 }, new[] { Line(0).Data.Team, Line(1).Data.Team, Line(2).Data.Team });
        Assert.Equal(new[] { "1", "2", "" }, new[] { Line(0).TeamNumber.text, Line(1).TeamNumber.text, Line(2).TeamNumber.text });

        string p = Prefix(2);
        // Semicolons typed into text fields are stored as commas, which keeps them out of the
        // ';'-separated rows saved later. Genre option 2 maps to Femme, and the club defaults to
        // club.
        game.Run("type " + p + "Identity/FirstName Zoé;Ana", "type " + p + "Identity/LastName Du;rand", "choose " + p + "Identity/Genre 2",
            "type " + p + "Identity/BirthYear 2012", "type " + p + "School/Class 5e;B", "type " + p + "School/Distance 1200", "type " + p + "School/Time 300");
        DataResult data = Line(2).Data;
        Assert.Equal(("Zoé,Ana", "Du,rand", Genre.Femme, 2012, "5e,B", 1200, 300, "club"), (data.FirstName, data.LastName, data.Gender, data.Birthyear, data.Class, data.Distance, data.Time, data.Club));
        // Clearing a numeric field stores 0.
        game.Run("type " + p + "Identity/BirthYear", "type " + p + "School/Distance", "type " + p + "School/Time");
        Assert.Equal((0, 0, 0), (Line(2).Data.Birthyear, Line(2).Data.Distance, Line(2).Data.Time));

        // Picker 5 colours the line purple (0.5, 0, 1) and adds its first name to the purple team.
        // Other lines then hide 5 as taken but still offer the free team 3.
        game.Run("click " + p + "Team/TeamPicker/5");
        Assert.Equal(new Color(0.5f, 0, 1), Game.Get<Image>(p + "Team/TeamImage").color);
        Assert.Contains(TeamsManager.Instance.Teams, t => t.Color == BoatColor.Purple && t.Names.Contains("Zoé,Ana"));
        Assert.False(Shown(Prefix(0) + "Team/TeamPicker/5"));
        Assert.True(Shown(Prefix(0) + "Team/TeamPicker/3"));
    }

    [Fact]
    public void RemovingALineWithATeamHandsItToTheNextLineWithout()
    {
        using Game game = WithLines(2, 3);

        game.Run("click Participants/Lines/0/Team/Remove", "wait 0.05");

        Assert.Equal(2, Player.Resolve("Participants/Lines").transform.childCount);
        Assert.Equal(new[] { 2, 1 }, new[] { Line(0).Data.Team, Line(1).Data.Team });
    }

    [Fact]
    public void HeadersSortByTheirColumnWithTeamlessLinesLast()
    {
        using Game game = WithLines(2, 3);
        // Last names C, A and B sit on lines holding teams 1, 2 and 0.
        game.Run("type " + Prefix(0) + "Identity/LastName C", "type " + Prefix(1) + "Identity/LastName A", "type " + Prefix(2) + "Identity/LastName B");
        string Order() => string.Concat(Enumerable.Range(0, 3).Select(i => Line(i).Data.LastName));

        // Column 2 sorts by last name, giving ABC.
        game.Run("click Participants/Headers/Sort2");
        Assert.Equal("ABC", Order());
        // Column 10 sorts by team with the teamless B last, giving CAB.
        game.Run("click Participants/Headers/Sort10");
        Assert.Equal("CAB", Order());
        // Column 0 gives CAB both after the team sort and after the name sort, so it does not just
        // keep the current order.
        game.Run("click Participants/Headers/Sort0");
        Assert.Equal("CAB", Order());
        game.Run("click Participants/Headers/Sort2", "click Participants/Headers/Sort0");
        Assert.Equal("CAB", Order());
    }

    [Fact]
    public void FilterKeepsTheLinesMatchingOneOfItsTerms()
    {
        using Game game = WithLines(3, 3);
        game.Run("type " + Prefix(0) + "School/Class 5A", "type " + Prefix(1) + "School/Class 5B", "type " + Prefix(2) + "School/Class 4C");

        // The filter splits its text on ';' and keeps any line matching one of the terms, so the
        // 5A and 4C lines stay.
        game.Run("type Participants/Filters/Class 5A;4C");
        Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(i => Player.Resolve("Participants/Lines/" + i).activeSelf).ToArray());

        // A second filter that matches nothing hides every line, so a line must pass every filter
        // together.
        game.Run("type Participants/Filters/Club nope");
        Assert.All(Enumerable.Range(0, 3), i => Assert.False(Player.Resolve("Participants/Lines/" + i).activeSelf));
    }

    [Fact]
    public void TabMovesThroughTheFieldsOfTheClickedLine()
    {
        using Game game = WithLines(2, 2);

        // Clicking a field makes its line current. Tab moves to the next field of that line, and
        // Tab with Shift held moves back one.
        game.Run("click " + Prefix(1) + "Identity/FirstName", "key Tab");
        Assert.Same(Game.Get<TMP_InputField>(Prefix(1) + "Identity/LastName"), Selectable.current);
        game.Run("key Tab");
        Assert.Same(Game.Get<TMP_Dropdown>(Prefix(1) + "Identity/Genre"), Selectable.current);
        game.Run("hold LeftShift 0.5", "key Tab");
        Assert.Same(Game.Get<TMP_InputField>(Prefix(1) + "Identity/LastName"), Selectable.current);
    }

    [Fact]
    public void LeavingTheTableSavesItAndComingBackLoadsIt()
    {
        using Game game = WithLines(2, 2);
        game.Run("type " + Prefix(0) + "Identity/LastName Martin", "type " + Prefix(1) + "Identity/LastName Petit");

        // Back writes tmp.tmp as a header row, then one row per line. Here the first row has an
        // empty first name, Neutre, club, zero numbers and team 1.
        game.Run("click Participants/Buttons/Back");
        string[] saved = File.ReadAllLines(Path.Combine(game.Data, "tmp.tmp"));
        Assert.Equal("Prénom;Nom;Genre;Année de Naissance;Collège;Classe;Club;Distance;Temps;Equipe", saved[0]);
        Assert.Equal(";Martin;Neutre;0;;;club;0;0;1", saved[1]);

        // The Add click while the table is hidden must not add a third line. Next reloads the two
        // saved lines along with their teams.
        game.Run("click Participants/Buttons/Add", "click Settings/Next");
        Assert.True(game.Until(() => Player.Resolve("Participants/Lines").transform.childCount == 2 && Line(1).Data.LastName != "", 5));
        Assert.Equal(("Petit", 2), (Line(1).Data.LastName, Line(1).Data.Team));
    }

    [Fact]
    public void ComingBackToALongTableLoadsEachLineOnce()
    {
        using Game game = Game.AtMenu();
        // 400 saved rows are loaded when the table opens, and the test waits for the Loading
        // indicator to go away.
        File.WriteAllLines(Path.Combine(game.Data, "tmp.tmp"), Enumerable.Range(0, 400).Select(i => "R" + i + ";Nom;Homme;2012;;;club;0;0;0"));
        game.Participants(2);
        Assert.True(game.Until(() => !Shown("Participants/Loading"), 10));

        // Two frames in a row, as on a fast machine: the table is cleared over several frames.
        game.Run("click Participants/Buttons/Back");
        Engine.Frame();
        Engine.Frame();
        // Coming back must give each saved row exactly once, 400 lines in all, with no leftovers
        // from the earlier load.
        game.Run("click Settings/Next");
        Assert.True(game.Until(() => !Shown("Participants/Loading"), 10));
        Assert.Equal(400, Player.Resolve("Participants/Lines").transform.childCount);
    }

    [Fact]
    public void LaunchShowsOnlyWhenTheTeamsMatchTheRowerCount()
    {
        using Game game = WithLines(2, 1);
        // One line with a team for two rowers shows the can't-launch notice.
        Assert.True(Shown("Participants/Buttons/CantLaunch"));
        Assert.False(Shown("Participants/Buttons/Launch"));

        game.Run("click Participants/Buttons/Add");
        Assert.False(Shown("Participants/Buttons/CantLaunch"));
        Assert.True(Shown("Participants/Buttons/Launch"));
        Assert.False(Shown("Participants/Buttons/Next"));

        // In Solo mode, Next to the lanes step replaces Launch.
        game.Run("click Participants/Buttons/Back", "click Settings/Type/Options/SoloButton", "click Settings/Next", "wait 0.3");
        Assert.True(Shown("Participants/Buttons/Next"));
        Assert.False(Shown("Participants/Buttons/Launch"));
    }

    [Fact]
    public void RameEn5eLaunchNeedsNamesGenderAndBirthYearOnLabelledLines()
    {
        using Game game = Game.AtMenu();
        // RameEn5e with no rowers and a count of 2 passes through the school step before reaching
        // the table.
        game.Run("click Settings/RameEn5e", "click Settings/NoRowers", "click Settings/RowerNumbers/Options/2Button", "click Settings/Next", "wait 0.2",
            "click SchoolStep/Schools/0", "click SchoolStep/Next", "wait 0.2", "click Participants/Buttons/Add", "click Participants/Buttons/Add");
        for (int i = 0; i < 2; i++)
            game.Run("type " + Prefix(i) + "Identity/FirstName Rameur" + i, "click " + Prefix(i) + "Team/TeamPicker/" + (i + 1), "type " + Prefix(i) + "Identity/LastName Nom" + i);
        // Names and teams alone are not enough here: Launch also needs birth years.
        Assert.Equal(new[] { "1", "2" }, new[] { Line(0).TeamNumber.text, Line(1).TeamNumber.text });
        Assert.False(Shown("Participants/Buttons/Launch"));

        game.Run("type " + Prefix(0) + "Identity/BirthYear 2012", "type " + Prefix(1) + "Identity/BirthYear 2013");
        Assert.True(Shown("Participants/Buttons/Launch"));
        // Genre option 0 on one line hides Launch again.
        game.Run("choose " + Prefix(1) + "Identity/Genre 0");
        Assert.False(Shown("Participants/Buttons/Launch"));
    }
}
