/*
 * Checks that the settings panel writes each choice into the CourseParameters singleton and shows
 * only the sub-panels that fit the chosen course type. It also checks that typed numbers are
 * clamped and that selections come back when the Menu scene is loaded again. Further tests cover
 * the no-rower switch with the rower count it opens and restores, the school step reached with
 * RameEn5e and skipped without it, and the Escape key.
 */
using DorriTraScripts;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuSettingsTests
{
    static CourseParameters Parameters => CourseParameters.Instance;
    static bool Shown(string path) => Player.Resolve(path).activeInHierarchy;

    [Fact]
    public void EachChoiceReachesTheParametersAndComesBackSelected()
    {
        using var game = Game.AtMenu();

        // The Montre button selects CourseMode.Temps, and with it only the duration choice stays
        // visible.
        game.Run("click Settings/Type/Options/MontreButton", "click Settings/Durations/Options/90sButton");
        Assert.Equal((CourseMode.Temps, 90), (Parameters.Mode, Parameters.Duration));
        Assert.True(Shown("Settings/Durations"));
        Assert.False(Shown("Settings/Distances") || Shown("Settings/CustomDistance") || Shown("Settings/Relais"));

        // A relay length of 20 is raised to 50. The Course type shows the relay and distance
        // choices together.
        game.Run("click Settings/Type/Options/CourseButton", "type Settings/Relais/Input 20");
        Assert.Equal((CourseMode.Relais, 50), (Parameters.Mode, Parameters.Relais));
        Assert.True(Shown("Settings/Relais") && Shown("Settings/Distances"));

        // A custom distance of 50 is raised to 100 and the field is rewritten to show 100. A value
        // of 9000 is cut to 6000. Clearing the field falls back to the 300 m button's distance.
        game.Run("click Settings/Type/Options/SoloButton", "click Settings/Distances/Options/300Button", "type Settings/CustomDistance/Input 50");
        Assert.Equal(100, Parameters.Distance);
        Assert.Equal("100", Game.Get<TMP_InputField>("Settings/CustomDistance/Input").text);
        game.Run("type Settings/CustomDistance/Input 9000");
        Assert.Equal(6000, Parameters.Distance);
        game.Run("type Settings/CustomDistance/Input");
        Assert.Equal(300, Parameters.Distance);
        Assert.False(Shown("Settings/Relais"));

        // The low quality option clears HighQuality.
        game.Run("click Settings/SettingsButton/Button", "click Settings/SettingsContainer/Quality/Options/LowButton");
        Assert.False(Parameters.HighQuality);

        // The team manager is destroyed before the reload. The checks below therefore read what
        // the fresh Menu scene shows from the parameters, which still hold 300.
        TeamsManager.Instance.Destroy();
        SceneManager.LoadScene("Menu");
        game.Run("wait 0.1");
        Assert.Equal("Distance", Game.Get<SelectionLine>("Settings/Type").OptionSelected);
        Assert.Equal("300m", Game.Get<SelectionLine>("Settings/Distances").OptionSelected);
        // The selected option's label is drawn white.
        Assert.Equal(Color.white, Game.Get<TextMeshProUGUI>("Settings/Distances/Options/300Button/Label").color);
        Assert.Equal(300, Parameters.Distance);
    }

    [Fact]
    public void NoRowerModeOpensEveryCountAndGivesTheFormerOneBack()
    {
        using var game = Game.AtMenu();
        // Sets a count of 4 directly on the handler. This is the value that must come back when
        // no-rower mode is turned off.
        Game.Get<RowersAmountHandler>("Settings/RowerNumbers").Number(4);

        // No-rower mode opens counts up to 10, and 7 can be chosen.
        game.Run("click Settings/NoRowers");
        Assert.True(Parameters.NoRowerMode);
        Assert.True(Shown("Settings/RowerNumbers/Options/10Button"));
        game.Run("click Settings/RowerNumbers/Options/7Button");
        Assert.Equal(7, Parameters.RowersAmount);

        // Leaving the mode restores 4. Counts above it show a frozen variant in place of their
        // button, as 5 does here.
        game.Run("click Settings/NoRowers");
        Assert.False(Parameters.NoRowerMode);
        Assert.Equal(4, Parameters.RowersAmount);
        Assert.True(Shown("Settings/RowerNumbers/Options/4Button"));
        Assert.False(Shown("Settings/RowerNumbers/Options/5Button"));
        Assert.True(Shown("Settings/RowerNumbers/Freeze/5Frozen"));
    }

    [Fact]
    public void SchoolStepListsFiltersAndHandsTheSchoolToTheLines()
    {
        using var game = Game.AtMenu();
        // With RameEn5e and no rowers, Next goes to the school step. Its list fills with four
        // schools over time, and its Next stays disabled until one is picked.
        game.Run("click Settings/RameEn5e", "click Settings/NoRowers", "click Settings/Next");

        Assert.True(game.Until(() => Player.Resolve("SchoolStep/Schools").transform.childCount == 4, 5));
        Assert.False(Game.Get<Button>("SchoolStep/Next").interactable);
        // The search PARC matches College Du Parc regardless of case, and the count label reports
        // one hit.
        game.Run("type SchoolStep/Search PARC", "wait 0.1");
        string[] screen = game.Screen();
        Assert.Contains("SchoolStep/Count: \"Collèges trouvés : 1\"", screen);
        Assert.Single(screen, l => l.EndsWith("/Name: \"College Du Parc\""));

        // The clicked school turns green, and Next carries it into each line added on the
        // participants table.
        game.Run("click SchoolStep/Schools/0");
        Assert.Equal(new Color(0.4f, 0.8f, 0.6f), Game.Get<Image>("SchoolStep/Schools/0").color);
        game.Run("click SchoolStep/Next", "click Participants/Buttons/Add", "wait 0.1");
        Assert.Equal("College Du Parc", Game.Get<InputResult>("Participants/Lines/0").Data.School);
    }

    [Fact]
    public void SchoolStepIsSkippedOutsideRameEn5e()
    {
        using var game = Game.AtMenu();
        game.Participants(2);

        Assert.False(Shown("SchoolStep"));
        Assert.True(Shown("Participants"));
    }

    [Fact]
    public void EscapeEndsTheProgram()
    {
        using var game = Game.AtMenu();

        // Escape asks the engine to quit.
        game.Run("key Escape");

        Assert.True(UnityEngine.StandIn.Engine.QuitRequested);
    }
}
