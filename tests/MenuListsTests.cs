/*
 * End-to-end checks of the menu's list and file features, driven through Game scripts whose steps
 * click, type, wait or press keys on objects named by their scene path. A helper builds a
 * participants table whose lines carry given last names. The tests then save, list, load, delete,
 * export and import that table as ';'-separated files in the game's data folder. They also assign
 * teams to lanes, and add and remove sponsor images kept in the config folder. Each result is
 * checked on visible objects, written files or the team manager's state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuListsTests
{
    static bool Shown(string path) => Player.Resolve(path).activeInHierarchy;
    static int LineCount => Player.Resolve("Participants/Lines").transform.childCount;

    /// <summary>
    /// Opens the menu for as many rowers as there are names, then adds one line per name and types
    /// the name into it. Line i only exists after the i-th Add click, so each Add must come before
    /// its typing step.
    /// </summary>
    static Game WithNamedLines(params string[] lastNames)
    {
        Game game = Game.AtMenu();
        game.Participants(lastNames.Length);
        for (int i = 0; i < lastNames.Length; i++)
            game.Run("click Participants/Buttons/Add", "type Participants/Lines/" + i + "/Identity/LastName " + lastNames[i]);
        return game;
    }

    [Fact]
    public void SavedListsAreSavedListedLoadedAndDeleted()
    {
        using Game game = WithNamedLines("Martin", "Petit");
        string file = Path.Combine(game.Data, "liste.csv");

        // Typing with no text leaves the name empty, and the Action click must then do nothing, so
        // the save menu stays open.
        game.Run("click Participants/Buttons/Save", "type SaveLoadMenu/Name", "click SaveLoadMenu/Action");
        Assert.True(Shown("SaveLoadMenu"), game.Output);
        // With the name liste, the table is written to liste.csv as a ';'-separated row per line,
        // and the menu closes.
        game.Run("type SaveLoadMenu/Name liste", "click SaveLoadMenu/Action");
        Assert.Contains(";Petit;", File.ReadAllText(file));
        Assert.False(Shown("SaveLoadMenu"));

        game.Run("click Participants/Lines/0/Team/Remove", "click Participants/Buttons/Load", "wait 0.05");
        Assert.Contains("SaveLoadMenu/List/0/Name: \"liste\"", game.Screen());
        game.Run("click SaveLoadMenu/List/0", "click SaveLoadMenu/Action");
        // Loading is not instant, so the test polls up to 5 s for both lines to be back, in their
        // saved order.
        Assert.True(game.Until(() => LineCount == 2, 5));
        Assert.Equal("Martin", Game.Get<InputResult>("Participants/Lines/0").Data.LastName);

        // Deleting by the typed name removes the file and empties the listing.
        game.Run("click Participants/Buttons/Load", "type SaveLoadMenu/Name liste", "click SaveLoadMenu/Delete", "wait 0.05");
        Assert.False(File.Exists(file));
        Assert.Equal(0, Player.Resolve("SaveLoadMenu/List").transform.childCount);
    }

    [Fact]
    public void ExportWritesTheTableAndImportCopiesUnderAFreeName()
    {
        using Game game = WithNamedLines("Martin");
        // The export target lies outside the data folder, so each import of it must copy it in.
        string outside = Path.Combine(game.Dir, "liste.csv");

        game.Run("click Participants/Buttons/Save", "click SaveLoadMenu/ImportExport", "type FileBrowser/Path " + outside, "click FileBrowser/Submit");
        Assert.Contains(";Martin;", File.ReadAllText(outside));

        // Each import of the same liste.csv lands under the first free name: liste.csv, then
        // liste-1.csv, then liste-2.csv. Each time, the table shows the single imported line.
        for (int i = 0; i < 3; i++)
        {
            game.Run("click Participants/Buttons/Load", "click SaveLoadMenu/ImportExport", "type FileBrowser/Path " + outside, "click FileBrowser/Submit");
            Assert.True(game.Until(() => LineCount == 1 && Game.Get<InputResult>("Participants/Lines/0").Data.LastName == "Martin", 5));
        }

        Assert.True(File.Exists(Path.Combine(game.Data, "liste.csv")));
        Assert.True(File.Exists(Path.Combine(game.Data, "liste-1.csv")), game.Output);
        Assert.True(File.Exists(Path.Combine(game.Data, "liste-2.csv")));
    }

    [Fact]
    public void QuickExportWritesTheSavedTable()
    {
        using Game game = WithNamedLines("Martin");
        string target = Path.Combine(game.Dir, "export.csv");

        // Back writes the table to tmp.tmp and Next brings it back. The quick Export must then
        // copy exactly that saved text to the chosen path.
        game.Run("click Participants/Buttons/Back", "click Settings/Next", "wait 0.3", "click Participants/Buttons/Export", "type FileBrowser/Path " + target, "click FileBrowser/Submit");

        Assert.Equal(File.ReadAllText(Path.Combine(game.Data, "tmp.tmp")), File.ReadAllText(target));
    }

    [Fact]
    public void LanesTakeOneTeamEachBeforeLaunch()
    {
        using Game game = Game.AtMenu();
        // Solo mode sends the table on to the lanes step through Next instead of launching.
        game.Run("click Settings/Type/Options/SoloButton");
        game.Participants(2);
        for (int i = 0; i < 2; i++)
            game.Run("click Participants/Buttons/Add", "type Participants/Lines/" + i + "/Identity/FirstName Rameur" + i, "click Participants/Lines/" + i + "/Team/TeamPicker/" + (i + 1));

        // Both lines have a team, so the can't-launch notice is hidden.
        Assert.False(Shown("Participants/Buttons/CantLaunch"));
        game.Run("click Participants/Buttons/Next");
        string[] screen = game.Screen();
        Assert.Contains("Lanes/Teams/0/Lines/Scroll/Panel/0: \"Rameur0\"", screen);
        // The lanes step shows one slot per rower, here 2.
        Assert.Equal(2, Player.Resolve("Lanes/Slots").transform.childCount);

        // Selecting a slot and then a team puts that team in the lane: slot 1 turns red and the
        // typed name is stored on lane 1. Launch stays hidden while lane 0 is empty.
        game.Run("click Lanes/Slots/1", "click Lanes/Teams/0/Select", "type Lanes/Teams/0/Name Les Rouges");
        Assert.Equal(Color.red, Game.Get<RawImage>("Lanes/Slots/1").color);
        Assert.Equal("Les Rouges", TeamsManager.Instance.Lanes[1].TeamName);
        Assert.False(Shown("Lanes/Launch"));

        // Picking the same team for slot 0 moves it out of slot 1, which goes back to grey 0.75.
        game.Run("click Lanes/Slots/0", "click Lanes/Teams/0/Select");
        Assert.Equal(new Color(0.75f, 0.75f, 0.75f), Game.Get<RawImage>("Lanes/Slots/1").color);
        // Once each lane holds a different team, Launch appears.
        game.Run("click Lanes/Slots/1", "click Lanes/Teams/1/Select");
        Assert.True(Shown("Lanes/Launch"));
    }

    /// <summary>
    /// Builds a 33-byte buffer holding only the PNG signature and the IHDR chunk header, with width
    /// and height written big-endian at offsets 16 and 20. The other bytes stay zero, so only these
    /// dimensions carry meaning.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        var bytes = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(bytes, 0);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(16), width);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(20), height);
        return bytes;
    }

    [Fact]
    public void SponsorsAreAddedShownAndRemoved()
    {
        using Game game = new Game("Login");
        File.WriteAllBytes(game.Config("logo.png"), Png(300, 150));
        string image = Path.Combine(game.Dir, "image.png");
        File.WriteAllBytes(image, Png(400, 200));
        game.Player.Load("Menu");
        game.Run("wait 0.05");
        // The 300×150 logo is drawn at 200×100, keeping its 2:1 shape. The 400×200 sponsor later
        // gets the same 200×100 size.
        Assert.Equal(new Vector2(200, 100), Game.Get<RectTransform>("Bar/Logo").sizeDelta);
        Assert.False(Shown("Sponsors/Remove"));

        // Each of the four Add buttons copies the picked image into config as sponsorN.png. After
        // the fourth, the Add group is hidden.
        for (int n = 1; n <= 4; n++)
            game.Run("click Sponsors/Add/Add" + n, "type FileBrowser/Path " + image, "click FileBrowser/Submit");

        Assert.Equal(Png(400, 200), File.ReadAllBytes(game.Config("sponsor3.png")));
        Assert.Equal(400, Game.Get<RawImage>("Sponsors/Sponsor3").texture.width);
        Assert.Equal(new Vector2(200, 100), Game.Get<RectTransform>("Sponsors/Sponsor3").sizeDelta);
        Assert.False(Shown("Sponsors/Add"), game.Output);

        // Removing all four deletes the copied files and swaps the Remove group back for Add.
        for (int n = 1; n <= 4; n++) game.Run("click Sponsors/Remove/Remove" + n);
        Assert.False(File.Exists(game.Config("sponsor3.png")));
        Assert.False(Shown("Sponsors/Remove"));
        Assert.True(Shown("Sponsors/Add"));
    }
}
