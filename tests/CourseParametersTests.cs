/*
 * Checks CourseParameters on a new component per test: SetParameter picks a setting from a
 * choice's label, custom distances and relay values are bounded, and the mode event fires only for
 * a mode label, not for the distance, time, rower or quality labels before it.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class CourseParametersTests
{
    static CourseParameters Create()
    {
        Engine.Reset();
        return new GameObject("CourseParameters").AddComponent<CourseParameters>();
    }

    [Fact]
    public void SetParameterSetsEachChoiceAndTellsModeChanges()
    {
        CourseParameters parameters = Create();
        CourseMode? told = null;
        parameters.OnCourseModeSelected += (_, e) => told = e.courseMode;

        parameters.SetParameter("1500m");
        // A label of 2 minutes 0 seconds gives 120 seconds.
        parameters.SetParameter("2'00\"");
        parameters.SetParameter("7");
        parameters.SetParameter("Bas");
        parameters.SetParameter("unknown");

        Assert.Equal(1500, parameters.Distance);
        Assert.Equal(120, parameters.Duration);
        Assert.Equal(7, parameters.RowersAmount);
        Assert.False(parameters.HighQuality);
        Assert.Null(told);

        parameters.SetParameter("Temps");
        Assert.Equal(CourseMode.Temps, parameters.Mode);
        Assert.Equal(CourseMode.Temps, told);
    }

    [Fact]
    public void CustomDistanceIsClampedAndEmptyRestoresThePreset()
    {
        CourseParameters parameters = Create();
        parameters.SetParameter("300m");

        // 50 is raised to the 100 floor and 9000 lowered to the 6000 ceiling; the empty string
        // falls back to the 300 m preset, yet the saved custom distance keeps the clamped 6000.
        parameters.SetDistance("50");
        Assert.Equal(100, parameters.Distance);
        parameters.SetDistance("9000");
        Assert.Equal(6000, parameters.Distance);
        parameters.SetDistance("");
        Assert.Equal(300, parameters.Distance);
        Assert.Equal(6000, parameters.GetCustomDistanceSaved());
    }

    [Fact]
    public void RelayIsAtLeastFifty()
    {
        CourseParameters parameters = Create();

        // 20 is raised to 50, while 120 is kept as it is.
        parameters.SetRelais("20");
        Assert.Equal(50, parameters.Relais);
        parameters.SetRelais("120");
        Assert.Equal(120, parameters.Relais);
    }
}
