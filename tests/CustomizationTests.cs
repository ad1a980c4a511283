/*
 * Drives the round setup screen, scene 3, and the character screen, scene 4, with clicks, axis
 * presses and held inputs, then checks texts, how many numbered objects Find returns, the scene
 * reached and the saved PlayerPrefs. Starting either screen moves on to the next scene only after
 * five seconds, and the saved choices are read once that has happened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameCustomizationTests
{
    /// <summary>
    /// Counts which of name 1 through name 10 Find returns, so a rounds value of 6 gives 6 burgers.
    /// </summary>
    static int Active(string name) => Enumerable.Range(1, 10).Count(i => GameObject.Find(name + " " + i) != null);

    [Fact]
    public void ChoicesWithKeysAndMouseAreSavedWhenStartLoadsCharacterCustomizationAfterFiveSeconds()
    {
        Drive.Load(3);
        Host.Click("Rounds +");
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Select", 1);
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Hor", 1);
        Drive.Press("Menu_Hor", 1);
        Assert.Equal(new[] { "6", "150" }, new[] { Drive.Find<Text>("Rounds").text, Drive.Find<Text>("Length").text });
        // Fries follow the length in steps of 30: 150 gives 5 here, and 30 gives 1 in the next
        // case.
        Assert.Equal(new[] { 6, 5 }, new[] { Active("Burger"), Active("Fries") });

        float top = GameObject.Find("Burger Top").transform.position.y;
        Host.Click("Start");
        Engine.Run(1f);
        // Within a second of Start the burger top has fallen more than a unit.
        Assert.True(GameObject.Find("Burger Top").transform.position.y < top - 1f);
        // The scene is still 3 at 4.9 s and has become 4 by 5.1 s.
        Engine.Run(3.9f);
        Assert.Equal(3, Engine.CurrentScene);
        Engine.Run(0.2f);
        Assert.Equal(4, Engine.CurrentScene);
        Assert.Equal(new[] { 6, 150, 0 }, new[] { PlayerPrefs.GetInt("Rounds"), PlayerPrefs.GetInt("RoundLength"), PlayerPrefs.GetInt("Events") });
    }

    [Fact]
    public void StepsStopAtTheirLimitsAndLockOnceStarted()
    {
        Drive.Load(3);
        // Seven steps each way run past both limits, which hold at 10 rounds and length 30; a
        // frame passes between rounds of clicks.
        for (int i = 0; i < 7; i++)
        {
            Host.Click("Rounds +");
            Host.Click("Length -");
            Engine.Step(1f / 60f);
        }
        Assert.Equal(new[] { "10", "30" }, new[] { Drive.Find<Text>("Rounds").text, Drive.Find<Text>("Length").text });
        Assert.Equal(new[] { 10, 1 }, new[] { Active("Burger"), Active("Fries") });

        Host.Click("Start");
        Engine.Step(1f / 60f);
        // Once started, clicks report false and the keys leave the length as it was.
        Assert.False(Host.Click("Rounds -"));
        Host.Hover("Length");
        Drive.Press("Menu_Hor", 1);
        Assert.Equal("30", Drive.Find<Text>("Length").text);
    }
}

public class CharacterCustomizationTests
{
    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void HatsAnimalsJoinAndReadyAreSavedWhenStartLoadsLevelSelect()
    {
        Drive.Load(4);
        Host.Click("P1 Hat >");
        // Controller 1's bumpers and triggers change player 2's hat and animal, as the later
        // asserts show.
        Input.SetAxis("Controller1_Bumpers", 1);
        Input.SetAxis("Controller1_Triggers", -1);
        Engine.Run(0.1f);
        Input.SetAxis("Controller1_Bumpers", 0);
        Input.SetAxis("Controller1_Triggers", 0);
        Host.Click("Join P3");
        // Controller 2 works for player 3 once it has joined; its back press leaves the hat at 3.
        Input.SetAxis("Controller2_Bumpers", -1);
        Host.Click("P1 Ready");
        Engine.Run(0.4f);

        Assert.True(Shown("P1 Hat 1") && !Shown("P1 Hat 0") && Shown("P2 Hat 1") && Shown("P2 Animal 0") && Shown("P3 Hat 3"));
        // Ready plays the preview animation and a second click stops it.
        Assert.True(Drive.Find<Animator>("P1 Preview").IsPlaying);
        Host.Click("P1 Ready");
        Engine.Run(0.1f);
        Assert.False(Drive.Find<Animator>("P1 Preview").IsPlaying);

        // Five seconds pass before Start is clicked; the zero-length step then lets the scene
        // change show.
        Engine.Run(5f);
        Host.Click("Start");
        Engine.Step(0f);
        Assert.Equal(2, Engine.CurrentScene);
        // With player 3 joined, P3Controls is saved as 1 alongside the hats and animal.
        Assert.Equal(new[] { 1, 1, 0, 3, 1 }, new[] { "player1hat", "player2hat", "player2animal", "player3hat", "P3Controls" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void ChoicesWrapAroundBothWays()
    {
        Drive.Load(4);
        Host.Click("P1 Hat <");
        Host.Click("P1 Animal <");
        Assert.True(Shown("P1 Hat 3") && Shown("P1 Animal 3"));
        Host.Click("P1 Hat >");
        Host.Click("P1 Animal >");
        // Forward from 3 wraps to 0, and only one hat is shown.
        Assert.True(Shown("P1 Hat 0") && Shown("P1 Animal 0") && !Shown("P1 Hat 3"));
    }

    [Fact]
    public void Player4JoinsOnlyAfterPlayer3AndPlayer3LeavesOnlyAfterPlayer4()
    {
        Drive.Load(4);
        Host.Click("Join P4");
        // Player 4 cannot join while player 3 is closed, and player 3 cannot leave while player 4
        // is in.
        Assert.False(Shown("P4 UI"));
        Host.Click("Join P3");
        Host.Click("Join P4");
        Assert.True(Shown("P4 UI"));
        Host.Click("Leave P3");
        Assert.True(Shown("P3 UI"));
        Host.Click("Leave P4");
        Host.Click("Leave P3");
        Assert.True(Shown("P3 Closed") && !Shown("P3 UI") && !Shown("P4 UI"));
    }

    [Fact]
    public void StartWaitsFiveSeconds()
    {
        Drive.Load(4);
        // Select is held from the load on; the scene changes between 4.9 and 5.1 s.
        Input.SetAxis("Menu_Select", 1);
        Engine.Run(4.9f);
        Assert.Equal(4, Engine.CurrentScene);
        Engine.Run(0.2f);
        Assert.Equal(2, Engine.CurrentScene);
    }
}
