/*
 * Covers the main menu, scene 0, and the ranking screens, scenes 6 and 16. The menu moves a
 * highlight with vertical presses and mouse hovers, acts on select, and clears the series prefs
 * when loaded. The ranking reads ScorePlayer1 to 4, orders the players, shows each place's sprite
 * and total, and its Menu button resets the series.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    /// <summary>Loads the main menu and waits out its delay before the first press.</summary>
    static void LoadMenu(params (string key, object value)[] prefs)
    {
        Drive.Load(0, prefs);
        Engine.Run(0.35f);
    }

    [Fact]
    public void NavigatingToPlayAndSelectingOpensGameCustomizationAndResetsTheSeries()
    {
        LoadMenu(("OverallScore2", 7), ("RoundNumber", 3));
        // Loading the menu zeroes the stored totals and the round number.
        Assert.Equal(0, PlayerPrefs.GetInt("OverallScore2"));
        Assert.Equal(0, PlayerPrefs.GetInt("RoundNumber"));

        // The first down only highlights the top button and the second reaches Play, scene 3.
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Ver", -1);
        Drive.Select();

        Assert.Equal(3, Engine.CurrentScene);
    }

    [Fact]
    public void FirstPressSelectsWithoutMovingAndUpStopsAtTheTop()
    {
        LoadMenu();
        // After the first press highlights the top button, the D-pad press leaves it there and
        // select quits.
        Drive.Press("Menu_Key_Ver", -1);
        Drive.Press("Menu_DPad_Hor", 1);
        Drive.Select();

        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void DownStopsAtTheLastButton()
    {
        LoadMenu();
        // One press highlights and four move down; the highlight stays on the last button, scene
        // 1.
        for (int i = 0; i < 5; i++) Drive.Press("Menu_Ver", -1);
        Drive.Select();

        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void MouseHoverThenSelectPressesTheHoveredButton()
    {
        LoadMenu();
        // The last hovered button is the one select presses.
        Host.Hover("Settings");
        Host.Hover("Play");
        Drive.Select();

        Assert.Equal(3, Engine.CurrentScene);
    }
}

public class RankingTests
{
    /// <summary>The four places' sprites, then their totals.</summary>
    static string[] Shown()
    {
        string[] places = { "First", "Second", "Third", "Fourth" };
        return System.Array.ConvertAll(places, p => Drive.Find<Image>(p).sprite.name)
            .Concat(System.Array.ConvertAll(places, p => Drive.Find<Text>(p + " Score").text)).ToArray();
    }

    [Fact]
    public void RoundScoresAreRankedIntoTotalsAndMenuResetsThem()
    {
        Drive.Load(6, ("ScorePlayer1", 10), ("ScorePlayer2", 30), ("ScorePlayer3", 0), ("ScorePlayer4", 20),
            ("OverallScore0", 1), ("RoundNumber", 1));

        // Scores 10, 30, 0, 20 order players 2, 1, 4, 3; places earn 3, 2, 1, 0, so third shows 2
        // and OverallScore0 goes from 1 to 2.
        Assert.Equal(new[] { "Player 2", "Player 1", "Player 4", "Player 3", "3", "2", "2", "0" }, Shown());
        Assert.Equal(2, PlayerPrefs.GetInt("OverallScore0"));

        Host.Click("Menu");
        Engine.Step(0f);
        Assert.Equal(0, Engine.CurrentScene);
        Assert.Equal(0, PlayerPrefs.GetInt("RoundNumber"));
        Assert.Equal(0, PlayerPrefs.GetInt("OverallScore1"));
    }

    [Fact]
    public void TiesGoToTheLowerPlayerNumber()
    {
        Drive.Load(6, ("ScorePlayer1", 5), ("ScorePlayer2", 5), ("ScorePlayer3", 5), ("ScorePlayer4", 5));

        // Equal scores keep player order, and places still earn 3, 2, 1, 0.
        Assert.Equal(new[] { "Player 1", "Player 2", "Player 3", "Player 4", "3", "2", "1", "0" }, Shown());
    }

    [Fact]
    public void NoPointsForARoundScoreOfZero()
    {
        // Only player 3 scored; the rest tie at 0, keep player order and earn nothing.
        Drive.Load(16, ("ScorePlayer1", 0), ("ScorePlayer2", 0), ("ScorePlayer3", 4), ("ScorePlayer4", 0));

        Assert.Equal(new[] { "Player 3", "Player 1", "Player 2", "Player 4", "3", "0", "0", "0" }, Shown());
    }
}
