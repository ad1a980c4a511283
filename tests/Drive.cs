// Test helpers: load a scene as the example builds it, and drive it as a player would.
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Drive
{
    /// <summary>Forgets everything, sets the prefs, then loads the scene and runs its first frame.</summary>
    public static void Load(int scene, params (string key, object value)[] prefs)
    {
        Host.Start(-1);
        Random.InitState(7);
        foreach (var (key, value) in prefs)
        {
            if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetInt(key, (int)value);
        }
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

    /// <summary>Holds select for a tenth of a second.</summary>
    public static void Select()
    {
        Input.SetAxis("Menu_Select", 1);
        Engine.Run(0.1f);
    }

    public static T Find<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();

    /// <summary>A private field of a script, read as a test looks inside.</summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    /// <summary>Sets a private field of a script, as a test sets up a state.</summary>
    public static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>A private method of a script, called as a test looks inside.</summary>
    public static object Call(object target, string name, params object[] args) =>
        target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
}
