// Test helpers: load a scene as the example builds it, and drive it as a player would.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Drive
{
    /// <summary>Forgets everything, sets the prefs, then loads the scene and runs its first frame.</summary>
    public static void Load(int scene, params (string key, int value)[] prefs)
    {
        Host.Start(-1);
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Engine.LoadScene(scene);
        Engine.Step(0f);
    }

    /// <summary>Holds the input briefly, then lets go long enough for the menu to take the next press.</summary>
    public static void Press(string axis, float value)
    {
        Input.SetAxis(axis, value);
        Engine.Run(0.05f);
        Input.SetAxis(axis, 0);
        Engine.Run(0.4f);
    }

    public static T Find<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
}
