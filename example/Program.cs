// The example host: does the part Unity does. It loads scene N (0 when not given), then reads
// standard input, one command a line (see README), and runs the frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0, true);
        string line;
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !Host.Execute(line)) Console.WriteLine("? " + line);
        }
        if (Application.HasQuit) Console.WriteLine("quit");
    }
}

public static class Host
{
    static GameObject _hovered;

    /// <summary>Forgets everything and loads the scene; with print, each scene load prints "scene N".</summary>
    public static void Start(int buildIndex, bool print = false)
    {
        Engine.Reset();
        _hovered = null;
        Engine.SceneBuilder = n =>
        {
            if (print) Console.WriteLine("scene " + n);
            Scenes.Build(n);
        };
        Engine.LoadScene(buildIndex);
        // The first frame, with no time passing, runs the scene's Start methods, as Unity does
        // before it first shows a scene.
        Engine.Step(0f);
    }

    /// <summary>Runs one command; false when the line cannot be read.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        float value;
        switch (words[0])
        {
            case "key":
                if (!Enum.TryParse(rest, out KeyCode key)) return false;
                Input.PressKey(key);
                return true;
            case "mouse":
                if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return false;
                Input.mousePosition = new Vector3(x, y, 0);
                return true;
            case "hover":
                return Hover(rest);
            case "click":
                return Click(rest);
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
                Engine.Run(value);
                return true;
            case "show":
                Show();
                return true;
        }
        if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
        Input.SetAxis(words[0], value);
        return true;
    }

    /// <summary>The mouse enters the object: its PointerEnter entries run, after the PointerExit entries of the one before.</summary>
    public static bool Hover(string name)
    {
        var target = GameObject.Find(name);
        if (target == null) return false;
        if (_hovered != null) _hovered.GetComponent<EventTrigger>()?.Fire(EventTriggerType.PointerExit);
        _hovered = target;
        target.GetComponent<EventTrigger>()?.Fire(EventTriggerType.PointerEnter);
        return true;
    }

    /// <summary>Clicks the active, enabled Button (onClick) or Toggle (flips it) with that name.</summary>
    public static bool Click(string name)
    {
        var target = GameObject.Find(name);
        return target != null && EventSystem.Press(target);
    }

    /// <summary>Each active UI element, a line each, then each pref.</summary>
    public static void Show()
    {
        foreach (var go in Engine.ActiveObjects())
        {
            foreach (var c in go.GetComponents<Component>())
            {
                string text = c switch
                {
                    Text t => t.text,
                    TextMesh t => t.text,
                    Image i => "sprite " + (i.sprite == null ? "none" : i.sprite.name) + " fill " + Format(i.fillAmount),
                    Toggle t => t.isOn ? "on" : "off",
                    Slider s => Format(s.value),
                    _ => null
                };
                if (text != null) Console.WriteLine(go.name + ": " + text);
            }
        }
        foreach (var pref in PlayerPrefs.All)
            Console.WriteLine("pref " + pref.Key + " = " + (pref.Value is float f ? Format(f) : pref.Value));
    }

    static string Format(float f) => f.ToString(CultureInfo.InvariantCulture);
}
