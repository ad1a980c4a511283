/*
 * Exercises the settings scene (scene 1) through keyboard axes, D-pad axes, hovering and clicking.
 * Controls reads a player's row label, and Step hovers a row before pressing left or right. The
 * tests check that control rows cycle through Keyboard, Controller and Disabled under the limits
 * named in each test. Volume steps and mute bits are saved to PlayerPrefs at once, while control
 * choices are checked once Back returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// The label is looked up by the object name "P&lt;n&gt; Controls", so n must be 1 to 4.
    /// </summary>
    static string Controls(int player) => Drive.Find<Text>("P" + player + " Controls").text;

    /// <summary>The mouse on a row, then a press to the right (1) or left (-1).</summary>
    static void Step(string row, float direction)
    {
        // Hovering comes first so that the horizontal press applies to that row and not to the
        // current keyboard selection.
        Host.Hover(row);
        Drive.Press("Menu_Hor", direction);
    }

    [Fact]
    public void ControlsAndVolumeChangedWithKeysAreSavedWhenBackLeavesForTheMainMenu()
    {
        Drive.Load(1);
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Key_Hor", 1);
        Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_DPad_Hor", 1);
        Assert.Equal(new[] { "Controller", "Keyboard" }, new[] { Controls(1), Controls(2) });

        for (int i = 0; i < 3; i++) Drive.Press("Menu_Ver", -1);
        Drive.Press("Menu_Hor", 1);
        // One right step gives 55%, and the select press leaves VolumeMute at 1 once Back saves.
        Drive.Press("Menu_Select", 1);
        Assert.Equal("55%", Drive.Find<Text>("Text").text);

        for (int i = 0; i < 3; i++) Drive.Press("Menu_Ver", -1);
        Drive.Select();
        Input.SetAxis("Menu_Select", 0);
        Engine.Run(1f);
        Assert.Equal(0, Engine.CurrentScene);
        Assert.False(Application.HasQuit);
        Assert.Equal(1, PlayerPrefs.GetInt("P1Controls"));
        Assert.Equal(0, PlayerPrefs.GetInt("P2Controls"));
        Assert.Equal(0.55f, PlayerPrefs.GetFloat("MusicVolume"), 3);
        Assert.Equal(1, PlayerPrefs.GetInt("VolumeMute"));

        Drive.Load(1);
        // Seven down presses reach the entry that leads to scene 5, and selecting there returns to
        // scene 1.
        for (int i = 0; i < 7; i++) Drive.Press("Menu_Ver", -1);
        Drive.Select();
        Input.SetAxis("Menu_Select", 0);
        Engine.Run(1f);
        Assert.Equal(5, Engine.CurrentScene);
        Drive.Select();
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void OnePlayerHoldsTheKeyboardOnlyTheLastMayBeDisabledAndPlayer4NeedsPlayer3()
    {
        Drive.Load(1);
        // On defaults, P4 can step straight to Disabled, and P3 becomes Disabled only after P2 has
        // left the keyboard.
        Step("P4 Controls", 1);
        Assert.Equal("Disabled", Controls(4));
        Step("P2 Controls", 1);
        Assert.Equal("Controller", Controls(2));
        Step("P3 Controls", 1);
        Assert.Equal("Controller", Controls(3));
        Step("P3 Controls", 1);
        Assert.Equal("Disabled", Controls(3));

        // Once P3 is re-enabled, P4 can become a Controller again. After P3 is stepped away from
        // Controller, a further step on P4 returns it to Disabled.
        Step("P3 Controls", 1);
        Step("P4 Controls", 1);
        Assert.Equal("Controller", Controls(4));
        Step("P3 Controls", 1);
        Assert.Equal("Controller", Controls(3));
        Step("P4 Controls", 1);
        Assert.Equal("Disabled", Controls(4));
    }

    [Fact]
    public void LeftAndRightStepTheControlsOppositeWays()
    {
        Drive.Load(1, ("P1Controls", 1), ("P2Controls", 1), ("P3Controls", 2), ("P4Controls", 2));
        // With P3 on a Controller, left goes to Keyboard, while right goes to Disabled and then
        // back to Controller.
        Step("P3 Controls", -1);
        Assert.Equal("Keyboard", Controls(3));
        Step("P3 Controls", 1);
        Assert.Equal("Disabled", Controls(3));
        Step("P3 Controls", 1);
        Assert.Equal("Controller", Controls(3));
    }

    [Fact]
    public void VolumeStepsClampAndMuteBitsAreSavedAtOnce()
    {
        Drive.Load(1);
        // Effects stays at 1 on a right step and falls to 0.95 on a left step, a step of 0.05
        // clamped at the top; each step plays the menu sound once.
        Step("Effects", 1);
        Assert.Equal(1f, PlayerPrefs.GetFloat("EffectVolume"));
        Step("Effects", -1);
        Assert.Equal(0.95f, PlayerPrefs.GetFloat("EffectVolume"), 3);
        Assert.Equal(2, GameObject.Find("Settings").GetComponent<AudioSource>().PlayCount);

        Host.Click("Mute");
        Assert.Equal(1, PlayerPrefs.GetInt("VolumeMute"));
        // Clicking Mute sets the value to 1, and the select press adds 2, giving 1 | 2 = 3.
        Drive.Press("Menu_Select", 1);
        Assert.Equal(3, PlayerPrefs.GetInt("VolumeMute"));
    }
}
