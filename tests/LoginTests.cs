/*
 * Checks the Login and Samples scenes through player actions on a Game, and one run of the built
 * Player as a separate process. The login tests either append a line of login, password and this
 * year to the copied config/logs.csv or edit the list through the admin panel, then assert on the
 * printed screen lines, the active scene and the files in config.
 */
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests
{
    static readonly string Year = DateTime.Now.Year.ToString();

    [Fact]
    public void LoginOfThisYearOpensTheMenuAndOthersShowTheWrongLoginText()
    {
        using var game = new Game("Login");
        File.AppendAllText(game.Config("logs.csv"), "club;secret;" + Year + "\n");
        // Loaded again after the append, because the Game constructor loaded the scene before the
        // line existed.
        game.Player.Load("Login");

        game.Run("type LoginPanel/Login rameurs", "type LoginPanel/Password aviron", "click LoginPanel/Connect");
        Assert.Contains("LoginPanel/WrongLogin: \"Identifiant ou mot de passe incorrect\"", game.Screen());

        game.Run("type LoginPanel/Login club", "type LoginPanel/Password wrong", "click LoginPanel/Connect");
        Assert.Equal("Login", SceneManager.GetActiveScene().name);

        // Only the password is typed again; the login field still holds club from the step before.
        game.Run("type LoginPanel/Password secret", "click LoginPanel/Connect");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("club", ClubManager.Instance.Club);
    }

    [Fact]
    public void AdminPasswordOpensTheLoginsListAndCanBeChanged()
    {
        using var game = new Game("Login");

        game.Run("click LoginPanel/Admin", "type AdminPanel/Password nope", "click AdminPanel/Validate");
        Assert.Contains("AdminPanel/Incorrect: \"Mot de passe incorrect\"", game.Screen());

        game.Run("type AdminPanel/Password admin", "click AdminPanel/Validate");
        string[] screen = game.Screen();
        // Once the admin password is accepted no admin panel line is printed, and the list shows
        // the first login of the copied logs.csv.
        Assert.DoesNotContain(screen, l => l.StartsWith("AdminPanel"));
        Assert.Contains("LoginsPanel/Lines/0/Login: [input] \"rameurs\"", screen);

        game.Run("type LoginsPanel/NewPassword nouveau", "click LoginsPanel/ChangePassword");
        Assert.Equal("nouveau", File.ReadAllText(game.Config("admin")).Trim());
    }

    [Fact]
    public void LoginsListAddsRemovesAndSavesLines()
    {
        using var game = new Game("Login");
        game.Run("click LoginPanel/Admin", "type AdminPanel/Password admin", "click AdminPanel/Validate");

        game.Run("click LoginsPanel/Add");
        string[] screen = game.Screen();
        Assert.Contains("LoginsPanel/Lines/2/Year: [input] \"" + Year + "\"", screen);
        Assert.Equal(3, screen.Count(l => l.EndsWith("Remove: [button]")));

        game.Run("click LoginsPanel/Lines/0/Remove", "click LoginsPanel/Lines/0/Remove");
        screen = game.Screen();
        Assert.Single(screen, l => l.StartsWith("LoginsPanel/Lines/") && l.Contains("/Login: "));
        Assert.DoesNotContain(screen, l => l.EndsWith("Remove: [button]"));

        game.Run("type LoginsPanel/Lines/0/Login moi", "type LoginsPanel/Lines/0/Password pw", "click LoginsPanel/Save", "wait 0.1");
        // The remaining line is the one Add created, so it carries this year; Save writes logs.csv
        // with that line alone.
        Assert.Equal("moi;pw;" + Year + "\n", File.ReadAllText(game.Config("logs.csv")));

        // The saved login works at once, without loading the Login scene again.
        game.Run("type LoginPanel/Login moi", "type LoginPanel/Password pw", "click LoginPanel/Connect");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SamplesShowDropdownValuesFileDialogAndValidators()
    {
        using var game = new Game("Samples");

        game.Run("click DropdownSample/Button");
        Assert.Contains("DropdownSample/Text: \"Error: Please make a selection\"", game.Screen());
        game.Run("choose DropdownSample/DropdownWithoutPlaceholder 2", "choose DropdownSample/DropdownWithPlaceholder 1", "click DropdownSample/Button");
        game.Run("type FileBrowser/Path /tmp/chosen.csv", "click FileBrowser/Submit");
        // The phone field formats ten digits as (555) 555-5555 and the digits field drops the
        // letters of 12ab3, leaving 123.
        game.Run("type InputFields/PhoneNumber 5555555555", "type InputFields/Digits 12ab3");

        string[] screen = game.Screen();
        Assert.Contains("DropdownSample/Text: \"Selected values:\\n2 - 1\"", screen);
        // The chosen path is looked for in the printed output, not in the screen lines.
        Assert.Contains("/tmp/chosen.csv", game.Output);
        Assert.Contains("InputFields/PhoneNumber: [input] \"(555) 555-5555\"", screen);
        Assert.Contains("InputFields/Digits: [input] \"123\"", screen);
    }

    [Fact]
    public void StartCommandShowsTheScreenAndQuits()
    {
        // Runs Player.dll from the test's build folder with dotnet, in the program root and with a
        // new temporary data directory, and drives it through standard input.
        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = Game.Root, RedirectStandardInput = true, RedirectStandardOutput = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(Directory.CreateTempSubdirectory("data").FullName);
        using Process player = Process.Start(start);
        player.StandardInput.Write("screen\nquit\n");
        // Output is read to its end before WaitForExit, so a full output pipe cannot stall the
        // child while the test waits.
        string output = player.StandardOutput.ReadToEnd();

        Assert.True(player.WaitForExit(20000));
        Assert.Contains("LoginPanel/Connect/Label: \"Se connecter\"", output);
        Assert.Equal(0, player.ExitCode);
    }
}
