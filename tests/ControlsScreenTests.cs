/*
 * Loads the keys screen, scene 5, through Drive.Load, puts the mouse over keys laid out on a grid
 * and runs the engine, then reads the shown texts and key positions. Each case starts from a fresh
 * load with Random seeded, and time moves only through Engine.Run and Engine.Step, so every
 * assertion sits at a known elapsed time.
 */
using UnityEngine;
using Xunit;

public class ControlsScreenTests
{
    /// <summary>The mouse over the key at world x, y of the screen's grid.</summary>
    static void MouseOver(float x, float y) => Input.mousePosition = new Vector3(960 + 108 * x, 540 + 108 * y, 0);

    static string Shown(string name) => Drive.Find<TextMesh>(name).text;

    static Vector3 KeyPosition(string name) => GameObject.Find(name).transform.position;

    [Fact]
    public void HoveredKeyPressesDownAndShowsItsTextUntilTheMouseLeavesAndSelectReturnsToSettings()
    {
        Drive.Load(5);
        MouseOver(-6, 2);
        Engine.Run(0.2f);

        Assert.Equal(new[] { "W:", "Move Forward", "$1.99" }, new[] { Shown("Button"), Shown("Action"), Shown("Price") });
        // A hovered key sinks from y 2 to 1.98, compared to three decimals.
        Assert.Equal(1.98f, KeyPosition("W").y, 3);

        Input.mousePosition = Vector3.zero;
        // The texts outlast the mouse: they are still shown 0.4 s after it leaves and are reset by
        // 1 s.
        Engine.Run(0.4f);
        Assert.Equal("W:", Shown("Button"));
        Engine.Run(0.6f);
        Assert.Equal("Hover over a key", Shown("Button"));
        Assert.Equal("", Shown("Price"));
        Assert.Equal(2f, KeyPosition("W").y, 3);

        Drive.Select();
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void BackButtonMovesInAlongMinusZAndBackOut()
    {
        Drive.Load(5);
        MouseOver(-2, -2);
        Engine.Run(0.2f);

        Assert.Equal("L Shoulder:", Shown("Button"));
        // Back buttons sink along -Z by 0.02 instead of down in y.
        Assert.Equal(new Vector3(-2, -2, -0.02f), KeyPosition("LeftBack"));

        Input.mousePosition = Vector3.zero;
        Engine.Run(1f);
        Assert.Equal(new Vector3(-2, -2, 0), KeyPosition("LeftBack"));
    }

    [Fact]
    public void JoystickPlaysItsAnimation()
    {
        Drive.Load(5);
        MouseOver(-6, -2);
        Engine.Run(0.1f);

        Assert.Equal("L Joystick:", Shown("Button"));
        // A joystick plays its animation and keeps its place.
        Assert.True(Drive.Find<Animation>("LeftJoystick").isPlaying);
        Assert.Equal(new Vector3(-6, -2, 0), KeyPosition("LeftJoystick"));
    }

    [Fact]
    public void LastKeyPopsUpWhenAnotherKeyTakesTheHover()
    {
        Drive.Load(5);
        MouseOver(-6, 2);
        Engine.Run(0.2f);
        MouseOver(-4, 2);
        Engine.Run(0.3f);

        Assert.Equal("A:", Shown("Button"));
        Assert.Equal(2f, KeyPosition("W").y, 3);
        Assert.Equal(1.98f, KeyPosition("A").y, 3);

        // A back button left while it still moves in goes back out, and so does a key left for one.
        MouseOver(-2, -2);
        // Two frames leave the back button only partway in when the mouse moves on.
        Engine.Step(1f / 60f);
        Engine.Step(1f / 60f);
        MouseOver(-6, 2);
        Engine.Run(0.4f);
        Assert.Equal(0f, KeyPosition("LeftBack").z, 3);
        MouseOver(-2, -2);
        Engine.Run(0.4f);
        Assert.Equal(2f, KeyPosition("W").y, 3);
    }
}
